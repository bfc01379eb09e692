/*
 * Maps a bool binding value to Visibility: true shows the element, false collapses it so it takes
 * no layout space.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Views
{
    public sealed class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws on null or non-bool input; the parameter and culture are ignored.
            Visibility visibility = (bool)value ? Visibility.Visible : Visibility.Collapsed;
            return visibility;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way only: binding from Visibility back to bool raises NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
