using Mitator.OutlookClient.Common.DTO;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Mitator.OutlookClient.Presentation.Converter
{
    /// <summary>
    /// Nuxeo repo Item to text Converter
    /// </summary>
    /// <seealso cref="System.Windows.Data.IValueConverter" />
    public class NuxeoRepoItemToTextConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not a NuxeoRepoItem, null included, are returned unchanged.
            NuxeoRepoItem repoItem = value as NuxeoRepoItem;

            if (repoItem == null)
                return value;

            // The title is shown as stored; an empty title gives an empty entry, unlike breadcrumb
            // buttons, which substitute a text.
            return repoItem.Title;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; nothing is written back.
            return null;
        }
    }
}
