/*
 * Registers the BVLE diagram as a sim editor plugin, exported through MEF as a non-shared part, so
 * each import gets a new instance. All of its behaviour is inherited from EditableViewPaneManager.
 * This class only supplies the engineering type, menu type, pane type and key for the BVLE
 * diagram, and it opens panes as editable.
 */
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using System.ComponentModel.Composition;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.BVLEDiagram
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(ISimEditorPlugin))]
    public class BVLEDiagramPaneManager : EditableViewPaneManager
    {
        [ImportingConstructor]
        public BVLEDiagramPaneManager(ISharedPaneManagerServices sharedPaneManagerService) :
            base(sharedPaneManagerService)
        {
        }

        protected override EngineeringType RelatedEngineeringType => EngineeringType.BVLEDiagram;

        public override string PaneType => "BVLEDiagram";

        public override MenuType RelatedMenuType => MenuType.BVLEDiagram;

        /// <summary>
        /// Key and PaneType match the "BVLEDiagram" string used by the pane's BasePaneExport
        /// attribute and DefaultPaneName.
        /// </summary>
        public override string Key => "BVLEDiagram";

        public override bool OpenAsViewOnly => false;
    }
}
