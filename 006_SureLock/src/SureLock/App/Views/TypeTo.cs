/*
 * Turns a bound value's text into a FontAwesomeIcon for WPF bindings; conversion runs one way
 * only.
 */
using FontAwesome.WPF;
using System;
using System.Globalization;
using System.Windows.Data;

namespace App.Views
{
    public sealed class FontAwesomeIconConverter : IValueConverter
    {
        public Object Convert(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            // Zero enum value, returned whenever parsing fails; a null value throws in ToString
            // and the empty catch also lands here.
            FontAwesomeIcon result = new FontAwesomeIcon();
            try
            {
                FontAwesomeIcon icon;
                if (Enum.TryParse(value.ToString(), out icon))
                {
                    result = icon;
                }
            }
            catch (Exception) { }
            return result;
        }
        public Object ConvertBack(Object value, Type targetType, Object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
