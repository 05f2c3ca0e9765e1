namespace SimCentral.Client.Shell
{
    /// <summary>
    /// The messages of the argument checks of the shell's view models (main layout, colour picker).
    /// </summary>
    internal static class ExceptionStrings
    {
        internal const string CLIENT_DATAMODEL_MISSING_MESSAGE = "The client data model is missing.";

        internal const string CLIENT_LAYOUT_VIEWMODEL_MISSING_MESSAGE = "The main layout view model is missing.";

        internal const string LIBRARY_VIEW_FACTORY_MISSING_MESSAGE = "The library view factory is missing.";
    }
}
