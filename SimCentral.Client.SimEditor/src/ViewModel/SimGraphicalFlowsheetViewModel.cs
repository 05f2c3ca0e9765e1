using System.Collections;
using System.ComponentModel;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The node on the flowsheet canvas behind a graphical flowsheet: a sub-flowsheet shown as a
    /// block, with its thumbnail (a custom icon) when it has one.
    /// </summary>
    internal class SimGraphicalFlowsheetViewModel : SimGraphicalObjectViewModel
    {
        public SimGraphicalFlowsheetViewModel(IFlowsheet flowsheet, IGraphicalFlowsheet graphicalFlowsheet, IDictionary resourceDictionary, IServerWriter assignedWriter, IClientDataAccess dataAccess)
            : base(graphicalFlowsheet, assignedWriter)
        {
            Flowsheet = flowsheet;
            GraphicalFlowsheet = graphicalFlowsheet;
            GraphicalFlowsheet.PropertyChanged += GraphicalFlowsheetPropertyChanged;
        }

        /// <summary>
        /// Gets the flowsheet that owns the graphical flowsheet.
        /// </summary>
        public IFlowsheet Flowsheet { get; }

        public IGraphicalFlowsheet GraphicalFlowsheet { get; }

        public override ISimObject SimObject => GraphicalFlowsheet;

        /// <summary>
        /// Gets a value indicating whether the block shows a custom icon.
        /// </summary>
        public bool HasThumbnail => !string.IsNullOrEmpty(GraphicalFlowsheet.Thumbnail);

        public override JObject ItemStatus => JObject.FromObject(new { GraphicalFlowsheet.Name, HasThumbnail });

        private void GraphicalFlowsheetPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IGraphicalFlowsheet.Thumbnail))
            {
                OnPropertyChanged(nameof(HasThumbnail));
                OnPropertyChanged(nameof(ItemStatus));
            }
        }

        public override void CleanUp()
        {
            GraphicalFlowsheet.PropertyChanged -= GraphicalFlowsheetPropertyChanged;
            base.CleanUp();
        }
    }
}
