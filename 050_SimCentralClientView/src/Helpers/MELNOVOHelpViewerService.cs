namespace SimCentral.Client.View.Helpers
{
    /// <summary>
    /// Where the help window finds the help: the help folder is served under a host name of its own
    /// and opened at its index page.
    /// </summary>
    public static class MELNOVOHelpViewerService
    {
        public const string HelpHostName = "simcentral.help";

        public const string HelpFullHostName = "https://" + HelpHostName + "/";

        public const string HelpIndexFile = "index.html";
    }
}
