using System.Windows.Input;

namespace SimCentral.Client.Shared.Interfaces
{
    /// <summary>Zoom and pan of a flowsheet's canvas (an editor plug-in), as the ribbon and the shell call it.</summary>
    public interface IZoomAndPan
    {
        bool IsPanEnabled { get; set; }

        ICommand ZoomInCommand { get; }

        ICommand ZoomOutCommand { get; }

        ICommand ZoomResetCommand { get; }

        ICommand FitToPageCommand { get; }
    }
}
