using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.Table.EditorExtensions;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using SimCentral.Client.SimEditor.ViewModel.Service;
using IBaseViewModel = SimCentral.Client.Shared.Interfaces.IBaseViewModel;

namespace SimCentral.Client.SimEditor.Table.Service
{
    /// <summary>
    /// Table Manager
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TableManager : IMenuStrategy, ISimEditorPlugin, IDoubleTapAction
    {
        /// <summary>
        /// The simulation editor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// The shared pane manager
        /// </summary>
        private readonly ISharedPaneManagerServices sharedPaneManager;

        /// <summary>
        /// Contains the logic to position tables to the right of model ports.
        /// </summary>
        private readonly ITablePositionProvider tablePositionProvider;

        /// <summary>
        /// The default width for creating a new table on the diagram form.
        /// </summary>
        private const double DefaultWidth = 49;

        /// <summary>
        /// The default height for creating a new table on the diagram form.
        /// </summary>
        private const double DefaultHeight = 52;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableManager" /> class.
        /// </summary>
        /// <param name="sharedPaneManager">The shared pane manager.</param>
        /// <param name="tablePositionProvider">Contains the logic to position tables to the right of model ports.</param>
        [ImportingConstructor]
        public TableManager(ISharedPaneManagerServices sharedPaneManager, ITablePositionProvider tablePositionProvider)
        {
            sharedPaneManager.ThrowIfNullArgument(nameof(sharedPaneManager), string.Empty);
            tablePositionProvider.ThrowIfNullArgument(nameof(tablePositionProvider), string.Empty);

            this.sharedPaneManager = sharedPaneManager;
            this.tablePositionProvider = tablePositionProvider;
        }

        /// <summary>
        /// Initializes the specified view model.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            editor = null;
        }

        /// <summary>
        /// Gets the menu order.
        /// </summary>
        /// <value>
        /// The menu order.
        /// </value>
        public double MenuOrder
        {
            get { return 250; }
        }

        /// <summary>
        /// Gets the menu configuration.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns>
        /// The menu configuration.
        /// </returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            switch (menuType)
            {
                case MenuType.Diagram:
                case MenuType.Equation:
                case MenuType.ProfileReference:
                case MenuType.TrendReference:
                case MenuType.VariableReference:
                case MenuType.Shape:
                case MenuType.Table:
                case MenuType.HeatCurve:
                case MenuType.PhaseEnvelope:
                case MenuType.BVLEDiagram:
                case MenuType.TernaryPhaseDiagram:
                case MenuType.GraphicalFlowsheet:
                    return null;

                default:
                    // Every kind of item not listed above gets a table menu only when exactly one
                    // item is selected; with none or several selected, no table submenu is
                    // offered.
                    if (editor.GetSelectedItems().Count() != 1)
                    {
                        return null;
                    }
                    break;
            }

            // Safe to take First here because the listed menu types have already returned and the
            // default branch guarantees exactly one selection.
            var item = editor.GetSelectedItems().First();
            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            // The cached "Table" menu item is reused across right-clicks, so it is emptied first;
            // otherwise entries from earlier selections would pile up.
            var menuItems = ClearCache(menuCache);
            PopulateTableInstanceContextMenu(item.SimObject.Name, menuCache, menuItems);

            // The type submenu is added only when a model type can be found; links with no
            // connected ports and non-model items get only the instance submenu.
            if (GetFullModelType(item) is string fullModelType
                && !string.IsNullOrEmpty(fullModelType))
            {
                // Only the Type field of the full model type is shown in the menu text.
                PopulateTableTypeContextMenu(ExtractInformation.ExtractFields(fullModelType, ExtractInformation.Field.Type), menuCache, menuItems);
            }

            return new List<IMenuItem> {menuItems};
        }

        /// <summary>
        /// Get full type name of the item model.
        /// For a ghost model, this should be the 'Full Model Type' property,
        /// for a link, the type of the port it's connected to.
        /// For anything other than a model or a link, this method will return null.
        /// </summary>
        /// <param name="item">The item.</param>
        private static string GetFullModelType(IBaseViewModel item)
        {
            // DataModel (or a GhostModel)
            var o = item.SimObject;
            // A ghost or wrapped model is resolved first so its real FullModelType is read instead
            // of the wrapper's.
            if (o is IModel m)
            {
                o = m.Resolve();
            }

            // if not a ghost or an error, next step is to check for a link
            if (o.FullModelType == null)
            {
                // link containing a port, get the type from the port
                if (item is ISimConnectorViewModel connector)
                {
                    var source = connector.SourcePort;
                    var target = connector.TargetPort;

                    // Both ends must be connected; the type is then taken from the source port, so
                    // a half-connected link falls through to the link's own type.
                    if (source != null && target != null)
                    {
                        return ((IBaseViewModel)source).SimObject.FullModelType;
                    }
                }
            }

            return o.FullModelType;
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        private static IMenuItem ClearCache(ISimEditorCacheMenu menuCache)
        {
            var menuItems = ContextMenuUtility.GetMenuItem(menuCache,
                TableResources.Table);
            ContextMenuUtility.ClearMenu(menuItems);
            return menuItems;
        }

        /// <summary>
        /// Populates the Table type context menu.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="menuCache">The menu cache.</param>
        /// <param name="menuItems">The menu item.</param>
        private void PopulateTableTypeContextMenu(string type, ISimEditorCacheMenu menuCache, IMenuItem menuItems)
        {
            var typeMenuItem = ContextMenuUtility.GetMenuItem(menuCache,
                string.Format(CultureInfo.CurrentCulture, TableResources.PopulateType, type));

            AddTableContextMenu(menuCache, typeMenuItem, "_Type", new DelegateCommand(AddModelType));

            AppendNewTableInstanceMenuItem(menuCache, typeMenuItem, "NewType");

            menuItems.AddMenuItem(typeMenuItem);
        }

        /// <summary>
        /// Populates the Table instance context menu.
        /// </summary>
        /// <param name="instanceName">Name of the instance.</param>
        /// <param name="menuCache">The menu cache.</param>
        /// <param name="menuItems">The menu items.</param>
        private void PopulateTableInstanceContextMenu(string instanceName, ISimEditorCacheMenu menuCache, IMenuItem menuItems)
        {
            // Underscores are doubled because WPF menus treat a single underscore as an access-key
            // marker; a name like "P_1" would otherwise show as "P1".
            var instanceMenuItem = ContextMenuUtility.GetMenuItem(
                menuCache, string.Format(CultureInfo.CurrentCulture, TableResources.PopulateInstances, instanceName.Replace("_", "__")));

            AddTableContextMenu(menuCache, instanceMenuItem, "_Instance", new DelegateCommand(AddModelInstances));

            AppendNewTableInstanceMenuItem(menuCache, instanceMenuItem, "NewInstance");

            menuItems.AddMenuItem(instanceMenuItem);
        }

        /// <summary>
        /// Appends a "New..." menu item.
        /// </summary>
        /// <param name="menuCache">The menu cache.</param>
        /// <param name="instanceMenuItem">The instance menu item.</param>
        /// <param name="type">The type.</param>
        private void AppendNewTableInstanceMenuItem(ISimEditorCacheMenu menuCache, IMenuItem instanceMenuItem, string type)
        {
            var newMenuItem = ContextMenuUtility.GetMenuItem(menuCache, TableResources.CreateNewTable, new DelegateCommand(AddNewTable), type);
            // The parameter tells AddNewTable whether to fill the new table by type ("NewType") or
            // by instance ("NewInstance").
            newMenuItem.CommandParameter = type;
            instanceMenuItem.AppendMenuItem(newMenuItem);
        }

        /// <summary>
        /// Adds a table context menu.
        /// </summary>
        /// <param name="menuCache">The menu cache.</param>
        /// <param name="typeMenuItem">The type menu item.</param>
        /// <param name="suffixText">The suffix text.</param>
        /// <param name="command">The command.</param>
        private void AddTableContextMenu(ISimEditorCacheMenu menuCache, IMenuItem typeMenuItem, string suffixText, ICommand command)
        {
            // clear the old context menu
            ContextMenuUtility.ClearMenu(typeMenuItem);

            // populate the context menu
            foreach (var table in editor.Flowsheet.GetTables().OrderBy(x => x.Name))
            {
                var tableName = table.Name;
                // The last argument, the table name plus suffix, acts as the cache key, so the
                // same table gets separate items in the Instance and Type submenus.
                var menuItem = ContextMenuUtility.GetMenuItem(menuCache,
                        tableName,
                        command,
                        tableName + suffixText);
                // Commands get the table name, not the table object; SendUowToServer looks the
                // table up again by ordinal name match.
                menuItem.CommandParameter = tableName;
                typeMenuItem.AddMenuItem(menuItem);
            }
        }

        /// <summary>
        /// Adds to the drawing area a new table of the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        internal void AddNewTable(object type)
        {
            // Any value other than "NewType" is treated as an instance request.
            var paramDictionary = type.ToString() == "NewType"
                ? GetStringDictionaryFromSelectedModel()
                : new Dictionary<string, string> {{"AddModel:ModelInstance", GetSelectedModel().Name}};

            // Tables created inside a sub-flowsheet are tied to it by the graphical flowsheet's
            // id, formatted invariantly so the server reads the same digits under any culture.
            if (!editor.IsMainFlowsheetViewModel)
            {
                paramDictionary["OwnerFlowsheetId"] = editor.GraphicalFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture);
            }

            editor.Flowsheet.CreateObject(TableResources.Table, null, GetTableDefaultGraphicalObject(), paramDictionary);
        }

        /// <summary>
        /// Gets the graphical object dictionary containing graphical attributes of a new static table.
        /// </summary>
        private Dictionary<string, double> GetTableDefaultGraphicalObject()
        {
            var tableStartingPosition = tablePositionProvider.GetNextTablePosition();
            // The new table is placed at the next free spot from the position provider, with Z and
            // Rotation zero and the default 49 by 52 size.
            var graphicalParameters = new Dictionary<string, double>
            {
                { "X", tableStartingPosition.X },
                { "Y", tableStartingPosition.Y },
                { "Z", 0.0 },
                { "Width", DefaultWidth },
                { "Height", DefaultHeight },
                { "Rotation", 0.0 }
            };
            return graphicalParameters;
        }

        /// <summary>
        /// Creates and sends a uow to the server that adds a new table with
        /// model type name input by user.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        internal void AddModelType(object tableName)
        {
            var newItems = GetStringDictionaryFromSelectedModel();
            SendUowToServer(newItems, tableName.ToString());
        }

        /// <summary>
        /// Gets the name of the selected node/connector.
        /// </summary>
        private Dictionary<string, string> GetStringDictionaryFromSelectedModel()
        {
            var newItems = new Dictionary<string, string>();

            // A selected node wins over a selected connector; if neither yields a type, the
            // dictionary stays empty and the request carries no model type.
            if (editor.GetSelectedNodes().FirstOrDefault() is IBaseViewModel node)
            {
                newItems.Add("AutoPopulate:ModelType", node.SimObject.FullModelType);
            }

            else if (editor.GetSelectedConnectors().FirstOrDefault() is IBaseViewModel connector && connector.SimObject != null)
            {
                // Connection models are resolved to take their type; other connector objects fall
                // back to their name.
                var modelType = connector.SimObject is IConnectionModel model ? model.Resolve().FullModelType : connector.SimObject.Name;
                newItems.Add("AutoPopulate:ModelType", modelType);
            }

            return newItems;
        }

        /// <summary>
        /// Sends the item message to server.
        /// </summary>
        /// <param name="newItems">The new items.</param>
        /// <param name="tableName"> The table name.</param>
        private void SendUowToServer(IReadOnlyDictionary<string, string> newItems, string tableName)
        {
            // First throws if no table has exactly this name, so a table renamed or deleted after
            // the menu was built will raise here.
            var table = editor.Flowsheet.GetTables().First(t => t.Name.Equals(tableName, StringComparison.Ordinal));
            var items = new List<ItemMsg>();
            var item = UowUtilities.CreateItemMsgWithStrings(table, newItems);
            items.Add(item);
            var uow = table.CreateUow(items);
            table.RequestServerUpdate(uow);
        }

        /// <summary>
        /// Adds a new model instance.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        internal void AddModelInstances(object tableName)
        {
            var paramDictionary = new Dictionary<string, string>
                                      {
                                          { "AddModel:ModelInstance", GetSelectedModel().Name }
                                      };
            SendUowToServer(paramDictionary, tableName.ToString());
        }

        /// <summary>
        /// Gets the selected model.
        /// </summary>
        private IModel GetSelectedModel()
        {
            // Assumes one selected item that is a model or a connection model; anything else makes
            // the cast throw.
            var item = editor.GetSelectedItems().First().SimObject;
            if (item is IConnectionModel linkModel)
            {
                return linkModel.Resolve();
            }

            return (IModel)item;
        }

        /// <summary>
        /// Order compared to other IDoubleTapAction
        /// </summary>
        public double Order
        {
            // MaxValue puts this action last among double-tap actions.
            get { return double.MaxValue; }
        }

        /// <summary>
        /// The simObject parameter passed to this function is the model for one of the items selected
        /// in the diagram. Determine if this ExecuteAction works for this simObject.
        /// </summary>
        /// <param name="simObject">The simObject.</param>
        public bool Support(ISimObject simObject)
        {
            // Ordinal match on "Table", so case must match exactly.
            return simObject.EOType.Equals("Table", StringComparison.Ordinal);
        }

        /// <summary>
        /// This is executed when the user double clicks an item in the graphic editor, but only if
        /// "Support" returns true for this simObject.
        /// </summary>
        /// <param name="simObject">The simObject.</param>
        public void ExecuteAction(ISimObject simObject)
        {
            // Shows the editable "Table" pane for the double-clicked table.
            sharedPaneManager.ShowPane("Table", simObject, false);
        }
    }
}
