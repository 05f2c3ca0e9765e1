/*
 * Applies an incoming ItemMsg to an existing simulation object by double dispatch. LoadFrom wraps
 * the message in a visitor, calls Accept, and returns how many changes the visit counted. Simple
 * kinds delegate to static LoadFrom helpers and add their counts, while trends, slates, graphical
 * objects and variable references are updated here from the message's string, double and bool
 * dictionaries. For a simulation, certain string keys act as commands such as mode changes, solves
 * and dynamics steps, run in a fixed order with revision bumps and undo entries. Not every handler
 * counts, so the total is not every change made.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Optimization;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using VariableUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.VariableUnitOfWorkProcessor;
using SimObjectUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.SimObjectUnitOfWorkProcessor;
using ParameterUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.ParameterUnitOfWorkProcessor;
using ModelLoadFromMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelLoadFromMethods;
using ExternalUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.ExternalUnitOfWorkProcessor;
using EquationUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.EquationUnitOfWorkProcessor;
using ConnectionUnitOfWorkProcessor = SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors.ConnectionUnitOfWorkProcessor;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors
{
    /// <summary>
    ///   A visitor that loads a model from a Message
    /// </summary>
    public class LoadFromItemMsgVisitor : SimObjectVisitor
    {
        /// <summary>
        /// The message being applied; it is fixed at construction and read by every Visit method.
        /// </summary>
        private readonly ItemMsg message;

        /// <summary>
        /// Running total of counted updates, returned by LoadFrom; each call builds a new visitor,
        /// so totals never carry over between calls.
        /// </summary>
        private int updateCount;


        /// <summary>
        ///   Initializes a new instance of the LoadFromItemMsgVisitor class.
        /// </summary>
        public LoadFromItemMsgVisitor(ItemMsg itemMsg)
        {
            this.message = itemMsg;
        }

        /// <summary>
        ///   Load the 'this' object with the particular Message.
        /// </summary>
        /// <param name="sessionId">Session Id value.</param>
        /// <param name="simObject">the target object</param>
        /// <param name="itemMsg">the values for the object</param>
        /// <returns>The number of items updated in message.</returns>
        public static int LoadFrom(int sessionId, ISimObject simObject, ItemMsg itemMsg)
        {
            LoadFromItemMsgVisitor visitor = new LoadFromItemMsgVisitor(itemMsg);
            simObject.Accept(visitor);    // visit the base object to set the itemMsg properties.

            // Only handlers that add to updateCount contribute; VisitModel, VisitGraphicalObject,
            // VisitSlate, VisitConnectionModel and VisitTrendReference apply changes without
            // counting them.
            return visitor.updateCount;
        }

        /// <summary>
        ///   Visits a Connection.
        /// </summary>
        public override void VisitConnection(Connection connection)
        {
            this.updateCount += ConnectionUnitOfWorkProcessor.LoadFrom(connection, message);
        }

        /// <summary>
        ///   Visits an Equation.
        /// </summary>
        public override void VisitEquation(Equation equation)
        {
            this.updateCount += EquationUnitOfWorkProcessor.LoadFrom(equation, message);
        }


        /// <summary>
        ///   Visits an external DLL interface.
        /// </summary>
        public override void VisitExternalDllInterface(ExternalDllInterface externalDllInterface)
        {
            this.updateCount += ExternalUnitOfWorkProcessor.LoadFrom(externalDllInterface, message);
        }

        /// <summary>
        ///   Visits a FluidType
        /// </summary>
        public void VisitFluidType(FluidType fluidType)
        {
            // Only the FluidClass string is read, and it is stored as the fluid type's ThermoType.
            LoadStrings(fluidType, message.Strings, ref this.updateCount);
        }

        /// <summary>
        ///   Visits a Graphical Object
        /// </summary>
        public override void VisitGraphicalObject(GraphicalObject graphicalObject)
        {
            // be careful to NOT use += (because we do allow cut/paste operations to remove stuff)
            if (this.message.Strings != null)
            {
                graphicalObject.UpdateStrings(this.message.Strings);
            }

            // Doubles follow the same rule as strings: a null dictionary leaves the object's
            // doubles untouched, and neither update adds to the count.
            if (this.message.Doubles != null)
            {
                graphicalObject.UpdateDoubles(this.message.Doubles);
            }
        }

        /// <summary>
        ///   Visits a Model.
        /// </summary>
        public override void VisitModel(ModelBase model)
        {
            // Verify Model Types are consistent.  This simply checks to make sure that the current Model Type
            // is the same as that being recieved.
            
            if (message.ModelType != "Flowsheet" || model.Implementation != ModelImplementationType.Flowsheet)
            {
                // The type check is skipped only when the message says Flowsheet and the model is
                // implemented as a flowsheet. Otherwise a non-empty message type must equal the
                // model's type key, and an empty one requires the model to have no key. Either
                // mismatch throws before ModelLoadFromMethods runs, so the model is not loaded.
                if (!string.IsNullOrEmpty(message.ModelType))
                {
                    if (new PrimaryKey(message.ModelType).Equals(model.ModelTypePrimaryKey) == false)
                    {
                        throw new ArgumentException("Model Type mismatch: Message is {0} and server version is {1}"
                                                      .FormatWith(message.ModelType, model.ModelTypePrimaryKey));
                    }
                }
                else
                {
                    if (model.ModelTypePrimaryKey != null)
                    {
                        throw new ArgumentException("Model Type mismatch: Message is {0} and server version is {1}"
                                                      .FormatWith(message.ModelType, model.ModelTypePrimaryKey));
                    }
                }
            }
            ModelLoadFromMethods.LoadFrom(model, message);
        }

        /// <summary>
        ///   Visits an Parameter.
        /// </summary>
        public override void VisitParameter(Parameter parameter)
        {
            this.updateCount += ParameterUnitOfWorkProcessor.LoadFrom(parameter, message);
        }

        /// <summary>
        ///   Visits a SimObject.
        /// </summary>
        public override void VisitSimObject(ISimObject simObject)
        {
            this.updateCount += SimObjectUnitOfWorkProcessor.LoadFrom(simObject, message);
        }

        /// <summary>
        ///   Visits an external Simulation.
        /// </summary>
        public override void VisitSimulation(ISimulation simulation)
        {
            // Each recognised key is a command, checked in this order: mode, dynamics mode, single
            // step, run-for, solve mode, solve, steady state, slate. Solve reads
            // simulation.SolveSufficiencyMode after any solve mode in the same message has been
            // handled, and single step and run-for are checked after any dynamics mode change in
            // the same message has been applied.
            if (this.message.Strings != null)
            {
                if (this.message.Strings.TryGetValue("Mode", out string strMode))
                {
                    this.HandleMode(simulation, strMode);
                }
                
                if (this.message.Strings.TryGetValue("DynamicsMode", out string strDynamicsMode))
                {
                    SimManager.LogUserCommand(simulation, "dynamics run state changed to " + strDynamicsMode);
                    this.HandleDynamicsMode(simulation, strDynamicsMode);
                }
                
                // Single step, Solve and solve-to-steady-state need only their key to be present;
                // their values are ignored.
                if (this.message.Strings.ContainsKey("DynamicsSingleStep"))
                {
                    SimManager.LogUserCommand(simulation, "run single step");
                    this.HandleDynamicsSingleStep(simulation);
                }

                if (this.message.Strings.TryGetValue("DynamicsRunFor", out string strDynamicsRunFor))
                {
                    // If the text does not parse, timeToRunForInSec stays 0, and that 0 is both
                    // logged and passed on.
                    double.TryParse(strDynamicsRunFor, out double timeToRunForInSec);
                    SimManager.LogUserCommand(simulation, "dynamic run for " + timeToRunForInSec);
                    this.HandleDynamicsRunFor(simulation, timeToRunForInSec);
                }

                if (this.message.Strings.TryGetValue("SolveSufficiencyMode", out string solveMode))
                {
                    SimManager.LogUserCommand(simulation, "auto solve mode is " + solveMode, true);
                    this.HandleSolveSufficiencyMode(simulation, solveMode);
                }

                if (this.message.Strings.ContainsKey("Solve"))
                {
                    SimManager.LogUserCommand(simulation, "solve", true);
                    HandleSolve(simulation);
                }

                if (this.message.Strings.ContainsKey("DynamicsSolveToSS"))
                {
                    SimManager.LogUserCommand(simulation, "solve to steady state");
                    HandleDynamicsSolveToSS(simulation);
                }

                if (this.message.Strings.TryGetValue("SetSlate", out string strSetSlate))
                {
                    SimManager.LogUserCommand(simulation, "UOM slate changed to " + strSetSlate);
                    // UpdateSlate returns the count it is given plus its own change, so it is
                    // given 0 and the result is added to updateCount.
                    this.updateCount += simulation.UpdateSlate(message, 0, strSetSlate);
                    // The revision is raised whether or not UpdateSlate reported a change.
                    simulation.Revision += 1;
                }
            }
        }

        private void HandleMode(ISimulation simulation, string strMode)
        {
            // The auto snapshot is taken before parsing, so it is created even when strMode is not
            // a SimulationMode name; the mode change, flowsheet update, count and undo entry
            // follow only on a successful case-insensitive parse.
            simulation.CreateAutoSnapshotForSimulation();

            if (Enum.TryParse(strMode, true, out SimulationMode newMode))
            {
                simulation.CurrentSimulationMode = newMode;
                simulation.MainFlowsheet.UpdateMode(newMode, null);
                this.updateCount++;
                // The undo entry records the incoming text in upper case under the invariant
                // culture, not the parsed enum value.
                simulation.SimulationUndoRedo.Track("MODE", strMode.ToUpper(CultureInfo.InvariantCulture));
            }
        }

        private static void HandleDynamicsSolveToSS(ISimulation simulation)
        {
            // Solve to steady state acts only while dynamics is paused; otherwise nothing changes,
            // and in either case it never adds to updateCount.
            if (simulation.IsDynamicsAndPaused)
            {
                simulation.IsSolveToSteadyStateDynamics = true;
                simulation.OnDynamicPauseSolve();
                simulation.Revision += 1;
                simulation.SimulationUndoRedo.Track("RUN", "STEADYSTATE");

            }
        }

        private static void HandleSolve(ISimulation simulation)
        {
            // The suspension covers only OnSolve; the revision bump and undo entry run after it
            // ends. Solve always bumps the revision and never adds to updateCount.
            using(new SuspendExtendedManualMode(simulation))
            {
                simulation.OnSolve(simulation.SolveSufficiencyMode);
            }
            simulation.Revision += 1;
            simulation.SimulationUndoRedo.Track("SOLVE", string.Empty);
        }

        private void HandleSolveSufficiencyMode(ISimulation simulation, string solveMode)
        {
            // Names are parsed case-insensitively. Any parsed value other than On is
            // recorded as MANUAL.
            if (Enum.TryParse(solveMode, true, out SolveSufficiencyEnabled solve))
            {
                simulation.OnUpdateSolveMode(solve);
                this.updateCount++;
                simulation.Revision += 1;
                simulation.SimulationUndoRedo.Track(
                    "SOLVER",
                    solve == SolveSufficiencyEnabled.On
                        ? "AUTO"
                        : "MANUAL");
            }
        }

        private void HandleDynamicsSingleStep(ISimulation simulation)
        {
            // The step and its undo entry happen only while paused, but updateCount rises in every
            // case.
            if (simulation.IsDynamicsAndPaused)
            {
                simulation.SimulationDynamic.ClockSingleStep();
                simulation.SimulationUndoRedo.Track("RUN", "STEPS", 1.ToString(CultureInfo.InvariantCulture));
            }
            this.updateCount++;
        }

        private void HandleDynamicsRunFor(ISimulation simulation, double timeToRunForInSec)
        {
            if (simulation.IsDynamicsAndPaused)
            {
                // Sim time is tracked before the run starts. The callback passed to RunFor reports
                // whether the dynamics mode is Run at the moment it is called. As with single
                // step, the count rises even when not paused.
                simulation.SimulationUndoRedo.TrackSimTime();
                simulation.SimulationDynamic.RunFor(timeToRunForInSec, () => simulation.CurrentDynamicsMode == DynamicsMode.Run);
            }
            this.updateCount++;
        }

        private void HandleDynamicsMode(ISimulation simulation, string strDynamicsMode)
        {
            // An unrecognised name returns before the lock is taken, so nothing changes and
            // nothing is counted.
            if (!Enum.TryParse(strDynamicsMode, true, out DynamicsMode newDynamicsMode))
                return;

            // The mode change and clock calls run inside a solving activity while the
            // analyze-solve lock is held; both are released when the block ends, in reverse order.
            using (new SolvingActivity(simulation))
            using (TimedLock.LockInfinite(simulation.SimulationLock.AnalyzeSolveLock, -1, default(TimedLock.OnTimeoutStrategy), 600000))
            {
                if (newDynamicsMode == DynamicsMode.Pause)
                {
                    // The sim time is tracked before the mode flips to Pause, so undo can return
                    // to the time at which the pause happened; the clock stops stepping.
                    simulation.SimulationUndoRedo.TrackSimTime();
                    simulation.SimulationDynamic.ClockPause();
                }
                // Values other than Pause and Run only set the mode.
                simulation.CurrentDynamicsMode = newDynamicsMode;
                if (newDynamicsMode == DynamicsMode.Run)
                {
                    // The clock steps the run until a pause.
                    simulation.SimulationUndoRedo.Track("RUN", "FOR");
                    simulation.SimulationDynamic.ClockStart();
                }
                this.updateCount++;
            }
        }

        /// <summary>
        ///   Visits a Slate.
        /// </summary>
        public override void VisitSlate(Slate slate)
        {
            // Keys arrive as written by the generating visitor's VisitSlate. Nothing here adds to
            // updateCount, and entries are never removed from VariableTypes.
            if (this.message.Strings != null)
            {
                foreach (var kvp in this.message.Strings)
                {
                    // The fixed slate properties are skipped. A variable type key that already
                    // exists on the slate is overwritten.
                    if (IsProperty(kvp.Key) == false)
                    {
                        slate.VariableTypes[kvp.Key] = kvp.Value;
                    }
                }
            }
        }

        /// <summary>
        ///   Visits a Trend.
        /// </summary>
        public override void VisitTrend(Trend trend)
        {
            if (this.message.Bools != null)
            {
                // LoadBools returns the count it was given plus its own changes, so it is given
                // 0 and the result is added to updateCount.
                this.updateCount += LoadBools(trend, this.message, 0);
            }
            
            // Doubles are applied but not counted, while each string key adds one even when
            // LoadStrings does not recognise it.
            if (this.message.Doubles != null)
            {
                LoadDoubles(trend, this.message);
            }

            if (this.message.Strings != null)
            {
                this.updateCount += LoadStringsFromMessage(trend, this.message.Strings, 0);
            }
        }

        /// <summary>
        ///   Visits a connection model configuration.
        /// </summary>
        public override void VisitConnectionModel(ConnectionModelConfiguration connectionModelConfiguration)
        {
            if (this.message.Strings != null)
            {
                // The dirty-item strings are passed whole to the configuration, and nothing is
                // counted.
                connectionModelConfiguration.UpdateFromUnitOfWorkDirtyItems(this.message.Strings);
            }
        }

        /// <summary>
        ///   Visits a Trend reference.
        /// </summary>
        public override void VisitTrendReference(TrendReference trendReference)
        {
            // Only GD keys among the doubles change a trend reference; its strings and bools are
            // not read.
            if (this.message.Doubles != null)
            {
                LoadDoubles(trendReference, this.message);
            }
        }

        /// <summary>
        ///   Visits a Variable instance
        /// </summary>
        public override void VisitVariableInstance(IVariableInstance variableInstance)
        {
            this.updateCount += VariableUnitOfWorkProcessor.LoadFrom(variableInstance, message);
            // The top object must be an ISimulationInternal or the cast throws. Optimization sets
            // are reparsed after every variable load, even when nothing was counted.
            var rootInstance = (ISimulationInternal)variableInstance.TopObject;
            rootInstance.OptimizationSetManager.ParseOptimizationSets();
        }

        /// <summary>
        ///   Visits a Variable Reference.
        /// </summary>
        public override void VisitVariableReference(VariableReference variableReference)
        {
            LoadStrings(variableReference, this.message.Strings, ref this.updateCount);
        }

        // Private and helper methods ...
        #region helper

        private static bool IsProperty(string keyValue)
        {
            // These four keys are the fixed slate properties, and VisitSlate uses this list to
            // keep them out of VariableTypes; the match is case-sensitive.
            List<string> props = new List<string>() { "UpdateSlateDescription", "Name", "SlateType", "Category" };
            return props.Contains(keyValue);
        }

        private static int LoadBools(Trend trend, ItemMsg message, int retval)
        {
            // Only IsReference is recognised; other keys are ignored and not counted. For example
            // Bools {IsReference: true, Other: false} with retval 0 sets IsReference and returns
            // 1.
            foreach (string key in message.Bools.Keys)
            {
                bool value = message.Bools[key];
                switch (key)
                {
                    case "IsReference":
                        trend.IsReference = value;
                        retval++;
                        break;
                }
            }
            return retval;
        }

        private static void LoadConfigurationSettings(Trend trend, string key, string value)
        {
            // Keys that match no case are ignored without error.
            switch (key)
            {
                case "BackgroundColor":
                    trend.BackgroundColor = value;
                    break;
                case "GridLineColor":
                    trend.GridLineColor = value;
                    break;
                case "GridLineStyle":
                    trend.GridLineStyle = value;
                    break;
                case "MarkerStyle":
                    trend.MarkerStyle = value;
                    break;
                case "LinePattern":
                    trend.LinePattern = value;
                    break;
                case "TimeDisplayUnit":
                    trend.TimeDisplayUnit = value;
                    break;
            }
        }

        private static void LoadDoubles(TrendReference trendReference, ItemMsg message)
        {
            foreach (string key in message.Doubles.Keys)
            {
                double value = message.Doubles[key];
                // Keys without ':' are skipped. A key with ':' is expected to have at least three
                // parts: for GD:Pen1:Width the graphical object Pen1 is looked up, or created if
                // absent, and its Width value is set. Other prefixes are ignored.
                if (key.Contains(':'))
                {
                    string[] strArray = key.Split(':');

                    // Expecting to find GD:<directory>:<property>, etc.
                    string keyMagic1 = strArray[0];
                    string keyMagic2 = strArray[1];
                    string keyMagic3 = strArray[2];
                    switch (keyMagic1)
                    {
                        case "GD":
                            ICanvasGraphicalObject go = trendReference.GetGraphicalObject(keyMagic2) ?? trendReference.AddGraphicalObject(keyMagic2);
                            go.SetDValue(keyMagic3, value);
                            break;
                    }
                }
            }
        }

        private static void LoadDoubles(Trend trend, ItemMsg message)
        {
            foreach (string key in message.Doubles.Keys)
            {
                double value = message.Doubles[key];
                // GD keys are handled as in the TrendReference overload.
                if (key.Contains(':'))
                {
                    string[] strArray = key.Split(':');

                    // Expecting to find GD:<directory>:<property>, etc.
                    string keyMagic1 = strArray[0];
                    string keyMagic2 = strArray[1];
                    string keyMagic3 = strArray[2];
                    switch (keyMagic1)
                    {
                        case "GD":
                            ICanvasGraphicalObject go = trend.GetGraphicalObject(keyMagic2) ?? trend.AddGraphicalObject(keyMagic2);
                            go.SetDValue(keyMagic3, value);
                            break;
                    }
                }

                // These two reads sit inside the loop, so they run once per double key and take
                // effect only when Doubles has at least one entry; each keeps the trend's current
                // value when its key is missing.
                trend.TimeSpan = Unmarshal("XAxisTimeSpan", message.Doubles, trend.TimeSpan);
                trend.TimeInterval = Unmarshal("XAxisTimeInterval", message.Doubles, trend.TimeInterval);
            }
        }

        private static void LoadStrings(Trend trend, string key, string value)
        {
            // Title, Legend and TickFormat are set here, and every other key goes on to
            // LoadConfigurationSettings.
            switch (key)
            {
                case "Title":
                    trend.Title = value;
                    break;
                case "Legend":
                    trend.Legend = value;
                    break;
                case "TickFormat":
                    trend.TickFormat = value;
                    break;
                default:
                    LoadConfigurationSettings(trend, key, value);
                    break;
            }
        }

        private static void LoadStrings(VariableReference variableReference, Dictionary<string, string> stringMessages, ref int updateCount)
        {
            // A null dictionary leaves both the reference and updateCount untouched.
            if (stringMessages == null) return;
            if (stringMessages.TryGetValue("VarRefUnit", out string value))
            {
                // This is tricky... I think the logic is that if the value is INCONSISTANT with what you expect
                // from a library and this is NOT the library, then you using a display unit value.
                //UsingDisplayUnitValue value will determined by how LmVariable unit is different from the display unit of the variable.
                //So, specific to VariableReference for when a VariableReference is created usingDisplayUnitValue gets set to true
                //This brings it in sync with the TrendReference use of usingDisplayUnitValue and the LmVariableRef concept
                if (!variableReference.IsTopObjectLibraryNameSpace
                    && !variableReference.UsingDisplayUnitValue
                    && !string.IsNullOrWhiteSpace(value)
                    && value != variableReference.VarRefDisplayUnit
                    && variableReference.VarRefDisplayUnit != null)
                {
                    variableReference.UsingDisplayUnitValue = true;
                }
                // VarRefDisplayUnit is replaced and counted whenever the key is present, even when
                // the value is unchanged; UsingDisplayUnitValue is only ever set to true here,
                // never cleared.
                variableReference.VarRefDisplayUnit = value;
                ++updateCount;
            }
        }

        private static void LoadStrings(FluidType fluidType, IDictionary<string, string> stringMessages, ref int retval)
        {
            if (stringMessages == null)
                return;

            // FluidClass is the only key read, and the count rises by one when it is present.
            if (stringMessages.TryGetValue("FluidClass", out string stringValue))
            {
                fluidType.ThermoType = stringValue;
                ++retval;
            }
        }

        private static int LoadStringsFromMessage(Trend trend, Dictionary<string, string> stringMessages, int retval)
        {
            // Every key adds one to the count whether or not LoadStrings matched it; for keys
            // Title and Unknown with retval 0 the result is 2.
            foreach (string key in stringMessages.Keys)
            {
                LoadStrings(trend, key, stringMessages[key]);
                retval++;
            }
            return retval;
        }

        private static T Unmarshal<T>(string key, Dictionary<string, T> uowDictionary, T initialValue)
        {
            // Returns the dictionary's value for key, or initialValue when the key is absent.
            if (uowDictionary.TryGetValue(key, out T value))
            {
                return value;
            }
            return initialValue;
        }

        #endregion
    }
}
