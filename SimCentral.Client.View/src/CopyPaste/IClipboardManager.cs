using System.Collections.Generic;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace SimCentral.Client.View.CopyPaste
{
    /// <summary>
    /// The clipboard as the grids' copy and paste plug-ins and the canvas's icon strategy use it.
    /// </summary>
    public interface IClipboardManager
    {
        CultureInfo CultureInfo { get; }

        string GetClipboardData();

        string GetAllClipboardData();

        void SetClipboardData(Dictionary<string, string> copiedData);

        bool ContainsImage();

        BitmapSource GetImage();
    }
}
