using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope
{
    /// <summary>
    /// NonShared: MEF creates a new manager for each import.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PhaseEnvelopePaneManager : EditableViewPaneManager
    {
        [ImportingConstructor]
        public PhaseEnvelopePaneManager(ISharedPaneManagerServices sharedPaneManagerService)
            : base(sharedPaneManagerService)
        {

        }

        protected override EngineeringType RelatedEngineeringType
        {
            // Ties this manager to phase envelope objects.
            get { return EngineeringType.PhaseEnvelope; }
        }
        /// <summary>
        /// Fetching key for pane instance
        /// </summary>
        public override string PaneType => "PhaseEnvelope";

        /// <summary>
        /// Contextmenu related to this pane.
        /// </summary>
        public override MenuType RelatedMenuType => MenuType.PhaseEnvelope;

        /// <summary>
        /// Fetching key of the plugin
        /// </summary>
        public override string Key => "PhaseEnvelope";
        /// <summary>
        /// Indicate that user is allowed to perform some specific operations
        /// </summary>
        public override bool OpenAsViewOnly => false;
    }
}
