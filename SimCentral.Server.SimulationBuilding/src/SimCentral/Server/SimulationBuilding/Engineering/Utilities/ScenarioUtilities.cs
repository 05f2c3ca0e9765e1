/*
 * Static helpers for scenario commands: they number a command after the scenario's existing ones,
 * and convert object paths between a form prefixed with the simulation name and one starting at
 * "Models.".
 */
#region Using Directives

using System;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;

#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Utilities
{
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Variables;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public static class ScenarioUtilities
    {
        /// <summary>
        /// A command whose SequenceId is already non-zero is left untouched. Otherwise it gets one
        /// more than the highest id in the scenario, or 1 when the scenario has no commands; for
        /// ids 1, 2 and 5 the new command gets 6. Only scenario.Commands is read; the command is
        /// not added to it here.
        /// </summary>
        public static void SetSequenceForCommand(Scenario scenario, ScenarioCommand scenarioCommand)
        {
            AssertUtilities.IsNotNull(scenarioCommand);

            var maxSequenceId = 0;
            if (scenario.Commands.Count > 0)
            {
                maxSequenceId = scenario.Commands.Max(item => item.SequenceId);
            }

            if (scenarioCommand.SequenceId == 0)
            {
                scenarioCommand.SequenceId = maxSequenceId + 1;
            }
        }

        public static string RemoveSimPrefixIfContainsModels(string input)
        {
            // Ordinal, case-sensitive search for the first "Models." anywhere in the text.
            // Everything before it is dropped, so "Sim1.Models.Pump1.Flow" becomes
            // "Models.Pump1.Flow", and a string without it comes back unchanged.
            var index = input.IndexOf(@"Models" + ".", StringComparison.Ordinal);
            if (index != -1)
            {
                return input.Substring(index, input.Length - index);
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// The reverse step: a value starting with "Models." gets the simulation name and a dot in
        /// front, so "Models.Pump1" with "Sim1" becomes "Sim1.Models.Pump1"; any other value is
        /// returned as is.
        /// </summary>
        public static string GetScenarioCommandParameterValue(string arg3, string simName)
        {
            if (arg3.StartsWith(@"Models" + ".", StringComparison.Ordinal))
            {
                return string.Join(".", simName, arg3);
            }

            return arg3;
        }
    }
}
