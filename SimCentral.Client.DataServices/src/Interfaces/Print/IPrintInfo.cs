/*
 * Exposes read-only page settings (size, scale, orientation, page breaks, single page) and
 * announces their changes through INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace SimCentral.Client.DataServices.Interfaces.Print
{
    public interface IPrintInfo : INotifyPropertyChanged
    {
        string PageSize { get; }

        double PageScale { get; }

        bool IsLandscapeOrientation { get; }

        bool ShowPageBreak { get; }

        bool IsSinglePage { get; }
    }
}
