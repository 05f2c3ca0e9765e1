/*
 * Configures the editable pane manager base class for profiles: pane type and key "Profile", the
 * ProfileReference menu type and the Profile engineering type. Any remaining behavior comes from
 * EditableViewPaneManager.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(SimCentral.Client.SimEditor.Interfaces.ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProfileManager : EditableViewPaneManager, SimCentral.Client.SimEditor.Interfaces.IProfileManager
    {
        /// <summary>
        /// Only forwards the shared pane services to the base constructor.
        /// </summary>
        [ImportingConstructor]
        public ProfileManager(ISharedPaneManagerServices sharedPaneManagerService)
            : base(sharedPaneManagerService)
        {
        }

        public override string PaneType { get { return "Profile"; } }

        public override MenuType RelatedMenuType { get { return MenuType.ProfileReference; } }

        public override string Key { get { return "Profile"; } }

        protected override EngineeringType RelatedEngineeringType { get { return EngineeringType.Profile; } }

        /// <summary>
        /// Fixed to true for every profile pane manager.
        /// </summary>
        public override bool ShouldUseOwnerToShowPane { get { return true; } }
    }
}
