/*
 * One-way WPF value converter that turns bound text into the number of characters left below a
 * maximum passed as the converter parameter.
 */
using System;
using System.Windows.Data;

namespace OutputUtils.Converters
{
    class CharactersRemainingConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var stringVal = value.ToString();
            // The parameter must arrive as a boxed int, not as a string, for this cast to succeed.
            var maxChars = (int)parameter;

            // With a limit of 100 and the text "hello", this returns 95; text longer than the
            // limit gives a negative count.
            return maxChars - stringVal.Length;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
