/*
 * Offers a command that turns on the filter view preference and a lookup that maps a layout type
 * name to an existing layout file path.
 */
using System;
using System.IO;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Utilities;

namespace SimCentral.Client.Shell.Helpers
{
    public class MainLayoutViewHelper
    {
        public DelegateCommand ShowFilterViewCommand { get; private set; }

        public MainLayoutViewHelper()
        {
            // The command ignores its parameter and sets the preference through the shared client
            // data model.
            ShowFilterViewCommand = new DelegateCommand(_ => { ClientDataModel.Preferences.ShowSimManagerFilterView = true; });
        }

        /// <summary>
        /// The model is fetched from the global service provider on every access rather than
        /// cached.
        /// </summary>
        public static IClientDataModel ClientDataModel => ServiceProvider.Instance.GetService<IClientDataModel>();

        /// <summary>
        /// Gets the layout file path from where the layout needs to be restored
        /// </summary>
        /// <param name="layoutType">Restore layout stored.</param>
        /// <returns>Layout file path</returns>
        public static string GetLayoutFilePathToRestore(string layoutType)
        {
            // The result stays empty unless the type name matches and its file exists. For
            // example, "DefaultLayout" with no file on disk returns an empty string, so callers
            // must check for empty before restoring.
            var filePath = String.Empty;
            if (layoutType == "DefaultLayout" && File.Exists(ApplicationUtilities.DefaultLayoutFilePath))
            {
                filePath = ApplicationUtilities.DefaultLayoutFilePath;
            }
            else if (layoutType == "SimCentralDefaultLayout" && File.Exists(ApplicationUtilities.SimCentralDefaultLayoutFilePath))
            {
                filePath = ApplicationUtilities.SimCentralDefaultLayoutFilePath;
            }
            return filePath;
        }
    }
}
