/*
 * Attaches a right-click menu to the grid, built from every imported IContextMenuPlugin.
 * Initialize stores the parser and initialises each plugin that is also an
 * ISimRecordManagerPlugin, which creates their commands. It then builds the menu. Menu items are
 * rebuilt each time the menu opens, sorted by MenuOrder. Opening is cancelled unless a data record
 * cell area was clicked, and the clicked record is then made selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Infragistics.Controls.Menus;
using Infragistics.Windows.DataPresenter;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.View.CopyPaste
{
    [Export(typeof(ISimRecordManagerPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class XamContextMenuManager: ISimRecordManagerPlugin
    {
        private IXamRecordsParser recordParser;
        /// <summary>
        /// Lazy caches its Value, so the instances initialised in Initialize are the same ones
        /// whose commands PopulateMenu later puts on the menu.
        /// </summary>
        private readonly IEnumerable<Lazy<IContextMenuPlugin>> plugins;
        private XamContextMenu xamContextMenu;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plugins"></param>
        [ImportingConstructor]
        public XamContextMenuManager([ImportMany] IEnumerable<Lazy<IContextMenuPlugin>> plugins)
        {
            plugins.ThrowIfNullArgument(nameof(plugins));
            this.plugins = plugins;
        }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="recordsParser"></param>
        public void Initialize(IXamRecordsParser recordsParser)
        {
            recordsParser.ThrowIfNullArgument(nameof(recordsParser));

            recordParser = recordsParser;

            foreach (var plugin in plugins)
            {
                // Plugins that are not ISimRecordManagerPlugin are used without initialisation.
                if (plugin.Value is ISimRecordManagerPlugin plugInitializer)
                {
                    plugInitializer.Initialize(recordsParser);
                }
            }

            // BuildMenu runs after recordParser is assigned because it asks the parser for the
            // grid.
            BuildMenu();
        }

        /// <summary>
        /// Builds the Context Menu
        /// </summary>
        private void BuildMenu()
        {
            xamContextMenu = new XamContextMenu();

            xamContextMenu.Opening += (_, args) => XamContextMenuOnOpening(args);

            ContextMenuService.SetManager(recordParser.GetXamDataGrid(), new ContextMenuManager { ContextMenu = xamContextMenu });
        }

        public void PopulateMenu()
        {
            // Clearing first keeps items from piling up, since this runs on every opening.
            xamContextMenu.Items.Clear();
            // Ascending MenuOrder gives copy values (100), copy all (150), then paste (200).
            foreach (var plugin in plugins.Select(c => c.Value).OrderBy(c => c.MenuOrder))
            {
                var item = plugin.GetMenuItem();
                if (item != null)
                {
                    var menuItem = new XamMenuItem
                    {
                        Header = item.Header,
                        Command = item.Command,
                        CommandParameter = item.CommandParameter,
                        ToolTip = item.Tooltip
                    };
                    // When no shortcut text is given, the menu item keeps its default.
                    if (item.InputGestureText != null)
                    {
                        menuItem.InputGestureText = item.InputGestureText;
                    }

                    xamContextMenu.Items.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Cancel the event if the click element is not in the data record cell area, Also sets the selection with clicked record.
        /// </summary>
        /// <param name="args"></param>
        private void XamContextMenuOnOpening(OpeningEventArgs args)
        {
            // A click outside any record cell area, such as a header, cancels the menu.
            if (args.GetClickedElements<DataRecordCellArea>().Count == 0)
            {
                args.Cancel = true;
                return;
            }

            PopulateMenu();

            // Only the first clicked cell area is used to choose the record.
            var cellArea = args.GetClickedElements<DataRecordCellArea>()[0];

            SetRecordSelection(cellArea.Record, cellArea.DataPresenter.GetRecordsInView(true));
            

        }

        /// <summary>
        /// Set the selection for the right clicked record if it is not a member of current selection list
        /// </summary>
        /// <param name="currentClickedRecord"></param>
        /// <param name="records"></param>
        private static void SetRecordSelection(Record currentClickedRecord, IEnumerable<Record> records)
        {
            // If the clicked record is already among the selected records in view, the
            // multi-selection is kept. Otherwise the other records are deselected first. Either
            // way, the clicked record ends up active and selected.
            var selectedRecords = records.Where(r => r.IsSelected).ToList();
            if (!selectedRecords.Contains(currentClickedRecord))
            {
                selectedRecords.ForEach(r => (r).IsSelected = false);
            }
            currentClickedRecord.IsActive = true;
            currentClickedRecord.IsSelected = true;
        }

        public void Dispose()
        {
            // Only the parser reference is cleared here; the menu and plugins are not touched.
            recordParser = null;
        }
    }
}
