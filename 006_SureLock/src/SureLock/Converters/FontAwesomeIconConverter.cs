using System;
using System.Globalization;
using System.Windows.Data;
using FontAwesome.WPF;

namespace Views
{
    /// <summary>
    /// Converts the name of an icon to the matching font awesome icon
    /// </summary>
    public sealed class FontAwesomeIconConverter : IValueConverter
    {
        /// <summary>
        /// Parses the given value to a font awesome icon, falling back to none
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                FontAwesomeIcon icon;
                if (Enum.TryParse<FontAwesomeIcon>(value.ToString(), out icon))
                {
                    return icon;
                }
            }
            catch (Exception)
            {
            }
            return FontAwesomeIcon.None;
        }

        /// <summary>
        /// Conversion back is not supported
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
