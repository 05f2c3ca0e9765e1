namespace SimCentral.Client.View.ObjectProperties
{
    /// <summary>
    /// The main window's events the open properties window listens to: a click closes it, leaving the
    /// application closes it unless a drag into the window is running, a drag entering marks one.
    /// </summary>
    public partial class ObjectPropertiesView
    {
        private void RegisterWindowEvents()
        {
            CreateWindow();
            if (rootWindow != null)
            {
                rootWindow.PreviewMouseDown += OnCurrentApplicationPreviewMouseDown;
                rootWindow.Deactivated += OnCurrentApplicationDeactivated;
                rootWindow.PreviewDragEnter += RootWindowPreviewDragEnter;
            }
        }

        private void UnregisterWindowEvent()
        {
            if (rootWindow != null)
            {
                rootWindow.PreviewMouseDown -= OnCurrentApplicationPreviewMouseDown;
                rootWindow.Deactivated -= OnCurrentApplicationDeactivated;
                rootWindow.PreviewDragEnter -= RootWindowPreviewDragEnter;
            }
        }
    }
}
