using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Print
{
    /// <summary>
    /// Default implementation for IPrintInfo interface
    /// </summary>
    [DataContract]
    public class PrintInfo : SimObject, IPrintInfo
    {
        #region Private fields
        /// <summary>
        /// The pageSize holds the size of the page that is default or user-defined
        /// </summary>
        private string pageSize;

        /// <summary>
        /// This variable holds the current zoom value of the flowsheet.
        /// </summary>
        private double pageScale;

        /// <summary>
        /// This property holds the printing orientation of the pages
        /// true = landscape, false = portrait
        /// </summary>
        private bool isLandscapeOrientation;

        /// <summary>
        /// This property holds the flag for whether to include page breaks or not.
        /// </summary>
        private bool showPageBreak;

        /// <summary>
        /// This property holds the flag for whether to print in single page or not.
        /// </summary>
        private bool isSinglePage;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor accepting the owner and the object ID as the parameters
        /// </summary>
        /// <param name="owner">Owner of the item.</param>
        /// <param name="objectId">Unique object ID for this item.</param>
        public PrintInfo(ISimObject owner, long objectId)
            : base(owner,
                Convert.ToString(objectId,System.Globalization.CultureInfo.InvariantCulture),
                ItemTypes.PrintInfo)
        {
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// This property returns the flowsheet associated with PrintInfo.
        /// </summary>
        public string FlowSheetName => Owner.Name;

        /// <summary>
        /// Gets/sets PageSize property of this flowsheet page
        /// </summary>
        public string PageSize
        {
            get => pageSize;
            set
            {
                // Page size names that differ only in case are treated as equal and do not bump
                // the revision.
                if (!string.Equals(pageSize, value, StringComparison.OrdinalIgnoreCase))
                {
                    pageSize = value;
                    // Revision goes up only on a real change, so setting the same value again
                    // leaves it untouched.
                    Revision++;
                }
            }
        }

        /// <summary>
        /// This property gets/sets current zoom value of the flowsheet.
        /// </summary>
        public double PageScale
        {
            get => pageScale;
            set
            {
                // An exact floating-point comparison is used, so any change at all in the scale
                // bumps the revision.
                if (pageScale != value)
                {
                    pageScale = value;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// This property gets/sets the printing orientation of the pages
        /// true = landscape, false = portrait
        /// </summary>
        public bool IsLandscapeOrientation
        {
            get => isLandscapeOrientation;
            set
            {
                if (isLandscapeOrientation != value)
                {
                    isLandscapeOrientation = value;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// This property gets/sets the flag for whether to include page breaks or not.
        /// </summary>
        public bool ShowPageBreak
        {
            get => showPageBreak;
            set
            {
                if (showPageBreak != value)
                {
                    showPageBreak = value;
                    Revision++;
                }
            }
        }

        /// <summary>
        /// This property gets/sets the flag for whether to print in single page or not.
        /// </summary>
        public bool IsSinglePage
        {
            get => isSinglePage;
            set
            {
                if (isSinglePage != value)
                {
                    isSinglePage = value;
                    Revision++;
                }
            }
        }

        #endregion

        /// <summary>
        /// A flowsheet keeps one set of print settings; they are not copied.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotSupportedException(StringUtilities.FormatWith("{0} '{1}' cannot be copied.", ItemTypeString ?? ItemType.ToString(), Name));
        }
    }

    /// <summary>
    /// Extension methods for PrintInfo.
    /// </summary>
    public static class PrintInfoHelper
    {
        /// <summary>
        /// This method returns all the printInfo instances.
        /// </summary>
        /// <param name="simulation">Simulation instance.</param>
        /// <returns>List of all printInfo.</returns>
        public static IEnumerable<IPrintInfo> GetAllPrintInfo([NotNull] this ISimulation simulation)
        {
            // Check if the main flowsheet has print info.
            var printInfo = simulation.MainFlowsheet
                .GetExtension<IPrintInfo>();
            // The main flowsheet's print info, when present, always comes first in the sequence.
            if (printInfo != null)
            {               
                yield return printInfo;
            }

            // Check if any of the subflowsheet has print info.
            var flowsheets = simulation.MainFlowsheet.GraphicalObjects.OfType<IGraphicalFlowsheet>();
            foreach (var subflowsheet in flowsheets)
            {
                printInfo = subflowsheet.GetExtension<IPrintInfo>();
                if (printInfo != null)
                {
                    yield return printInfo;
                }
            }
        }

        /// <summary>
        /// This method returns the printinfo of the subflowsheet if it exist, on returning null a new printinfo is created and added to the subflowsheet.
        /// </summary>
        /// <param name="subFlowsheet">subFlowsheet for which we need printinfo object</param>
        /// <returns>subflowsheet's printinfo.</returns>
        public static IPrintInfo GetPrintInfo([NotNull] this IGraphicalFlowsheet subFlowsheet)
        {
            var printInfo = subFlowsheet.GetExtension<IPrintInfo>();
            // On first access the print info is created and attached, with its identity taken from
            // the flowsheet's object id, so this getter changes the flowsheet.
            if (printInfo == null)
            {
                printInfo = new PrintInfo(subFlowsheet, subFlowsheet.ObjectId);
                subFlowsheet.AddExtension(printInfo);
            }
            return printInfo;
        }

        /// <summary>
        /// This method returns the printinfo of the main flowsheet.
        /// </summary>
        /// <param name="mainFlowsheet">main flowsheet of the simulation</param>
        /// <returns>main flowsheet's printinfo.</returns>
        public static IPrintInfo GetPrintInfo([NotNull] this IInternalFlowsheet mainFlowsheet)
        {
            var printInfo = mainFlowsheet.GetExtension<IPrintInfo>();
            if (printInfo == null)
            {
                printInfo = new PrintInfo(mainFlowsheet, mainFlowsheet.ObjectId);
                mainFlowsheet.AddExtension(printInfo);
            }
            return printInfo;
        }
    }
}
