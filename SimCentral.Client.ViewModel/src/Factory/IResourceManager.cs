/*
 * Gives view models theme resource lookup by key, the theme background color and theme switching.
 */
using System.Windows.Media;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.ViewModel.Factory
{
    public interface IResourceManager
    {
        object GetResource(string key);

        Color ThemeBackground();

        void ApplyTheme(CommonConstants.Theme selectedTheme);
    }
}
