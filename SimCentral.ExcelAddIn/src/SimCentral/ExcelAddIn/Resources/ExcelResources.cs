namespace SimCentral.ExcelAddIn.Resources
{
    /// <summary>
    /// The scenario run states the ribbon's status button shows (ExcelResources.resx).
    /// </summary>
    internal static class ExcelResources
    {
        private static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("SimCentral.ExcelAddIn.Resources.ExcelResources", typeof(ExcelResources).Assembly);

        internal static string NeverRan => ResourceManager.GetString("NeverRan");

        internal static string Running => ResourceManager.GetString("Running");

        internal static string Failed => ResourceManager.GetString("Failed");

        internal static string Passed => ResourceManager.GetString("Passed");
    }

    /// <summary>
    /// The styles the add-in's dialogs share, merged into the WPF application's resources when the
    /// ribbon loads.
    /// </summary>
    internal static class ResourceDictionaryManager
    {
        private static System.Windows.ResourceDictionary styleDictionary;

        internal static System.Windows.ResourceDictionary StyleDictionary => styleDictionary ?? (styleDictionary = new System.Windows.ResourceDictionary());
    }
}
