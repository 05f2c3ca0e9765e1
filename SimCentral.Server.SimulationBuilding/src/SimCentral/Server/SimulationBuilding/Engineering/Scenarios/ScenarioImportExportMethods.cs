/*
 * Builds the XML form of a scenario. The root is named by ItemTypeString in the given namespace
 * and holds the caller's elements first, then Name, an optional Description, and an optional
 * Commands element. Commands carries one comma-separated line per command inside CDATA, assembled
 * in a pooled string builder that is released within the same call.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    using Ixvoto.Utilities;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml.Linq;

    public static class ScenarioImportExportMethods
    {
        public const string Commands = "Commands";

        public const string Data = "Data";

        /// <summary>
        /// ScenarioCommandDataList must not be null, because its Count is read.
        /// </summary>
        public struct ScenarioInfo
        {
            public string Name;
            public string Description;
            public IList<ScenarioCommandData> ScenarioCommandDataList;
            public string ItemTypeString;
        }

        public static XElement AssembleSceanarioXmlMsg(XNamespace ns, ScenarioInfo scenarioInfo, params XElement[] elements)
        {
            // The caller's elements are added before Name, so they come first among the root's
            // children.
            XElement root = new XElement(ns + scenarioInfo.ItemTypeString, null, elements);

            ScenarioImportExportMethods.AssembleScenarioDefinitionData(ns, scenarioInfo.Name, scenarioInfo.Description, scenarioInfo.ScenarioCommandDataList, root);

            return root;
        }

        internal static void AssembleScenarioDefinitionData(XNamespace ns, string scenarioName, string scenarioDescription, IList<ScenarioCommandData> scenarioCommands, XElement rootElement)
        {
            rootElement.Add(new XElement(ns + "Name", scenarioName));
            // A null, empty or whitespace-only description adds no Description element.
            if (!string.IsNullOrWhiteSpace(scenarioDescription))
            {
                rootElement.Add(new XElement(ns + "Description", scenarioDescription));
            }

            // An empty command list adds no Commands element.
            if (scenarioCommands.Count > 0)
            {
                AssembleScenarioCommandsData(ns, scenarioCommands, rootElement);
            }
        }

        private static void AssembleScenarioCommandsData(XNamespace ns, IEnumerable<ScenarioCommandData> scenarioCommands, XElement rootElement)
        {
            PooledStringBuilder pooledBuilder = PooledStringBuilder.GetInstance();
            System.Text.StringBuilder builder = pooledBuilder.Builder;

            ScenarioImportExportMethods.AddCommands(scenarioCommands, builder);

            // ToStringAndFree returns the builder to the pool, so it must not be used after this
            // call.
            var commandCdataElement = new XElement(ns + Commands, new XCData(pooledBuilder.ToStringAndFree()));
            rootElement.Add(commandCdataElement);
        }

        private static void AddCommands(IEnumerable<ScenarioCommandData> scenarioCommands, System.Text.StringBuilder strBuilder)
        {
            foreach (var command in scenarioCommands)
            {
                // Each line is the command name and six arguments joined by commas, ended by "\n"
                // and formatted with the invariant culture. A command "Ramp" with Arg1 "a", Arg2
                // "b" and Arg3 to Arg6 null gives "Ramp,a,b,,,,".
                strBuilder.AppendFormat(CultureInfo.InvariantCulture, "{0},{1},{2},{3},{4},{5},{6}\n", command.CommandName, command.Arg1, command.Arg2, command.Arg3, command.Arg4, command.Arg5, command.Arg6);
            }
        }
    }
}
