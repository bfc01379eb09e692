/*
 * Converts a bool to Visible when true and to Collapsed when false.
 */
using System;
using System.Windows.Data;

namespace KioskShell
{
    public sealed partial class BoolToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if value is not a bool, including null.
            bool b = (bool)value;
            if (b == false)
            {
                return System.Windows.Visibility.Collapsed;
            }
            return System.Windows.Visibility.Visible;
        }

        #endregion
    }

}
