// Stand-in for the VSTO runtime that runs an add-in in Excel (Microsoft.Office.Tools,
// Microsoft.Office.Tools.Excel): the factory that the add-in's generated Globals class hands out
// (Globals.Factory, with the ribbon factory) and the base of its ThisAddIn class, which the host
// starts and shuts down. The host's part is Start and Stop, which raise the add-in's Startup
// and Shutdown events; the ribbons the add-in makes (CreateRibbonObjects) are made at Start.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Excel
{
    public class ApplicationFactory
    {
        private readonly RibbonFactory ribbonFactory = new RibbonFactory();

        public ApplicationFactory(Microsoft.Office.Interop.Excel.Application application)
        {
            Application = application;
        }

        /// <summary>
        /// The Excel the add-in runs in.
        /// </summary>
        public Microsoft.Office.Interop.Excel.Application Application { get; }

        public RibbonFactory GetRibbonFactory() => ribbonFactory;
    }
}

namespace Microsoft.Office.Tools
{
    public class AddInBase
    {
        public AddInBase(Microsoft.Office.Tools.Excel.ApplicationFactory factory)
        {
            Factory = factory;
        }

        public Microsoft.Office.Tools.Excel.ApplicationFactory Factory { get; }

        public event EventHandler Startup;

        public event EventHandler Shutdown;

        /// <summary>
        /// The ribbons the add-in made when it was loaded, for the host to load and click.
        /// </summary>
        public Microsoft.Office.Tools.Ribbon.RibbonBase[] Ribbons { get; private set; } = new Microsoft.Office.Tools.Ribbon.RibbonBase[0];

        /// <summary>
        /// The add-in's ribbons, made once when Excel loads the add-in.
        /// </summary>
        protected virtual Microsoft.Office.Tools.Ribbon.RibbonBase[] CreateRibbonObjects() => new Microsoft.Office.Tools.Ribbon.RibbonBase[0];

        /// <summary>
        /// Excel has loaded the add-in: it makes the add-in's ribbons, then raises Startup.
        /// </summary>
        public void Start()
        {
            Ribbons = CreateRibbonObjects();
            Startup?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Excel unloads the add-in.
        /// </summary>
        public void Stop()
        {
            Shutdown?.Invoke(this, EventArgs.Empty);
        }
    }
}
