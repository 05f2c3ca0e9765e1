namespace SimCentral.Client.Shell.Resources
{
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Media;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.ViewModel.Factory;

    /// <summary>
    /// The client's resources and themes as the view models ask for them (the preferences' theme, the
    /// palette's styles, the local server start): the application's resources and the shell's theme
    /// dictionary (<see cref="ResourceDictionaryManager"/>).
    /// </summary>
    [Export(typeof(IResourceManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationResourceManager : IResourceManager
    {
        public object GetResource(string key)
        {
            return Application.Current?.TryFindResource(key);
        }

        public Color ThemeBackground()
        {
            return ResourceDictionaryManager.ThemeBackground;
        }

        public void ApplyTheme(CommonConstants.Theme selectedTheme)
        {
            ResourceDictionaryManager.ApplyTheme(selectedTheme);
        }
    }
}
