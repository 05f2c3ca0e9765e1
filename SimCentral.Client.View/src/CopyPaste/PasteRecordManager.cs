/*
 * Context-menu plugin for the Ctrl+V paste entry. PasteData reads the normalised clipboard text
 * from the clipboard manager, one value per line. It picks the target records, repeats a single
 * value across several targets, and sends the record identifiers and values to the flowsheet's
 * PasteRecords. As with the copy plugins, Initialize must run before PasteCommand exists.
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
    public class PasteRecordManager : ISimRecordManagerPlugin, IContextMenuPlugin
    {
        public static string PasteCommandInputGestureHelper { get; } = "Ctrl+V";
        private IXamRecordsParser gridRecordsParser;
        private readonly IClipboardManager clipBoardManager;
        private IFlowsheet flowsheet;

        public double MenuOrder => 200.0;
        public IContextMenuItem GetMenuItem()
        {
            return new ContextMenuItem(
                Resources.StringResources.Paste,
                PasteCommandInputGestureHelper,
                Resources.StringResources.PasteTooltip,
                PasteCommand,
                null);
        }

        /// <summary>
        /// Exposes the paste command for use by commands.
        /// </summary>
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.V)]
        public ICommand PasteCommand { get; set; }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataModel"></param>
        /// <param name="clipBoardManager"></param>
        [ImportingConstructor]
        public PasteRecordManager(IClientDataModel dataModel, IClipboardManager clipBoardManager)
        {
            dataModel.ThrowIfNullArgument(nameof(dataModel));
            clipBoardManager.ThrowIfNullArgument(nameof(clipBoardManager));
            this.clipBoardManager = clipBoardManager;
            flowsheet = dataModel.ActiveSimulation.MainFlowsheet;
        }
        /// <summary>
        /// Initializes the commands.
        /// </summary>
        public void Initialize(IXamRecordsParser gridParser)
        {
            gridParser.ThrowIfNullArgument(nameof(gridParser));
            gridRecordsParser = gridParser;
            PasteCommand = new DelegateCommand(PasteData);
        }

        /// <summary>
        /// Get the clipboard data and send it to simulation service for pasting the data
        /// </summary>
        /// <param name="obj"></param>
        private void PasteData(object obj)
        {
            // The clipboard is read before the selection check, so a paste with no selection still
            // reads it.
            var clipBoardData = clipBoardManager.GetClipboardData();
            if (string.IsNullOrEmpty(clipBoardData) || !gridRecordsParser.IsAnyDataRecordSelected())
            {
                return;
            }
            // The count comes from the normalised text, which has no trailing newline: "5\n6"
            // gives 2.
            var copiedRecordsCount = clipBoardData.Split('\n').Length;
            // A single value targets the current selection. Several values ask the parser for a
            // record collection sized by the line count.
            var selectedRecords = copiedRecordsCount == 1
                ? gridRecordsParser.GetAllSelectedRecords()
                : gridRecordsParser.GetSequenceRecordsCollection(copiedRecordsCount);

            if (selectedRecords?.Count > 0)
            {
                var recordIdentifiers = selectedRecords.AppendSimObjectName();
                clipBoardData = AppendClipboardData(copiedRecordsCount, selectedRecords.Count, clipBoardData);
                // Trailing commas are stripped from the identifier list before it is sent.
                flowsheet.PasteRecords(recordIdentifiers.TrimEnd(','), clipBoardData);
            }
        }

        /// <summary>
        /// This repeats a single copied value once per target record. Multi-line data, or a single
        /// target, is returned unchanged.
        /// </summary>
        private static string AppendClipboardData(int copiedRecordsCount, int selectedRecordForPasteCount, string clipboardData)
        {
            var appendedClipData = clipboardData;
            if (copiedRecordsCount == 1 && selectedRecordForPasteCount > 1)
            {
                // Example: "5" with three selected records loops twice and yields "5\n5\n5".
                for (var j = 1; j < selectedRecordForPasteCount; j++)
                {
                    appendedClipData = appendedClipData + "\n" + clipboardData;
                }
            }
            return appendedClipData;
        }

        public void Dispose()
        {
            // Dispose clears references only; the clipboard manager stays referenced.
            PasteCommand = null;
            flowsheet = null;
            gridRecordsParser = null;
        }
    }
}
