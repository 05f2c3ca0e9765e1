using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities;
using static Ixvoto.Utilities.Logging.LogUtilities;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Loads the scenarios of a simulation.
    /// </summary>
    public class ScenarioLoader : IScenarioLoader
    {
        #region Fields

        private static readonly XmlNamespaceManager Namespaces;
        private const string ScenarioElementPath = "./x:Scenarios/x:Scenario";
        private const string NameElementPath = "./x:Name";
        private const string DescriptionElementPath = "./x:Description";
        private const string CommandsDataElementPath = "./x:Commands";

        #endregion

        #region Constructors
        static ScenarioLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            // Every XPath in this class uses the "x" prefix, so the prefix must be mapped to the
            // file namespace before any query runs, or no element would match.
            Namespaces.AddNamespace("x", NxgFileConstants.NamespaceV2);
        }
        #endregion

        #region IScenarioLoader

        /// <summary>
        /// Loads the scenarios.
        /// </summary>
        /// <param name="simulation">The simulation to load the scenario into.</param>
        /// <param name="simulationElement">The simulation's xml element.</param>
        public void LoadScenarios(ISimulation simulation, XElement simulationElement)
        {
            using (DiagParsing.Measure.Block(simulation.Name, "ScenarioLoader"))
            {
                ((ISimulationScenario)simulation).ScenarioCommandParser = new ScenarioCommandParser(simulation);
                // Scenarios are looked up only as direct children of a Scenarios element under the
                // simulation element; an empty result adds no scenarios but still reaches
                // ParseScenarios.
                var scenarios = simulationElement.XPathSelectElements(ScenarioElementPath, Namespaces);
                AddScenarioElements(simulation, scenarios);
                ((ISimulationInternal)simulation).ParseScenarios(true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Add the scenario elements to the simulation.
        /// </summary>
        /// <param name="simulation">The simulation to load the scenario into.</param>
        /// <param name="scenarioElements">The scenario elements to load.</param>
        private static void AddScenarioElements(ISimulation simulation, IEnumerable<XElement> scenarioElements)
        {
            foreach (var lmElement in scenarioElements)
            {
                var scenario = CreateScenario(simulation, lmElement);
                ((ISimulationScenario)simulation).Scenarios.Add(scenario);
            }
        }

        /// <summary>
        /// Creates a scenario from the scenario xml element
        /// </summary>
        /// <param name="simulation">The simulation to load the scenario into.</param>
        /// <param name="scenarioElement">The scenario xml element.</param>
        private static Scenarios.Scenario CreateScenario(ISimulation simulation, XElement scenarioElement)
        {
            // The Name child is required: a scenario without one throws a NullReferenceException
            // here, before Description or Commands are read.
            var scenario = new Scenarios.Scenario(simulation, scenarioElement.XPathSelectElement(NameElementPath, Namespaces).Value);

            var descElement = scenarioElement.XPathSelectElement(DescriptionElementPath, Namespaces);

            // Optional
            if (descElement != null)
            {
                scenario.Description = descElement.Value;
            }

            var dataElement = scenarioElement.XPathSelectElement(CommandsDataElementPath, Namespaces);
            // Optional
            if (dataElement == null)
            {
                return scenario;
            }

            CreateScenatioCommands(simulation, scenario, dataElement);

            return scenario;
        }

        /// <summary>
        /// Creates scenario commands from a data element.
        /// </summary>
        /// <param name="simulation">The simulation to load the scenario into.</param>
        /// <param name="scenario">The scenario to add the commans to.</param>
        /// <param name="dataElement">The xml data element.</param>
        private static void CreateScenatioCommands(ISimulation simulation, Scenarios.Scenario scenario, XElement dataElement)
        {
            // Commands are stored as one comma-separated command per line in the element text.
            using (var reader = new StringReader(dataElement.Value))
            {
                var line = reader.ReadLine();
                // Blank or whitespace-only lines are skipped; reading continues to the end of the text.
                while (line != null)
                {
                    if (string.IsNullOrWhiteSpace(line))
                    {
                        line = reader.ReadLine();
                        continue;
                    }
                    // The command is built and given its sequence before the line is checked, so a
                    // line with fewer than five fields still consumes a name and sequence step but
                    // is not added to Commands.
                    var command = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), ((ISimulationScenario)simulation).ScenarioCommandParser);

                    ScenarioUtilities.SetSequenceForCommand(scenario, command);

                    var parts = line.Split(',');
                    // Commas are not escaped, so an argument containing a comma shifts the later
                    // fields. For example, "Set,a,b,c,d" gives five parts and blank Arg5 and Arg6.
                    if (parts.Length >= 5)
                    {
                        command.CommandName = parts[0];
                        command.Arg1 = parts[1];
                        command.Arg2 = parts[2];
                        command.Arg3 = ScenarioUtilities.RemoveSimPrefixIfContainsModels(parts[3]);
                        command.Arg4 = parts[4];
                        // Arg5 and Arg6 are taken only when there are exactly seven fields; six or
                        // eight or more fields leave both empty.
                        command.Arg5 = parts.Length == 7 ? parts[5] : "";
                        command.Arg6 = parts.Length == 7 ? parts[6] : "";
                        scenario.Commands.Add(command);
                    }
                    line = reader.ReadLine();
                }
            }
        }

        #endregion
    }
}
