using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.PropertyInspector;

namespace SimCentral.Client.View.CopyPaste
{
    [Export(typeof(IContextMenuPlugin))]
    [Export(typeof(ISimRecordManagerPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyRecordManager : ISimRecordManagerPlugin, IContextMenuPlugin
    {
        private static readonly string[] FieldsForSpecSet = {"SpecSet"};
        private IXamRecordsParser gridRecordsParser;
        private readonly IClipboardManager clipBoardManager;
        private IFlowsheet flowsheet; 
        
        /// <summary>
        /// Sort key for the context menu, placing this item between copy values (100) and paste
        /// (200).
        /// </summary>
        public double MenuOrder => 150.0;

        public IContextMenuItem GetMenuItem()
        {
            return new ContextMenuItem(
                Resources.StringResources.CopyAll,
                Resources.StringResources.CopyAllTooltip,
                CopyCommand,
                null);
        }

        /// <summary>
        /// Exposes the copy command for use by commands.
        /// </summary>
        public ICommand CopyCommand { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataModel"></param>
        /// <param name="clipboardmanager"></param>
        [ImportingConstructor]
        public CopyRecordManager(IClientDataModel dataModel, IClipboardManager clipboardmanager)
        {
            dataModel.ThrowIfNullArgument(nameof(dataModel));
            clipboardmanager.ThrowIfNullArgument(nameof(clipboardmanager));
            
            clipBoardManager = clipboardmanager;
            // The flowsheet is captured once at construction, so a later change of active
            // simulation is not seen by this instance.
            flowsheet      = dataModel.ActiveSimulation.MainFlowsheet;
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        public void Initialize(IXamRecordsParser gridParser)
        {
            gridParser.ThrowIfNullArgument(nameof(gridParser));

            gridRecordsParser = gridParser;

            // The command exists only after Initialize; GetMenuItem called earlier hands out a
            // null command.
            CopyCommand = new DelegateCommand(CopyData);
        }

        /// <summary>
        /// Get the expected copied data and set it in the clipboard
        /// </summary>
        /// <param name="obj"></param>
        private async void CopyData(object obj)
        {
            if (!gridRecordsParser.IsAnyDataRecordSelected())
            {
                return;
            }

            var selectedRecords = gridRecordsParser.GetAllSelectedRecords();

            // Null or empty selection results skip the copy.
            if (selectedRecords?.Count > 0)
            {
                var recordIdentifiers = selectedRecords.AppendSimObjectName();

                // Passing false asks for whole records rather than values only, with extra fields
                // for cut sets.
                var copyTask = flowsheet.CopyRecords(recordIdentifiers, false, GetExtraFields());

                // Writing the clipboard must happen on the UI thread, so the copy is awaited on
                // the command's (UI) synchronization context; a failed copy is rethrown there.
                clipBoardManager.SetClipboardData(await copyTask);
            }
        }

        /// <summary>
        /// Returns the extra fields to copy to the clipboard based on the current grid fields.
        /// </summary>
        /// <returns></returns>
        private string[] GetExtraFields()
        {
            var context = gridRecordsParser?.GetDataContext() as VariableInspectorViewModel;

            // Cut set grids also copy the SpecSet field so it survives a paste.
            if (context != null && context.ObjectQueryStructure == Structure.CutSet)
            {
                return FieldsForSpecSet;
            }

            return null;
        }

        public void Dispose()
        {
            CopyCommand = null;
            flowsheet = null;
            gridRecordsParser = null;
        }
    }
}
