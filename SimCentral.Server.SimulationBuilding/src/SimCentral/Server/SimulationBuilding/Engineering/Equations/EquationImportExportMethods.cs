namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    using System.Xml.Linq;
    using NextGenServices.Contract.ISimSessionService.Messages;    
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Defines the <see cref="EquationImportExportMethods" />
    /// </summary>
    public static class EquationImportExportMethods
    {
        /// <summary>Defines the ModeTitle</summary>
        private const string ModeTitle = "Mode";
        
        /// <summary>Defines the EnabledTag</summary>
        private const string EnabledTag = "Enabled";

        #region Assemble
        /// <summary>The AssembleSimulationXmlMsg</summary>
        /// <param name="simObj">The simObj<see cref="ISimObject"/></param>
        /// <param name="ns">The ns<see cref="XNamespace"/></param>
        /// <param name="elements">The elements<see cref="XElement[]"/></param>
        /// <returns>The <see cref="XElement"/></returns>
        public static XElement AssembleSimulationXmlMsg(this ISimObject simObj, XNamespace ns, params XElement[] elements)
        {
            if (simObj is IEquation equation)
            {
                // System equations are never written to XML.
                if(equation is ISystemEquation)
                {
                    return null;
                }
                // The caller's elements come first, and the name and formula are appended after
                // them.
                XElement equationElement = new XElement(ns + Equation.TypeString, null, (object)elements);

                if (!string.IsNullOrEmpty(equation.Name))
                {
                    XElement nameElement = new XElement(ns + "Name", equation.Name);
                    equationElement.Add(nameElement);
                }

                if (!string.IsNullOrEmpty(equation.Formula))
                {
                    XElement formulaElement = new XElement(ns + "Formula", equation.Formula);
                    equationElement.Add(formulaElement);
                }

                if(equation is IFlowsheetEquation fsEquation)
                {
                    GraphicalDataImportExportMethods.AssembleGdDoubles(fsEquation, ns, equationElement, 0, 0);
                    GraphicalDataImportExportMethods.AssemblePlaceableObjectConfigurations(fsEquation, ns, "IsNameHidden", equationElement);
                    GraphicalDataImportExportMethods.AssemblePlaceableObjectConfigurations(fsEquation, ns, "IsFormulaHidden", equationElement);
                    GraphicalDataImportExportMethods.AssembleOwnerFlowsheetNameElement(fsEquation, ns, equationElement);
                    
                    // Only modes in which the equation is inactive are written; active is the
                    // default when loading.
                    AssembleFlowsheetEquationModeFlagsToXml(fsEquation, ns, equationElement);
                }
                                
                return equationElement;
            }

            return null;
        }

        #endregion

        #region Equation Parsing

        // Update the flowsheet equation attributes from the XML, such as X and Y position, path enable flags and others.  
        /// <summary>The UpdateFlowsheetEquationFromXml</summary>
        /// <param name="fsEquation">The fsEquation<see cref="IFlowsheetEquation"/></param>
        /// <param name="ns">The ns<see cref="XNamespace"/></param>
        /// <param name="equationElement">The equationElement<see cref="XElement"/></param>
        public static void UpdateFlowsheetEquationFromXml(IFlowsheetEquation fsEquation, XNamespace ns, XElement equationElement)
        {
            // The graphical data is always read from the fixed schema namespace, not from the ns
            // parameter.
            GraphicalDataImportExportMethods.UpdateFlowsheetEquationFromXml(fsEquation, "http://ZaldeLin.Com/NextGenSim/Schema2.0.0", equationElement);
            LoadFlowsheetEquationModeFlagsFromXml(fsEquation, ns, equationElement);
        }

        /// <summary>The LoadFlowsheetEquationModeFlagsFromXml</summary>
        /// <param name="flowsheetEquation">The flowsheetEquation<see cref="IFlowsheetEquation"/></param>
        /// <param name="ns">The ns<see cref="XNamespace"/></param>
        /// <param name="equationElement">The equationElement<see cref="XElement"/></param>
        private static void LoadFlowsheetEquationModeFlagsFromXml(IFlowsheetEquation flowsheetEquation, XNamespace ns, XElement equationElement)
        {
            LoadFlowsheetEquationModeFlag(flowsheetEquation, ns, equationElement, SimulationMode.Process);
            LoadFlowsheetEquationModeFlag(flowsheetEquation, ns, equationElement, SimulationMode.FluidFlow);
            LoadFlowsheetEquationModeFlag(flowsheetEquation, ns, equationElement, SimulationMode.Dynamics);
        }

        // Load the enabled flag for the mode provided from the provided XML element.  
        /// <summary>The LoadFlowsheetEquationModeFlag</summary>
        /// <param name="flowsheetEquation">The flowsheetEquation<see cref="IFlowsheetEquation"/></param>
        /// <param name="ns">The ns<see cref="XNamespace"/></param>
        /// <param name="equationElement">The equationElement<see cref="XElement"/></param>
        /// <param name="mode">The mode<see cref="SimulationMode"/></param>
        private static void LoadFlowsheetEquationModeFlag(IFlowsheetEquation flowsheetEquation, XNamespace ns, XElement equationElement, SimulationMode mode)
        {
            var simulationMode = flowsheetEquation.CurrentSimulationMode;
            // A mode with no matching Enabled element stays enabled.
            bool enabledFlag = true;
            // Iterate through all of the enabled elements
            foreach (XElement enabledElement in equationElement.Elements(ns + EnabledTag))
            {
                // An enabled element without a mode attribute belongs to the current simulation mode.
                var modeAttributeString = (string)enabledElement.Attribute(ModeTitle);
                // An Enabled element without a Mode attribute always disables the current mode,
                // whatever its value.
                if (modeAttributeString == null && simulationMode == mode)
                {
                    enabledFlag = false;
                    break;
                }

                // The comparison uses the enum name as text, so the attribute must match the
                // SimulationMode name exactly.
                if (modeAttributeString == mode.ToString())
                {
                    enabledFlag = (bool)enabledElement;
                    break;
                }
            }

            // The mapping lookup throws KeyNotFoundException for a mode that has no entry.
            flowsheetEquation.UpdateForActiveSimulationMode(FlowsheetEquation.ModeToPropertyMapping[mode.ToString()], enabledFlag);
        }

        /// <summary>Assemble Flowsheet Equation Mode Flags To XML.</summary>
        /// <param name="flowsheetEquation">The flowsheet equation.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="equationElement">The equation element.</param>
        private static void AssembleFlowsheetEquationModeFlagsToXml(IFlowsheetEquation flowsheetEquation, XNamespace ns, XElement equationElement)
        {
            if(!flowsheetEquation.IsActiveInProcessMode)
            {
                AssembleFlowsheeetEquationModeFlagToXml(flowsheetEquation, ns, equationElement, SimulationMode.Process);
            }

            if (!flowsheetEquation.IsActiveInFluidFlowMode)
            {
                AssembleFlowsheeetEquationModeFlagToXml(flowsheetEquation, ns, equationElement, SimulationMode.FluidFlow);
            }

            if (!flowsheetEquation.IsActiveInDynamicsMode)
            {
                AssembleFlowsheeetEquationModeFlagToXml(flowsheetEquation, ns, equationElement, SimulationMode.Dynamics);
            }
        }

        /// <summary>Assemble Flowsheeet Equation Mode Flag To XML.</summary>
        /// <param name="flowsheetEquation">The flowsheet equation.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="equationElement">The equation element.</param>
        /// <param name="mode">The mode.</param>
        private static void AssembleFlowsheeetEquationModeFlagToXml(IFlowsheetEquation flowsheetEquation, XNamespace ns, XElement equationElement, SimulationMode mode)
        {
            // This cast assumes the flowsheet's owner is the simulation.
            var simulation = (ISimulationInternal)(ISimulation)flowsheetEquation.Owner.Owner;
            // The current mode is written without a Mode attribute, which matches how the loader
            // treats such an element, so this round-trips.
            if (simulation.CurrentSimulationMode == mode)
            {
                var modeElement = new XElement(ns + EnabledTag, (object)false);
                equationElement.Add(modeElement);
            }
            else
            {
                var modeElement = new XElement(ns + EnabledTag, (object)false);
                modeElement.Add(new XAttribute(ModeTitle, mode.ToString()));
                equationElement.Add(modeElement);
            }
        }
        #endregion
    }
}
