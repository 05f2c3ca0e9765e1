using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using SimCentral.Client.SimEditor.ViewModel.Service;

namespace SimCentral.Client.SimEditor.Table.Service
{
    /// <summary>
    /// TablePaneManager Class
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TablePaneManager : EditableViewPaneManager
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TablePaneManager" /> class.
        /// </summary>
        [ImportingConstructor]
        public TablePaneManager(ISharedPaneManagerServices sharedPaneManagerService)
            : base(sharedPaneManagerService)
        {
        }

        /// <summary>Gets the related engineering types.
        /// </summary>
        protected override EngineeringType RelatedEngineeringType
        {
            // The value returned here ties this manager to Table objects.
            get { return EngineeringType.Table; }
        }

        /// <summary>
        /// Gets the static pane type.
        /// </summary>
        public override string PaneType
        {
            // Read-only panes use the "StaticTable" pane type, while editing uses the "Table" pane
            // shown by TablePane.
            get { return "StaticTable"; }
        }

        /// <summary>
        /// Gets the pane type for the editor.
        /// </summary>
        public override string EditPaneType
        {
            get { return "Table"; }
        }

        /// <summary>
        /// Gets the menu type for this pane.
        /// </summary>
        public override MenuType RelatedMenuType
        {
            get { return MenuType.Table; }
        }

        /// <summary>
        /// Gets the key used to control this action.
        /// </summary>
        public override string Key
        {
            get { return "Table"; }
        }

        /// <summary>
        /// Gets a value indicating whether this pane supports show properties.
        /// </summary>
        public override bool SupportsFullProperties
        {
            // Returning false means this pane does not offer the full properties view.
            get { return false; }
        }
    }
}
