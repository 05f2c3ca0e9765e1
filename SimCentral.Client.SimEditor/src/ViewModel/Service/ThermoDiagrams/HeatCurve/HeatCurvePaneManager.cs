namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    using System.ComponentModel.Composition;
    using Client.IDataAndIBrowse.Wrapper.Runtime;
    using Client.IUIServices.UILayout;
    using Client.SimEditor.Interfaces;
    using Client.SimEditor.ViewModel.ContextMenu;

    /// <summary>
    /// The heat curve pane manager class.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class HeatCurvePaneManager : EditableViewPaneManager
    {
        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the HeatCurvePaneManager class.
        /// </summary>
        /// <param name="sharedPaneManagerService">
        /// The shared pane manager service.
        /// </param>
        [ImportingConstructor]
        public HeatCurvePaneManager(ISharedPaneManagerServices sharedPaneManagerService)
            : base(sharedPaneManagerService)
        {
        }

        #endregion
       
        #region Protected Properties

        /// <summary>
        /// Gets the related engineering type such as model, block etc.
        /// </summary>
        protected override EngineeringType RelatedEngineeringType
        {
            // This ties the manager to heat curve objects, so it handles only that engineering
            // type.
            get { return EngineeringType.HeatCurve; }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets pane type.
        /// </summary>
        public override string PaneType
        {
            get
            {
                // This must match the Key used by HeatCurvePane's export, so that the manager and
                // the pane find each other.
                return "HeatCurve";
            }
        }

        /// <summary>
        /// Gets related menu type.
        /// </summary>
        public override MenuType RelatedMenuType
        {
            get { return MenuType.HeatCurve; }
        }

        /// <summary>
        /// Gets the manager pane key.
        /// </summary>
        public override string Key
        {
            get { return "HeatCurve"; }
        }

        /// <summary>
        /// Gets a value indicating whether the model just opens as view.
        /// </summary>
        public override bool OpenAsViewOnly
        {
            get
            {
                // Heat curves open editable through the normal editable view flow, not as
                // view-only.
                return false;
            }
        }

        #endregion
    }
}
