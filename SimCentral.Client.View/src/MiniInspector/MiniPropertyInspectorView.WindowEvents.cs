namespace SimCentral.Client.View.MiniInspector
{
    /// <summary>
    /// The main window's events the open mini inspector listens to: a click closes it, leaving the
    /// application closes it unless a drag into the window is running, a drag entering marks one.
    /// </summary>
    public partial class MiniPropertyInspectorView
    {
        private void RegisterWindowEvents()
        {
            CreateWindow();
            if (rootWindow != null)
            {
                rootWindow.PreviewMouseDown += OnCurrentApplicationPreviewMouseDown;
                rootWindow.Deactivated += OnCurrentApplicationDeactivated;
                rootWindow.PreviewDragEnter += RootWindowPreviewDragEnter;
                rootWindow.PreviewDragLeave += RootWindowPreviewDragEnded;
                rootWindow.PreviewDrop += RootWindowPreviewDragEnded;
            }
        }

        private void UnregisterWindowEvent()
        {
            if (rootWindow != null)
            {
                rootWindow.PreviewMouseDown -= OnCurrentApplicationPreviewMouseDown;
                rootWindow.Deactivated -= OnCurrentApplicationDeactivated;
                rootWindow.PreviewDragEnter -= RootWindowPreviewDragEnter;
                rootWindow.PreviewDragLeave -= RootWindowPreviewDragEnded;
                rootWindow.PreviewDrop -= RootWindowPreviewDragEnded;
            }
        }
    }
}
