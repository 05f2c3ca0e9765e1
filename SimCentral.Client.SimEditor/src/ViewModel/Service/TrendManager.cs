/*
 * Configures the shared editable-view pane behaviour for trends: the pane type and key both
 * resolve to the Trend pane hint, the context menu is TrendReference, and the engineering type is
 * Trend. The base class does the work with these values.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TrendManager : EditableViewPaneManager, ITrendManager, IEditableViewPaneManager
    {
        [ImportingConstructor]
        public TrendManager(ISharedPaneManagerServices sharedPaneManagerService) : base(sharedPaneManagerService)
        {
        }
        public override string PaneType
        {
            get { return RightSidePanePathHint.Trend.ToString(); }
        }
        public override MenuType RelatedMenuType
        {
            get { return MenuType.TrendReference; }
        }

        public override string Key
        {
            get { return RightSidePanePathHint.Trend.ToString(); }
        }

        protected override EngineeringType RelatedEngineeringType
        {
            get
            {
                return EngineeringType.Trend;
            }
        }

        /// <summary>
        /// Always true, so trend panes are shown through their owner.
        /// </summary>
        public override bool ShouldUseOwnerToShowPane { get { return true; } }
    }
}
