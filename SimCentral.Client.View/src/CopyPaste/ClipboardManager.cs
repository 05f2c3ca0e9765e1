/*
 * Wraps the WPF clipboard for the copy and paste plugins: it reads text, writes text and reads
 * images. GetClipboardData turns pasted text into one value per line. Only the first tab-separated
 * field of each line is kept, and numbers are parsed with the injected culture and rewritten in
 * invariant form. SetClipboardData writes only the dictionary's "CSV" entry.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using Ixvoto.Utilities.Utilities;
namespace SimCentral.Client.View.CopyPaste
{
    [Export(typeof(IClipboardManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ClipboardManager : IClipboardManager
    {
        public CultureInfo CultureInfo { get; }

        [ImportingConstructor]
        public ClipboardManager([Import("ComputerCulture")] CultureInfo cultureInfo)
        {
            cultureInfo.ThrowIfNullArgument(nameof(cultureInfo));
            CultureInfo = cultureInfo;
        }

        public string GetClipboardData()
        {
            var clipboardData = Clipboard.GetText(TextDataFormat.UnicodeText);
            // Splitting on '\n' leaves any '\r' from Windows line endings on each record; the Trim
            // calls below remove it.
            string[] records = clipboardData.Split('\n');
            var dataToPaste = new StringBuilder();
            foreach (var record in records)
            {
                string[] field = record.Split('\t');
                // NumberStyles.Float allows a sign, a decimal point and an exponent but no
                // thousands separators. With a comma-decimal culture, "1,5\tabc" becomes "1.5";
                // text that does not parse is kept trimmed.
                if (double.TryParse(field[0].Trim(), NumberStyles.Float, CultureInfo, out var result))
                {
                    dataToPaste.Append(result.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\n");
                }
                else
                {
                    dataToPaste.Append(field[0].Trim() + "\n");
                }
            }
            // A trailing newline in the clipboard yields empty records; trimming drops those,
            // along with the separator after the last value.
            return dataToPaste.ToString().TrimEnd('\n');
        }

        public string GetAllClipboardData()
        {
            var clipboardData = Clipboard.GetText(TextDataFormat.UnicodeText);
            return clipboardData;
        }

        public void SetClipboardData(System.Collections.Generic.Dictionary<string, string> copiedData)
        {
            copiedData.ThrowIfNullArgument(nameof(copiedData));
            // If the "CSV" key is absent, the clipboard is left untouched.
            if (copiedData.TryGetValue("CSV", out var highFidelity))
            {
                Clipboard.SetText(highFidelity);
            }
            
        }

        public bool ContainsImage()
        {
            return Clipboard.ContainsImage();
        }

        public BitmapSource GetImage()
        {
            return Clipboard.GetImage();
        }
    }
}
