/*
 * Records simulation edits as scenario commands that can be replayed later. Change messages go
 * through the first RecordStep, which sends parameter and variable changes to builders; those
 * convert display-unit values to internal units before writing them as command arguments. The
 * second RecordStep records named commands directly. For RUN FOR it writes only the simulation
 * time elapsed since the last recorded run. Every built command is appended to the scenario, given
 * a sequence, and raises the scenario revision by one.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    using Ixvoto.Utilities;
    using SimCentral.Server.ApplicationServices.UoWProcessor;
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Record the change of the parameter or varible.
    /// </summary>
    public class RecordEngine
    {
        /// <summary>
        /// Minimum elapsed simulation time a RUN FOR must cover before it is recorded; smaller
        /// steps are dropped.
        /// </summary>
        private const double Epsilon = 1e-6;

        /// <summary>
        /// Handed to every ScenarioCommand this class creates.
        /// </summary>
        private readonly ScenarioCommandParser parser;

        /// <summary>
        /// Baseline simulation time for the next RUN FOR. Only RecordSimTime and a recorded RUN FOR
        /// set it, so before either has run the elapsed time is measured from zero.
        /// </summary>
        private double lastSimTime = 0;

        public RecordEngine(ScenarioCommandParser parser)
        {
            this.parser = parser;
        }

        /// <summary>
        /// Record the change of the parameter or varible.
        /// </summary>
        /// <param name="scenario">
        /// Scenario for commands
        /// </param>
        /// <param name="simulationData">
        /// Some Message data during solving processing
        /// </param>
        /// <param name="messageType">
        /// The messageType.
        /// </param>
        public void RecordStep(Scenario scenario, BaseSimulationData simulationData, UpdateUoWProcessor.MessageType messageType)
        {
            ScenarioCommand scenarioCommand = null;

            // Message types other than ChangeParameter and ChangeVariable leave the command null,
            // so nothing is recorded for them.
            switch (messageType)
            {
                case UpdateUoWProcessor.MessageType.ChangeParameter:
                    scenarioCommand = this.RecordStepChangeParameter(scenario, simulationData);
                    break;
                case UpdateUoWProcessor.MessageType.ChangeVariable:
                    scenarioCommand = this.RecordStepChangeVariable(scenario, simulationData);
                    break;
            }

            if (scenarioCommand != null)
            {
                ChangeParameterPrologue(scenario, scenarioCommand);
            }
        }

        /// <summary>
        /// Shared tail for recorded change messages: append the command, assign its sequence, then
        /// bump the revision once per command.
        /// </summary>
        private static void ChangeParameterPrologue(Scenario scenario, ScenarioCommand scenarioCommand)
        {
            // Add command
            scenario.Commands.Add(scenarioCommand);
            
            // store the sequence in scenario
            ScenarioUtilities.SetSequenceForCommand(scenario, scenarioCommand);
            
            // Increment Scenario Revision when command is created
            scenario.Revision++;
        }
        
        /// <summary>
        /// Record the change of a parameter.
        /// </summary>
        /// <param name="scenario">
        /// Scenario for commands.
        /// </param>
        /// <param name="simulationData">
        /// Some Message data during solving processing
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is intended to be a catch-all and exit routine")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is intended to be a catch-all and exit routine")]
        private ScenarioCommand RecordStepChangeParameter(Scenario scenario, BaseSimulationData simulationData)
        {
#pragma warning disable 219
            const string commandName = "PARAMETER";
#pragma warning restore 219

            var changeParameterData = simulationData as ChangeParameterData;

            // The cast above yields null for any other message type, so this assertion is the only
            // type check before the fields are read.
            AssertUtilities.IsNotNull(changeParameterData, String.Format(CultureInfo.InvariantCulture, "in RecordStep {0} simulationData is not of type ChangeParameterData", commandName));

            // Already converted to internal units when a parameter instance and display units are
            // both present; otherwise it is the raw message value.
            var value = GetParameterValue(scenario, changeParameterData);

            // An indexed parameter gets its index in brackets, e.g. flatten name "P1" with index
            // "2" gives "P1[2]"; an empty index uses the bare name.
            string arrayIndexName = String.IsNullOrEmpty(changeParameterData.ArrayIndexName) ? changeParameterData.ParameterFlattenName : String.Format(CultureInfo.InvariantCulture, "{0}[{1}]", changeParameterData.ParameterFlattenName, changeParameterData.ArrayIndexName);

            ScenarioCommand scenarioCommand = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), this.parser);

            scenarioCommand.CommandName = commandName;
            scenarioCommand.Arg1 = "SET";
            scenarioCommand.Arg2 = arrayIndexName;
            // The value is formatted with the invariant culture, so a decimal separator is always
            // '.'. The sim prefix is then removed from the text where it contains models.
            scenarioCommand.Arg3 = ScenarioUtilities.RemoveSimPrefixIfContainsModels(Convert.ToString(value, CultureInfo.InvariantCulture));
            scenarioCommand.Arg4 = changeParameterData.DisplayUnits;

            return scenarioCommand;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "This is intended to be"
            + " a catch-all and exit routine")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This is intended to be"
            + " a catch-all and exit routine")]
        private ScenarioCommand RecordStepChangeVariable(Scenario scenario, BaseSimulationData simulationData)
        {
#pragma warning disable 219
            const string commandName = "VARIABLE";
#pragma warning restore 219
            ScenarioCommand scenarioCommand = null;

            var changeVariableData = simulationData as ChangeVariableData;

            // argument checking
            AssertUtilities.IsNotNull(changeVariableData, String.Format(CultureInfo.InvariantCulture, "in RecordStep {0} simulationData is not of type ChangeVariableData", commandName));

            // Only "Value" and "IsFixed" produce a command; any other property type returns null
            // and nothing is recorded.
            if (changeVariableData.PropertyType == "Value")
            {
                scenarioCommand = this.RecordChangeVariableValue(scenario, changeVariableData);
            }
            else if (changeVariableData.PropertyType == "IsFixed")
            {
                string arrayIndexName = String.IsNullOrEmpty(changeVariableData.ArrayIndexName) ? changeVariableData.VariableFlattenName : String.Format(CultureInfo.InvariantCulture, "{0}[{1}]", changeVariableData.VariableFlattenName, changeVariableData.ArrayIndexName);

                // A fix/unfix change records SPECIFY when the variable becomes fixed and CALCULATE
                // otherwise, with no value or units arguments.
                scenarioCommand = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), this.parser)
                {
                    CommandName = commandName,
                    Arg1 = changeVariableData.IsFixed ? "SPECIFY" : "CALCULATE",
                    Arg2 = arrayIndexName
                };
            }

            return scenarioCommand;
        }

        private ScenarioCommand RecordChangeVariableValue(Scenario scenario, ChangeVariableData changeVariableData)
        {
            // Value is in internal units when display units were given and the variable instance
            // was found; otherwise it is the raw message value.
            double value = GetVariableValue(scenario, changeVariableData);
            string arrayIndexName = String.IsNullOrEmpty(changeVariableData.ArrayIndexName) ? changeVariableData.VariableFlattenName : String.Format(CultureInfo.InvariantCulture, "{0}[{1}]", changeVariableData.VariableFlattenName, changeVariableData.ArrayIndexName);

#pragma warning disable 219
            const string commandName = "VARIABLE";
#pragma warning restore 219
            const string command = "SET";

            ScenarioCommand scenarioCommand = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), this.parser)
            {
                CommandName = commandName,
                Arg1 = command,
                Arg2 = arrayIndexName,
                Arg3 = Convert.ToString(value, CultureInfo.InvariantCulture),
                Arg4 = changeVariableData.DisplayUnits,
            };

            var sim = scenario.Owner as ISimulation;

            // Fills in type and default unit from the live variable instance; if the lookup fails
            // the command is returned without them.
            RecordChangeVariableValuePrologue(changeVariableData, sim, scenarioCommand);

            return scenarioCommand;
        }

        private static void RecordChangeVariableValuePrologue(ChangeVariableData changeVariableData, ISimulation sim, IScenarioCommand scenarioCommand)
        {
            // ObjectId is used here as a handle into the main flowsheet's primary-key dictionary.
            if (sim.MainFlowsheet.PrimaryKeyDictionary.TryGetValueFromHandle(changeVariableData.ObjectId, out var iSimObject))
            {
                var variableInstance = iSimObject as IVariableInstance;
                // The handle must resolve to a variable instance; any other sim object fails this
                // assertion.
                AssertUtilities.IsNotNull(variableInstance);

                scenarioCommand.VariableOrParameterRealType = variableInstance.VarType;
                scenarioCommand.DefaultUnit = variableInstance.DefaultUnit;
            }
        }

        /// <summary>
        /// Converts the changed value from the message's display units to the variable's internal
        /// unit. The conversion is skipped, and the value returned unchanged, when no display units
        /// are given or the variable cannot be found by ObjectId.
        /// </summary>
        private static double GetVariableValue(ISimObject scenario, ChangeVariableData changeVariableData)
        {
            var sim = scenario.Owner as ISimulation;

            AssertUtilities.IsNotNull(sim);

            double value = changeVariableData.Value;
            // Units given means the value is in display units and must be converted before it is
            // stored.
            if (CollectionUtilities.IsNullOrEmpty(changeVariableData.DisplayUnits) == false)
            {
                if (ScenarioCommand.GetVariableInstance(((ISimulationInternal)sim).PrimaryKeyVariableDictionary, changeVariableData.ObjectId, out var varInst))
                {
                    value = UomConverter.Convert(changeVariableData.DisplayUnits, varInst.InternalUnit, value, varInst.VarType, true);
                }
            }

            return value;
        }

        private static object GetParameterValue(ISimObject scenario, ChangeParameterData changeParameterData)
        {
            var sim = scenario.Owner as ISimulation;

            AssertUtilities.IsNotNull(sim);

            IParameterInstance parameterInstance;

            // A ParameterId of zero means there is no primary-key entry, so the parameter is
            // looked up by its flattened name instead.
            if (changeParameterData.ParameterId == 0)
            {
                // this PS_PT parameter doesn't have an instance, but it does have a value
                parameterInstance = sim.MainFlowsheet.FindParameter(changeParameterData.ParameterFlattenName);
            }
            else
            {
                ((ISimulationInternal)sim).PrimaryKeyParameterDictionary.TryGetValue(changeParameterData.ParameterId, out parameterInstance);
            }

            object value = changeParameterData.ParameterValue;

            // Conversion needs both a parameter instance, for its internal unit and type, and
            // non-empty display units; otherwise the value is returned as given.
            if ((parameterInstance != null) && (string.IsNullOrEmpty(changeParameterData.DisplayUnits) == false))
            {
                // Only values whose text parses as a double are unit-converted.
                if (double.TryParse(value.ToString(), out var changeValue))
                {
                    // convert from DisplayUnits to Internal/EnggUnit (stored internally in scenario file as engg unit)
                    changeValue = UomConverter.Convert(changeParameterData.DisplayUnits, parameterInstance.InternalUnit, changeValue, parameterInstance.ParameterType, true);
                }

                value = changeValue;
            }

            return value;
        }

        /// <summary>
        /// Records an explicitly named command. RUN FOR is special-cased to store elapsed time;
        /// every other command, including other RUN forms, is copied through with its given
        /// arguments.
        /// </summary>
        public void RecordStep(Scenario scenario, string commandName, string arg1, string arg2 = null, string arg3 = null, string arg4 = null)
        {
            ScenarioCommand scenarioCommand = null;

            if (commandName == "RUN")
            {
                if (arg1 == "FOR")
                {
                    // Assumes the scenario's owner is an ISimulation; the current simulation time
                    // is read from it.
                    double simTime = (scenario.Owner as ISimulation).Time.Value;
                    // Example: lastSimTime 10 and current time 12.5 give delta 2.5, recorded as
                    // Arg2 "2.5", and the baseline moves to 12.5.
                    double deltaSimTime = simTime - lastSimTime;
                    // A delta at or below Epsilon records nothing and leaves the baseline
                    // unchanged, so repeated runs with no time advance add no commands.
                    if (deltaSimTime > Epsilon)
                    {
                        scenarioCommand = this.CreateScenarioCommandInGenericWay(scenario, commandName, arg1);
                        // The caller's arg2 to arg4 are ignored for RUN FOR; Arg2 is always the
                        // computed elapsed time.
                        scenarioCommand.Arg2 = Convert.ToString(deltaSimTime, CultureInfo.InvariantCulture);
                        lastSimTime = simTime;
                    }
                }
                else
                {
                    scenarioCommand = CreateScenarioCommandInGenericWay(scenario, commandName, arg1, arg2, arg3, arg4);
                }
            }
            else
            {
                scenarioCommand = this.CreateScenarioCommandInGenericWay(scenario, commandName, arg1, arg2, arg3, arg4);
            }

            // Same append, sequence and revision steps as ChangeParameterPrologue, applied to the
            // directly named commands.
            if (scenarioCommand != null)
            {
                // Add command
                scenario.Commands.Add(scenarioCommand);

                // store the sequence in scenario
                ScenarioUtilities.SetSequenceForCommand(scenario, scenarioCommand);

                // Increment Scenario Revision when command is created
                scenario.Revision++;
            }
        }

        /// <summary>
        /// Resets the RUN FOR baseline to the simulation's current time, so the next recorded run
        /// counts only time after this call.
        /// </summary>
        internal void RecordSimTime(ISimulation simulation)
        {
            this.lastSimTime = simulation.Time.Value;
        }

        /// <summary>
        /// Builds a command with the given name and first argument.
        /// </summary>
        private ScenarioCommand CreateScenarioCommandInGenericWay(Scenario scenario, string commandName, string arg1, string arg2 = null, string arg3 = null, string arg4 = null)
        {
            ScenarioCommand scenarioCommand = new ScenarioCommand(scenario, ScenarioCommand.GetUniqueName(scenario), this.parser)
            {
                CommandName = commandName,
                Arg1 = arg1,
            };

            // Null or empty optional arguments are not assigned, so those properties keep whatever
            // the new command was constructed with.
            if (string.IsNullOrEmpty(arg2) == false)
            {
                scenarioCommand.Arg2 = arg2;
            }

            if (string.IsNullOrEmpty(arg3) == false)
            {
                scenarioCommand.Arg3 = arg3;
            }

            if (string.IsNullOrEmpty(arg4) == false)
            {
                scenarioCommand.Arg4 = arg4;
            }

            return scenarioCommand;
        }
    }
}
