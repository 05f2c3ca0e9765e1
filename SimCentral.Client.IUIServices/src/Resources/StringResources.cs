namespace SimCentral.Client.IUIServices.Resources
{
    /// <summary>
    /// The UI services' resource strings (StringResources.resx): the default place and size of a
    /// floating pane, as numbers in the invariant culture.
    /// </summary>
    public static class StringResources
    {
        private static global::System.Resources.ResourceManager resourceManager;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceManager ??= new global::System.Resources.ResourceManager("SimCentral.Client.IUIServices.Resources.StringResources", typeof(StringResources).Assembly);

        public static string ExportPaneX => ResourceManager.GetString(nameof(ExportPaneX));

        public static string ExportPaneY => ResourceManager.GetString(nameof(ExportPaneY));

        public static string ExportPaneWidth => ResourceManager.GetString(nameof(ExportPaneWidth));

        public static string ExportPaneHeight => ResourceManager.GetString(nameof(ExportPaneHeight));
    }
}
