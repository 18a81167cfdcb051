/*
 * Maps a boolean to Visibility the opposite way from the usual converter: true collapses the
 * element and false shows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Mitator.OutlookClient.Presentation.Converter
{
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class InvertedBooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a boxed bool; null or any other type makes this unboxing cast throw.
            if ((bool)value)
                return Visibility.Collapsed;

            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Conversion back returns null for any input.
            return null;
        }
    }
}
