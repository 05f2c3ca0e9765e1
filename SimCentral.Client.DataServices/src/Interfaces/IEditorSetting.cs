/*
 * Editor display toggles for rulers, grid lines, guidelines, grid snapping and bridging, exposed
 * with INotifyPropertyChanged so bindings can observe changes.
 */
using System.ComponentModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IEditorSetting : INotifyPropertyChanged
    {
        bool ShowRulers { get; set; }

        bool ShowGridLines { get; set; }

        bool ShowGuidelines { get; set; }

        bool SnapToGrid { get; set; }

        bool IsBridgingChecked { get; set; }
    }
}
