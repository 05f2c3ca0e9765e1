using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using SimCentral.ExcelAddIn.Presenter;
using SimCentral.ExcelAddIn.SharedData;
using SimCentral.ExcelAddIn.View;

namespace SimCentral.ExcelAddIn
{
    /// <summary>
    /// The ribbon's designer part: its controls, its resources (SimCentralRibbon.resx: the
    /// buttons' and run states' images) and the state its handlers share.
    /// </summary>
    public partial class SimCentralRibbon
    {
        /// <summary>
        /// The slate shown when the workbook has none; its identifier names no slate of the
        /// server's, so choosing it brings the default back.
        /// </summary>
        private const string DefaultSlate = WorkbookPreference.DefaultSlate;
        private const string DefaultSlateUniqueIdentifier = "NoSlate";

        private readonly System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimCentralRibbon));
        private readonly Dictionary<string, RibbonButton> uomSlateButtonIdMap = new Dictionary<string, RibbonButton>();
        private System.ComponentModel.IContainer components = null;
        private Lazy<IViewServices> viewServices;

        internal RibbonTab tab1;
        internal RibbonGroup connectGroup;
        internal RibbonGroup SnapShotGroup;
        internal RibbonGroup UOMGroup;
        internal RibbonGroup DataGroup;
        internal RibbonGroup ScenarioGroup;
        internal RibbonButton connectButton;
        internal RibbonButton snapshotButton;
        internal RibbonMenu uomSlateMenu;
        internal RibbonButton refreshButton;
        internal RibbonButton writeButton;
        internal RibbonButton btnRunScenario;
        internal RibbonButton btnScenarioStatus;
        internal RibbonDropDown dropDownScenario;

        public SimCentralRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        private static Func<string, ReportPresenter> ReportPresenterFunc { get; set; }

        private Application ExcelApp { get; set; }

        /// <summary>
        /// The scenario presenter of the active workbook.
        /// </summary>
        private IScenarioPresenter ActiveScenarioPresenter { get; set; }
    }
}
