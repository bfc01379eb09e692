/*
 * Maps an index to display text for a binding: 0 and 1 each get a table string and any other int
 * gets an empty string. ConvertBack parses a string into an int, or returns UnsetValue when
 * parsing fails.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Data;
namespace Views
{
    [ValueConversion(typeof(int), typeof(string))]
    internal sealed class IndexToTextConverter : IValueConverter
	{
		public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			int num = (int)value;
			string result = string.Empty;
			if (num != 0)
			{
				if (num == 1)
				{
					result = StringTable.rq(-586875135);
				}
			}
			else
			{
				result = StringTable.rq(-586876687);
			}
			return result;
		}

		public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
		{
			object obj = value;
			int num;
			if (!int.TryParse(obj as string, out num))
			{
				return DependencyProperty.UnsetValue;
			}
			return num;
		}
	}
}
