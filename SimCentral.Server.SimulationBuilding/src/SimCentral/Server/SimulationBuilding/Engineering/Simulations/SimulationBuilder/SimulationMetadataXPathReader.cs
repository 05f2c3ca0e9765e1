/*
 * Reads optional metadata children of a simulation element and writes them onto the simulation,
 * mostly through its internal interfaces: dates, creator, version, slate, solve sufficiency,
 * extended manual mode and simulation mode. Each lookup is an XPath query relative to the given
 * element. The static constructor binds the prefix x to the V2 file namespace, so elements in any
 * other namespace are not found. The Load methods are independent of each other. When its element
 * is missing, each one leaves the simulation's value unchanged, except for the dates, creator and
 * version, which are always assigned.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SimulationMetadataXPathReader : ISimulationMetadataReader
    {
        #region Fields

        private const string CreatedDateElementPath = "./x:Created";
        private const string ModifiedDateElementPath = "./x:Modified";
        private const string CreatorElementPath = "./x:Creator";
        private const string CurrentSlateNameElementPath = "./x:Slate";
        private const string CurrentSlateOwnerNameElementPath = "./x:SlateOwner";
        private const string SolveOnSufficientElementPath = "./x:Solve";
        private const string ExtendedManualModePath = "./x:AnalyzerDisabled";
        private const string SimulationModeElementPath = "./x:Mode";
        private const string SimulationVersionElementPath = "./x:Version";


        private static readonly string[] AutomaticSolveOnSuffientValues = { "A", "Auto", "Automatic" };
        private static readonly XmlNamespaceManager Namespaces;

        #endregion

        #region Constructors
        
        static SimulationMetadataXPathReader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", NxgFileConstants.NamespaceV2);
        }

        #endregion

        #region ISimulationMetadataReader Implementation
        /// <summary>
        /// Creates all the created and modified date.  If these do not exist
        /// they are set to either created or modified to current date.
        /// </summary>
        public void LoadSimulationAuthors(ISimulation simulation, XElement element)
        {
            // A single timestamp is taken, so when both dates are missing, Created and Modified
            // get exactly the same value.
            var now = DateTime.UtcNow;

            var element1 = element.XPathSelectElement(CreatedDateElementPath, Namespaces);
            // A value without an offset is treated as local server time before it is converted to
            // UTC. Text that cannot be parsed throws a FormatException.
            simulation.Created = element1 == null ? now : DateTime.Parse(element1.Value, CultureInfo.InvariantCulture).ToUniversalTime();

            var element2 = element.XPathSelectElement(ModifiedDateElementPath, Namespaces);
            ((ISimulationInternal)simulation).Modified = element2 == null ? now : DateTime.Parse(element2.Value, CultureInfo.InvariantCulture).ToUniversalTime();

            var element3 = element.XPathSelectElement(CreatorElementPath, Namespaces);
            // A missing Creator element sets Creator to null and overwrites any earlier value.
            simulation.Creator = element3?.Value;
        }

        /// <summary>
        /// Creates the version of the simulation.  If it does not exist
        /// in the xml, the current product version is used.
        /// </summary>
        public void LoadSimulationVersion(ISimulation simulation, XElement element)
        {
            var versionElement = element.XPathSelectElement(SimulationVersionElementPath, Namespaces);
            simulation.Version = versionElement != null ? versionElement.Value : VersionUtilities.ProductVersion;
        }

        /// <summary>
        /// Loads the name of the simulation slate.
        /// </summary>
        public void LoadSimulationSlateName(ISimulation simulation, XElement element)
        {
            var currentSlateNameElement = element.XPathSelectElement(CurrentSlateNameElementPath, Namespaces);
            // Without a Slate element the owner name is not read either, even if a SlateOwner
            // element exists.
            if (currentSlateNameElement == null)
                return;

            var currentSlateOwnerNameElement = element.XPathSelectElement(CurrentSlateOwnerNameElementPath, Namespaces);
            if (currentSlateOwnerNameElement != null)
            {
                ((ISimulationSlate)simulation).CurrentSlateOwnerName = currentSlateOwnerNameElement.Value;
            }
            ((ISimulationInternal) simulation).CurrentSlateName = currentSlateNameElement.Value;
        }

        /// <summary>
        /// A missing Solve element leaves the current sufficiency mode unchanged.
        /// </summary>
        public void LoadSimulationSolveOnSufficientMode(ISimulation simulation, XElement element)
        {
            var solveOnSufficientElement = element.XPathSelectElement(SolveOnSufficientElementPath, Namespaces);
            if (solveOnSufficientElement != null)
            {
                ((ISimulationInternal)simulation).SolveSufficiencyMode = GetSolveSufficiencyState(solveOnSufficientElement.Value);
            }
        }

        public void LoadSimulationExtendedManualMode(ISimulation simulation, XElement element)
        {
            // Only the presence of the element matters and its text is ignored. A missing element
            // never switches extended manual mode off.
            var extendedManualModeElement = element.XPathSelectElement(ExtendedManualModePath, Namespaces);
            if (extendedManualModeElement != null)
            {
                ((ISimulationInternal)simulation).UpdateIsExtendedManualMode(true);
            }
        }

        public void LoadSimulationMode(ISimulation simulation, XElement element)
        {
            var simulationModeElement = element.XPathSelectElement(SimulationModeElementPath, Namespaces);
            // The text must match a SimulationMode member name exactly, because the one-argument
            // Enum.Parse is case-sensitive. Otherwise an ArgumentException is thrown.
            if (simulationModeElement != null)
            {
                ((ISimulationInternal) simulation).CurrentSimulationMode = (SimulationMode) Enum.Parse(typeof (SimulationMode), simulationModeElement.Value);
                // Only Dynamics is passed on to the time object, and only when the simulation has
                // one. Other modes leave the time object unchanged.
                if (((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics)
                {
                    if (simulation.Time != null) simulation.Time.UpdateMode(((ISimulationInternal) simulation).CurrentSimulationMode);
                }
            }
        }

        private static SolveSufficiencyEnabled GetSolveSufficiencyState(string value)
        {
            // The match is exact and case-sensitive, so "auto" or " Auto " gives Off. Only the
            // three listed spellings give On.
            return !AutomaticSolveOnSuffientValues.Contains(value) ? SolveSufficiencyEnabled.Off : SolveSufficiencyEnabled.On;
        }

        #endregion
    }
}
