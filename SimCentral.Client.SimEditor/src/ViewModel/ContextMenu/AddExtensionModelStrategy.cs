/*
 * Builds the "Add" context menu for extension submodels and creates an extension submodel on the
 * selected models when the user picks an entry. GetMenuConfiguration collects the model references
 * in the editor selection and reuses the cached "Add" menu item after clearing it. It fills that
 * item with one submenu per library that holds replaceable models: first the client data model's
 * libraries, then the libraries of the first selected model's simulation. Each leaf item carries a
 * (key, models) tuple to AddExtensionSubModelCommand, which prefixes the key and calls the server
 * once per model. Initialize must run before any menu is built, because it sets the editor and
 * creates the command; Dispose clears the editor again.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AddExtensionModelStrategy : IExtensionModelStrategy
    {
        /// <summary>
        /// Set by Initialize and nulled by Dispose; GetMenuItemForAddExtensionSubmodel dereferences
        /// it, so menus can only be built between those two calls.
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Bound to every model leaf item; until Initialize runs it is null, so items built earlier
        /// would carry no command.
        /// </summary>
        internal ICommand AddExtensionSubModelCommand { get; private set; }


        [ImportingConstructor]
        public AddExtensionModelStrategy(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
            AddExtensionSubModelCommand =
                new DelegateCommand<(string, IModel[])>(AddExtensionSubModel);
        }
        public void Dispose()
        {
            editor = null;
        }

        public double MenuOrder
        {
            get { return 376; }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Other menu types get null rather than an empty list.
            if (menuType != MenuType.ExtensionSubModel)
                return null;

            IMenuItem extensionModel = GetMenuItemForAddExtensionSubmodel();
            // Null when nothing suitable is selected or when no library contributed entries, so an
            // empty "Add" menu is never shown.
            if (extensionModel?.Items == null || !extensionModel.Items.Any())
                return null;

            return new List<IMenuItem> { extensionModel };
        }

        private IMenuItem GetMenuItemForAddExtensionSubmodel()
        {
            // Only selected model reference view models count; any other kind of selected item is
            // ignored.
            var modelViewModels = editor.GetSelectedItems().OfType<IModelReferenceViewModel>();
            var domainModels = modelViewModels.Select(modelViewModel => modelViewModel.Model).ToArray();
            if (domainModels.Length == 0) { return null; }

            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();

            // Create a new add newsubitem just to reset cache
            IMenuItem addSubmenu = ContextMenuUtility.GetMenuItem(menuCache, "Add");
            // The cached item persists between menu openings, so clearing it stops entries from
            // earlier openings from piling up.
            ContextMenuUtility.ClearMenu(addSubmenu);

            // The libraries that contain model instances are the user's libraries and the libraries in the model's namespace.
            ObservableCollection<ILibrary> libraries = clientDataModel.LibraryManager.Libraries;
            // Simulation libraries come from the first selected model only, even when several
            // models are selected.
            ObservableCollection<ILibrary> simLibs = domainModels[0].Sim.Libraries;

            AddReplaceableModelTypesToMenu(libraries, addSubmenu, menuCache, domainModels);
            AddReplaceableModelTypesToMenu(simLibs, addSubmenu, menuCache, domainModels);

            return addSubmenu;
        }

        private void AddReplaceableModelTypesToMenu(ObservableCollection<ILibrary> libraries, IMenuItem menuItem,
            ISimEditorCacheMenu menuCache, IModel[] domainModels)
        {
            // Lazily filtered; libraries with no replaceable model get no submenu at all.
            IEnumerable<ILibrary> libsWithInstances =
                libraries.Where(t => t.Models.Any(model => model.IsReplaceableModel));

            foreach (ILibrary lib in libsWithInstances)
            {
                IMenuItem libMenuItem = CreateLibraryMenuItem(menuItem, menuCache, lib);
                AddItemsToSubMenu(menuCache, libMenuItem,
                    lib.Models.Where(model => model.IsReplaceableModel), domainModels,
                    AddExtensionSubModelCommand);
            }
        }

        /// <summary>
        /// Creates or reuses the cached submenu for one library, empties it and appends it under
        /// the given menu item.
        /// </summary>
        private static IMenuItem CreateLibraryMenuItem(IMenuItem menuItem, ISimEditorCacheMenu menuCache, ISimObject library)
        {
            // Libraries in the simulation namespace are shown with the key's FirstName before the
            // name, e.g. FirstName "S1" and name "Pumps" give "S1 Pumps"; other libraries show
            // just the name.
            var libName= library.PrimaryKeyInfo.InSimulationNamespace
                ? library.PrimaryKeyInfo.FirstName + " " + library.Name
                : library.Name;

            IMenuItem libMenuItem = ContextMenuUtility.GetMenuItem(menuCache, libName, null,
                string.Format(CultureInfo.InvariantCulture, "AddLib-{0}", libName));
            ContextMenuUtility.ClearMenu(libMenuItem);
            menuItem.AddMenuItem(libMenuItem);
            return libMenuItem;
        }
       
        private static void AddItemsToSubMenu(ISimEditorCacheMenu menuCache, IMenuItem libMenuItem, IEnumerable<ISimObject> simObjects,
             IModel[] domainModels, ICommand command)
        {
            foreach (ISimObject simObject in simObjects)
            {
                // The original key serves both as part of the cache key ("AddExtModel-" + key) and
                // as the value sent to the command.
                string fullKey = simObject.PrimaryKeyInfo.OriginalKey;
                IMenuItem newModelItem = ContextMenuUtility.GetMenuItem(menuCache, simObject.Name,
                    command, string.Format(CultureInfo.InvariantCulture, "AddExtModel-{0}", fullKey));
                // Every leaf carries the whole selection, so one click adds the submodel to all
                // selected models.
                newModelItem.CommandParameter = (fullKey, domainModels);
                libMenuItem.AddMenuItem(newModelItem);
            }
        }

        private static void AddExtensionSubModel((string fullKey, IModel[] models) inputTuple)
        {
            // The number of key segments decides the prefix: a key that splits into exactly two
            // parts becomes "Lib" + NamespaceDelimiter + key, while one with one, three or more
            // parts becomes "Sim" + NamespaceDelimiter + key.
            var namespaces = inputTuple.fullKey.Split(new []{PrimaryKey.PrimaryKeyDelimiterChar});
            //Since the primarykey of model instance is in format Model Namespace . name it.
            //for submodel we need to send from the model namespace which is  simulation or library
            inputTuple.fullKey = (namespaces.Length != 2) ? "Sim" + PrimaryKey.NamespaceDelimiter + inputTuple.fullKey : 
                "Lib" + PrimaryKey.NamespaceDelimiter + inputTuple.fullKey;

            // The same prefixed key is sent for each model, one server call per model.
            foreach (var model in inputTuple.models)
            {
                model.CreateExtensionSubmodelOnServer(inputTuple.fullKey);
            }
        }
       
    }
}
