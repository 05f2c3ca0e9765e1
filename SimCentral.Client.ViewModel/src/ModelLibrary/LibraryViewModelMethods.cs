/*
 * Chooses an editor view model from the runtime type of a selected library object and sets it as
 * the editor view's DataContext. Before a model or port editor is replaced, the old one's template
 * listeners are removed. Static helpers handle palette items: one makes an item's text box
 * editable only for the five editable object kinds, one finds that text box in the item's visual
 * tree, and one builds a palette item bound to a new LibraryPaletteItemViewModel. The component
 * bank and file dialog service are resolved only when a fluid, assay or curve editor is first
 * built.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Controls;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.AssayEditor;
using SimCentral.Client.ViewModel.CurveEditor;
using SimCentral.Client.ViewModel.CutSetEditor;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.ViewModel.PortEditor;
using SimCentral.Client.ViewModel.Utilities;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace SimCentral.Client.ViewModel.ModelLibrary
{
    /// <summary>
    /// With the Shared policy, the container creates one instance and hands it to every importer.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LibraryViewModelMethods
    {
        /// <summary>
        /// Its Value is read only when building fluid and assay editors, so the repository is
        /// resolved on first use.
        /// </summary>
        private readonly Lazy<ILibraryComponentBankRepository> componentBank;
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// Read only when building a curve editor.
        /// </summary>
        private readonly Lazy<IFileDialogService> fileDialogService;
        private readonly ILibraryViewFactory libraryViewFactory;
        private readonly IDispatcherInvoke dispatcher;

        [ImportingConstructor]
        public LibraryViewModelMethods(Lazy<ILibraryComponentBankRepository> componentBank,
                                       Lazy<IFileDialogService> fileDialogService,
                                       IClientDataModel clientDataModel,
                                       ILibraryViewFactory libraryViewFactory,
                                       IDispatcherInvoke dispatcher)
        {
            componentBank.ThrowIfNullArgument(nameof(componentBank));
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            this.componentBank = componentBank;
            this.fileDialogService = fileDialogService;
            this.clientDataModel = clientDataModel;
            this.libraryViewFactory = libraryViewFactory;
            this.dispatcher = dispatcher;
        }

        /// <summary>
        /// Type tests run in order, so an object that implements several interfaces gets the first
        /// matching branch, with IModel taking precedence. A source that matches no branch leaves
        /// the current DataContext untouched.
        /// </summary>
        public void CreateEditorViewModel(ISimObject source,
                                          IModelEditorView modelEditorView)
        {
            if (source is IModel model)
            {
                var modelEditorViewModel = modelEditorView.DataContext as ModelEditorViewModel;
                // The view's current DataContext is either a model editor or a port editor, and
                // each one detaches its own template listeners. This stops the editor being
                // replaced from reacting to later template changes.
                if (modelEditorViewModel?.Model != null)
                {
                    modelEditorViewModel.RemoveModelTemplateListeners();
                }
                else
                {
                    var currentPortEditorViewModel = modelEditorView.DataContext as PortEditorViewModel;
                    if (currentPortEditorViewModel?.Model != null)
                    {
                        currentPortEditorViewModel.RemovePortTemplateListeners();
                    }
                }

                // A "PortTemplate" classification selects the port editor. The cast then requires
                // the object to be a PortTemplate and throws InvalidCastException if it is not.
                if (model.Classification == "PortTemplate")
                {
                    var portEditorViewModel = new PortEditorViewModel((PortTemplate)model, clientDataModel);
                    modelEditorView.DataContext = portEditorViewModel;
                }
                else
                {
                    modelEditorViewModel = new ModelEditorViewModel(model, clientDataModel);
                    modelEditorView.DataContext = modelEditorViewModel;
                }
            }
            else if (source is IFluidType fluidType)
            {
                var fluidEditorViewModel = new FluidEditorViewModel(fluidType, componentBank.Value, clientDataModel, libraryViewFactory, dispatcher);
                modelEditorView.DataContext = fluidEditorViewModel;
            }
            else if (source is ICurveType curveType)
            {
                var curveEditorViewModel = new CurveEditorViewModel(curveType, fileDialogService.Value, clientDataModel);
                modelEditorView.DataContext = curveEditorViewModel;
            }
            else if (source is ICutSetType cutSetType)
            {
                var cutSetEditorViewModel = new CutSetEditorViewModel(cutSetType, clientDataModel);
                modelEditorView.DataContext = cutSetEditorViewModel;
            }
            else if (source is IAssayType assayType)
            {
                var assayEditorViewModel = new AssayEditorViewModel(assayType, componentBank.Value, clientDataModel);
                modelEditorView.DataContext = assayEditorViewModel;
            }
        }

        /// <summary>
        /// Selects all text in the palette item's text box. Editing is allowed only when the owning
        /// palette item's Tag is a model, fluid, curve, cut set or assay object. Any other argument
        /// is ignored.
        /// </summary>
        public static void EditPaletteItemText(object controlTextEditor)
        {
            if (controlTextEditor is TextBox textBox && textBox.ToString().Contains("TextBox"))
            {
                textBox.SelectAllText();

                if (textBox.TemplatedParent is LibraryPaletteItem item)
                {
                    // The box is made editable first and then locked again if the Tag is none of
                    // the five kinds. A text box outside a LibraryPaletteItem keeps its previous
                    // IsReadOnly value.
                    textBox.IsReadOnly = false;

                    var ImodelType = item.Tag as IModel;
                    var ImodelFluidType = item.Tag as IFluidType;
                    var ImodelCurveType = item.Tag as ICurveType;
                    var ImodelCutSetType = item.Tag as ICutSetType;
                    var ImodelAssayType = item.Tag as IAssayType;

                    if (ImodelType == null && ImodelFluidType == null && ImodelCurveType == null && ImodelCutSetType == null && ImodelAssayType == null)
                    {
                        textBox.IsReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the item's expected template: first child Border, then its first child Grid, then
        /// the element named "Txtedit". Returns null as soon as a step is missing or has the wrong
        /// type.
        /// </summary>
        public static TextBox GetTextEditor(DependencyObject libraryPaletteItem)
        {
            TextBox tb = null;

            if (libraryPaletteItem is not null && VisualTreeHelper.GetChildrenCount(libraryPaletteItem) != 0)
            {
                var border = VisualTreeHelper.GetChild(libraryPaletteItem, 0) as Border;

                if (border is not null)
                {
                    var grid = VisualTreeHelper.GetChild(border, 0) as System.Windows.Controls.Grid;

                    if (grid is null)
                    {
                        return null;
                    }

                    var txtedit = grid.FindName("Txtedit") as TextBox;

                    if (txtedit is not null)
                    {
                        tb = txtedit;
                    }
                }
            }

            return tb;
        }

        /// <summary>
        /// Static, so the client data model is resolved through the service locator and not
        /// injected. Tag holds the sim object, which other code reads back to identify the item.
        /// ItemName is a snapshot of the current name, so later renames must be pushed to the item
        /// separately.
        /// </summary>
        public static LibraryPaletteItem GetLibraryPaletteItem(IGraphicalContainer simObject, string itemType)
        {
            var libraryViewModel = new LibraryPaletteItemViewModel(simObject, ServiceProvider.GetService<IClientDataModel>(ServiceProvider.Instance));
            var paletteItem = new LibraryPaletteItem
            {
                ItemType = itemType,
                Tag = simObject,
                ItemName = simObject.Name,
                DataContext = libraryViewModel
            };
            return paletteItem;
        }
    }
}
