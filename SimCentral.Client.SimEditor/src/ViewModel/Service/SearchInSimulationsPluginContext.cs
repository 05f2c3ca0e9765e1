using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{  
    /// <summary>
    /// A Flowsheet data extension to hold the text presently being searched for and if the
    /// Search is open on the graphical flowsheet or not.
    /// </summary>
    public class SearchInSimulationsPluginContext : NotificationObject
    {
        private string searchText;
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                // Change notification is raised only for a real change, which the plug-in's echo
                // check also relies on.
                if (searchText != value)
                {
                    searchText = value;
                    OnPropertyChanged("SearchText");
                }
            }
        }


        /// <summary>
        /// Flag to determine if the Search pane has been opened, and no search text is available to enable reopening. 
        /// </summary>
        public bool IsSearchOpenedOnGraphicalFlowsheet
        {
            get;set;
        } 

        /// <summary>
        /// Does nothing and leaves both the text and the flag as they are.
        /// </summary>
        public void Reset()
        {
            return;
        }
    }

    public static class FlowsheetSearchInSimulationsContextExtension
    {
        /// <summary>
        /// Gets or creates the SearchInSimulationsPluginContext extension on the master flowsheet.
        /// </summary>
        public static SearchInSimulationsPluginContext GetFlowsheetSearchSimulationsContext(this IFlowsheet mainFlowsheet)
        {          
            // Get or create, so every caller on the same flowsheet shares one context. Calls are
            // not synchronised, so concurrent callers could add two.
            var extension = mainFlowsheet.GetExtension<SearchInSimulationsPluginContext>();
            if (extension == null)
            {
                extension = new SearchInSimulationsPluginContext();
                mainFlowsheet.AddExtension(extension);
            }
            return extension;
        }
    }
}
