using System;
using System.Globalization;
using System.Windows.Data;

namespace Mitator.OutlookClient.Presentation.Converter
{
    /// <summary>
    /// Converter zum einfachen Binden von Enumerationsklassen an RadioButtons.
    /// </summary>
    public class EnumConverter : IValueConverter
    {
        #region IValueConverter Member

        /// <summary>
        /// Convert von enumeration auf bool radiobutton.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// true or false
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields null, not false. Equals on a boxed enum needs a parameter of the
            // same enum type; a string parameter never matches.
            return value?.Equals(parameter);
        }

        /// <summary>
        /// Convert die auswahl des radiobutton in enumeration.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// parameter passendes zu value
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unchecking a radio button returns DoNothing, so only the checked button writes its
            // parameter back to the source.
            return (value != null && value.Equals(true)) ? parameter : Binding.DoNothing;
        }

        #endregion IValueConverter Member
    }
}
