using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// This class is to avoid repetition for code used for EditableViewPanes and included in the defined IDoubleTapActions.
    /// The user can choose to set the SupportsFullProperties property to false, so that no full properties options is not 
    /// added.
    /// </summary>
    public abstract class EditableViewPaneManager : IEditableViewPaneManager
    {
        #region Fields

        /// <summary>
        /// Set only by Initialize and cleared by Dispose, so menu and pane calls depend on
        /// Initialize having run first.
        /// </summary>
        private ISimulationEditorDiagramViewModel editorViewModel;

        #endregion

        #region Constructors

        /// <summary>
        /// The pane service is stored without a null check, so a null service only fails later when
        /// a pane is shown.
        /// </summary>
        protected EditableViewPaneManager(ISharedPaneManagerServices sharedPaneManager)
        {
            this.PaneService = sharedPaneManager;
        }

        #endregion

        #region ISimEditorPlugin Implementation

        /// <summary>
        /// Initializes the specified plugin.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
        }

        #endregion
    
        #region IMenuStrategy Implementation

        /// <summary>
        /// Gets the order of the menu item.
        /// </summary>
        public double MenuOrder
        {
            // Menu strategies are sorted by this value; 50 puts these entries ahead of managers
            // that return 100.
            get
            {
                return 50d;
            }
        }

        /// <summary>
        /// Gets or sets the pane service.
        /// </summary>
        public ISharedPaneManagerServices PaneService { get; set; }

        /// <summary>
        /// Gets the type of the editable pane
        /// </summary>
        public virtual string EditPaneType
        {
            get { return PaneType; }
        }

        /// <summary>
        /// Gets the type of the pane.
        /// </summary>
        public abstract string PaneType { get; }

        /// <summary>
        /// This method returns the items to be added for right click on any EditableViewPane object.
        /// </summary>
        /// <param name="menuType"> The Menu Type of the right-click done.</param>
        /// <returns></returns>

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Returning null rather than an empty list means this strategy adds nothing for other
            // menu types.
            if (menuType != this.RelatedMenuType)
            {
                return null;
            }

            var simMenu = editorViewModel.GetPlugin<ISimEditorCacheMenu>();
            var viewPane = ContextMenuUtility.GetMenuItem(simMenu, "View", new DelegateCommand(OpenPane), Key + " View");
            // The command parameter is the isViewOnly flag: true opens the view pane through
            // PaneType.
            viewPane.CommandParameter = true;

            // The View entry is always present; Full Properties is appended only when the subclass
            // allows it.
            var paneCollection = new List<IMenuItem>{viewPane};
            if (SupportsFullProperties)
            {
                var fullProperties = ContextMenuUtility.GetMenuItem(simMenu, "Full Properties", new DelegateCommand(OpenPane), Key + " Full Properties");
                // False opens the editable pane type rather than the view-only one.
                fullProperties.CommandParameter = false;
                paneCollection.Add(fullProperties);
            }

            return paneCollection;
        }
        #endregion

        #region IDoubleTapAction Implementation

        /// <summary>
        /// Gets the order of the events should be added to the EditorEventsHandler list.
        /// </summary>
        public double Order
        {
            // Double-tap actions are tried in ascending Order and the first that supports the
            // object wins, so 100 runs before FlowsheetManager and MiniPiManager at
            // double.MaxValue.
            get
            {
                return 100d;
            }
        }

        #endregion

        #region Private Methods

        private void OpenPane(object obj)
        {
            // The command parameter must be the bool set on the menu item; any other value throws
            // on this cast.
            bool isViewOnly = (bool)obj;
            this.OpenPane(isViewOnly);
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Opens the pane for the first selected item, either as view only or for editing.
        /// </summary>
        /// <param name="isViewOnly"></param>
        public void OpenPane(bool isViewOnly)
        {
            // The null-conditional only covers a null selection; an empty selection still throws
            // from First.
            var simObject = this.editorViewModel.GetSelectedItems()?.First().SimObject;
            // A plot reference has no pane of its own, so its owning object is shown instead.
            var simModel = simObject is IPlotReference ? simObject.Owner : simObject;

            string viewPaneType = isViewOnly ? PaneType : EditPaneType;

            this.PaneService.ShowPane(viewPaneType, simModel, isViewOnly);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // After Dispose, menu and pane calls would dereference null, so the instance must not
            // be reused.
            editorViewModel = null;
            PaneService = null;
        }

        #endregion

        #region Protected Virtual Methods

        // This method returns whether we should use the model to open the pane or can just use its children simobject. Default is no.
        /// <summary>
        /// Connector work with model; nodes work with children objects; so default false.
        /// </summary>
        public virtual bool ShouldUseOwnerToShowPane
        {
            get { return false; }
        }

        // This option shows the edit properties in full pane. Any object that cannot open with full properties should have this function overriden and return false.
        /// <summary>
        ///  connector cannot support full properties.
        /// </summary>
        public virtual bool SupportsFullProperties
        {
            get { return true; }
        }

        // This option opens the pane as view only by default.
        /// <summary>
        /// Flow data and direction show false, because we change property of graphical
        /// </summary>
        public virtual bool OpenAsViewOnly
        {
            get { return true; }
        }

        #endregion

        #region Protected Abstract Members

        protected abstract EngineeringType RelatedEngineeringType { get; }
        public abstract MenuType RelatedMenuType { get; }
        public abstract string Key { get; }
        #endregion

        #region IDoubleTapAction

        public bool Support(ISimObject simObject)
        {
            // The engineering type enum name must match EOType exactly, including case.
            return simObject.EOType.Equals(this.RelatedEngineeringType.ToString(), StringComparison.Ordinal);
        }

        public void ExecuteAction(ISimObject simObject)
        {
            // The same view-only flag picks both the pane type and the mode passed to ShowPane, so
            // the two always agree.
            string showType = OpenAsViewOnly ? PaneType : EditPaneType;
            // With ShouldUseOwnerToShowPane true, the pane opens on the owner, for example a
            // connector's model, rather than on the tapped object.
            this.PaneService.ShowPane(showType, this.ShouldUseOwnerToShowPane ? simObject.Owner : simObject, OpenAsViewOnly);
        }
        #endregion
    }
}
