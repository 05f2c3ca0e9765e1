/*
 * Context-menu plugin for the Ctrl+C "copy values" entry. The constructor captures the active
 * simulation's main flowsheet. Initialize must run with the grid parser before CopyCommand exists;
 * until then, GetMenuItem hands out a null command. When run, the command asks the flowsheet to
 * copy the selected records and puts the returned data on the clipboard through the clipboard
 * manager.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.View.CopyPaste
{
    [Export(typeof(IContextMenuPlugin))]
    [Export(typeof(ISimRecordManagerPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyValuesManager : ISimRecordManagerPlugin, IContextMenuPlugin
    {
        /// <summary>
        /// This is only display text for the menu. The key binding is declared by the
        /// GestureCommand attribute on CopyCommand.
        /// </summary>
        public static string CopyCommandInputGestureHelper { get; } = "Ctrl+C";
        private IXamRecordsParser gridRecordsParser;
        private readonly IClipboardManager clipBoardManager;
        private IFlowsheet flowsheet;
        /// <summary>
        /// This is the lowest order among the copy/paste plugins, so the entry is listed before
        /// "copy all" (150) and paste (200).
        /// </summary>
        public double MenuOrder => 100.0;

        public IContextMenuItem GetMenuItem()
        {
            return new ContextMenuItem(
                Resources.StringResources.CopyValues,
                CopyCommandInputGestureHelper,
                Resources.StringResources.CopyValuesTooltip,
                CopyCommand,
                null);
        }
        /// <summary>
        /// Exposes the copy command for use by commands.
        /// </summary>
        
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.C)]
        public ICommand CopyCommand { get; set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataModel"></param>
        /// <param name="clipBoardManager"></param>
        [ImportingConstructor]
        public CopyValuesManager(IClientDataModel dataModel, IClipboardManager clipBoardManager)
        {
            dataModel.ThrowIfNullArgument(nameof(dataModel));
            clipBoardManager.ThrowIfNullArgument(nameof(clipBoardManager));

            this.clipBoardManager = clipBoardManager;
            // The flowsheet is read once here, so later changes to the active simulation are not
            // picked up by this instance.
            flowsheet = dataModel.ActiveSimulation.MainFlowsheet;
        }

        /// <summary>
        /// Initializes the commands.
        /// </summary>
        public void Initialize(IXamRecordsParser gridParser)
        {
            gridParser.ThrowIfNullArgument(nameof(gridParser));

            gridRecordsParser = gridParser;

            CopyCommand = new DelegateCommand(CopyData);
        }

        /// <summary>
        /// Get the expected copied data and set it in the clipboard
        /// </summary>
        /// <param name="obj"></param>
        private async void CopyData(object obj)
        {
            // With no data record selected, the command does nothing and the clipboard is left
            // unchanged.
            if (!gridRecordsParser.IsAnyDataRecordSelected())
            {
                return;
            }

            var selectedRecords = gridRecordsParser.GetAllSelectedRecords();

            if (selectedRecords?.Count > 0)
            {
                var recordIdentifiers = selectedRecords.AppendSimObjectName();

                // This differs from the record copy in CopyRecordManager by passing true and no
                // extra fields.
                var copyTask = flowsheet.CopyRecords(recordIdentifiers, true, null);

                // Because the handler is async void, an exception from the copy task is raised on
                // the awaiting context, not returned to the caller.
                clipBoardManager.SetClipboardData(await copyTask);
            }
        }

        public void Dispose()
        {
            // After disposal, menu items built from this plugin carry a null command.
            CopyCommand = null;
            flowsheet = null;
            gridRecordsParser = null;
        }
    }
}
