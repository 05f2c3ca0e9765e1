/*
 * Wraps greedily: the text is split on single spaces, and words join the current line until one
 * more word and its space would pass 80 characters, which starts a new line.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;

namespace SimCentral.Client.Shared.Converters
{
    /// <summary>
    /// Breaks a long one-line text (a cell's tooltip) into lines of at most <see cref="LineLength"/>
    /// characters at word boundaries; other values pass through.
    /// </summary>
    public class SingleToMultilineConverter : IValueConverter
    {
        public const int LineLength = 80;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string text) || text.Length <= LineLength)
            {
                return value;
            }

            var result = new StringBuilder();
            // Index in the builder where the current line starts, so the line's length is
            // result.Length minus lineStart.
            int lineStart = 0;
            foreach (var word in text.Split(' '))
            {
                // The first word of a line never breaks, so a word longer than 80 characters
                // stands alone on its own line.
                if (result.Length > lineStart && result.Length - lineStart + word.Length + 1 > LineLength)
                {
                    result.AppendLine();
                    lineStart = result.Length;
                }
                else if (result.Length > lineStart)
                {
                    result.Append(' ');
                }

                result.Append(word);
            }

            return result.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
