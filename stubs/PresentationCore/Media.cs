// Stand-in for WPF's PresentationCore (System.Windows.Media), not available under Mono: the colour,
// brush and text-measuring types the client's data services use (preferences' colours, the width
// of a flowsheet equation's text, of a variable reference box's fields), the colour read from its text (048's ribbon style options), and an element's visibility (the
// property inspector's variable rows, 051, name it).
using System.Globalization;

namespace System.Windows
{
    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft,
    }

    // The canvas labels' text settings (the labels hold them; nothing draws them here).
    public enum TextAlignment
    {
        Left,
        Right,
        Center,
        Justify,
    }

    public enum TextTrimming
    {
        None,
        CharacterEllipsis,
        WordEllipsis,
    }

    public struct FontWeight
    {
    }

    public struct FontStyle
    {
    }

    public class TextDecorationCollection
    {
    }

    /// <summary>How text wraps (the canvas labels hold theirs).</summary>
    public enum TextWrapping
    {
        WrapWithOverflow,
        NoWrap,
        Wrap,
    }

    /// <summary>Whether an element shows.</summary>
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }
}

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    /// <summary>A colour from its text, in the hexadecimal forms "#AARRGGBB" and "#RRGGBB" (named colours are not
    /// known here).</summary>
    public sealed class ColorConverter
    {
        public static object ConvertFromString(string value)
        {
            if (value == null || value.Length != 7 && value.Length != 9 || value[0] != '#'
                || !uint.TryParse(value.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
            {
                throw new FormatException("Token is not valid: " + value);
            }

            if (value.Length == 7)
            {
                argb |= 0xFF000000;
            }

            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }

    public class FontFamily
    {
    }

    public abstract class Brush
    {
    }

    public sealed class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public static class Brushes
    {
        public static SolidColorBrush Black { get; } = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
    }

    public class Typeface
    {
        public Typeface(string typefaceName)
        {
            FontFamilyName = typefaceName;
        }

        public string FontFamilyName { get; }
    }

    /// <summary>
    /// Text in a font at a size. Without a renderer the width is estimated: an average character is
    /// taken to be half as wide as the font is high.
    /// </summary>
    public class FormattedText
    {
        private const double AverageCharacterWidth = 0.5;

        public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground)
        {
            Text = textToFormat;
            EmSize = emSize;
        }

        public FormattedText(string textToFormat, CultureInfo culture, FlowDirection flowDirection, Typeface typeface, double emSize, Brush foreground, double pixelsPerDip)
            : this(textToFormat, culture, flowDirection, typeface, emSize, foreground)
        {
        }

        public string Text { get; }

        public double EmSize { get; }

        public double Width => Text.Length * EmSize * AverageCharacterWidth;

        public double WidthIncludingTrailingWhitespace => Width;
    }
}
