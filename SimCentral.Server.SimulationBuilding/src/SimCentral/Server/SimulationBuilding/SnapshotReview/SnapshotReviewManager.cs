/*
 * Compares a simulation against a stored snapshot. The snapshot is applied in revert mode and the
 * simulation is re-solved. Then each tolerance-listed variable's solved value is checked against
 * the value recorded in the snapshot, and values outside tolerance are reported. DoSnapshotReview
 * drives these steps and emits each line through a callback; LogSnapshotReview routes the lines
 * into the simulation log, and GetSnapshotReview gathers them into a CSV string. Applying and
 * solving change the live simulation, so after a review it holds the re-solved state.
 */
using Ixvoto.Utilities.Utilities;
using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Engineering.SnapShots;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    public class SnapshotReviewManager : ISnapshotReviewManager
    {
        private const string LogCategory = "Snapshot Review";
        private readonly ISimulation simulation;
        private readonly Action<ISimulation> solveAction;
        private readonly ILogManager logger;
        private readonly IVariableComparer variableComparer;

        /// <summary>
        /// simulation and solveAction must not be null. variableComparer is not checked, yet it is
        /// used on every review.
        /// </summary>
        public SnapshotReviewManager(ISimulation simulation, Action<ISimulation> solveAction, IVariableComparer variableComparer)
        {
            simulation.ThrowIfNullArgument(nameof(simulation));
            solveAction.ThrowIfNullArgument(nameof(solveAction));

            this.simulation = simulation;
            this.solveAction = solveAction;
            this.variableComparer = variableComparer;
            logger = simulation.GetLogManager();
        }


        /// <summary>
        /// The lambda ignores its argument and analyzes, then solves, the captured simulation as a
        /// whole. It is paired with a comparer loaded from the embedded tolerance file.
        /// </summary>
        public SnapshotReviewManager(ISimulation simulation) : this(simulation, _ => SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(simulation, AnalyzeAndSolveRequest.AnalyzeThenSolve, false), new VariableComparer())
        {
        }

        /// <summary>
        /// The first emitted line replaces the Snapshot Review log category through SetLog, and
        /// later lines are appended. Each review therefore overwrites the previous review's log.
        /// </summary>
        public void LogSnapshotReview(ISnapshot snapshot, string tolerance, bool isCsv)
        {
            var wasSet = false;

            DoSnapshotReview(snapshot, tolerance, isCsv, s =>
            {
                if (wasSet)
                {
                    logger.AppendToLog(LogCategory, s);
                }
                else
                {
                    logger.SetLog(LogCategory, s);
                    wasSet = true;
                }
            });

        }
        /// <summary>
        /// Runs in CSV mode, keeps the first line (the header) apart and joins the rows with
        /// newlines. If no row is produced, the result is empty and the header is dropped. With two
        /// mismatches, the result is the header, a newline, row one, a newline and row two.
        /// </summary>
        public string GetSnapshotReview(ISnapshot snapshot, string tolerance)
        {
            string csvHeader = null;
            string snapShotTxt = string.Empty;

            DoSnapshotReview(snapshot, tolerance, true, s =>
            {
                if (csvHeader == null)
                {
                    csvHeader = s;
                }
                else
                {
                    snapShotTxt += (Environment.NewLine + s);
                }
            });

            return string.IsNullOrEmpty(snapShotTxt) ? snapShotTxt : (csvHeader + snapShotTxt);
        }

        /// <summary>
        /// isCsv selects either a CSV header with one row per mismatch, or readable lines giving
        /// the snapshot name, any solved-state change and a completion note. The values compared
        /// afterwards come from solving the simulation with the snapshot applied.
        /// </summary>
        public void DoSnapshotReview(ISnapshot snapshot, string tolerance, bool isCsv, Action<string> appendLog)
        {
            if (isCsv)
            {
                appendLog("variableName,variableType,snapshotValue,simulationValue");
            }
            else
            {
                appendLog("Validating snapshot : " + snapshot.Name);
            }

            // Apply the snapshot and re-solve for comparison
            snapshot.ApplySnapshot(RevertOptions);
            solveAction(simulation);

            if (!isCsv && simulation.IsSolved != snapshot.IsSolved)
            {
                appendLog(simulation.IsSolved
                    ? "Simulation is now solved while the snapshot wasn't"
                    : "Simulation is now un-solved while the snapshot was");
            }
            ValidateSimulationVariables(snapshot, tolerance, isCsv, appendLog);
            if (!isCsv)
            {
                appendLog("Validation Complete");
            }
        }

        /// <summary>
        /// Option set shared by every review and passed to ApplySnapshot; it holds the IsRevert
        /// flag.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, bool> RevertOptions = new Dictionary<string, bool> {{"IsRevert", true} };
        /// <summary>
        /// Loads the snapshot's stored names and values and applies any tolerance override. After
        /// the loop, it clears the snapshot and restores the default tolerances, so the override
        /// does not carry into the next review.
        /// </summary>
        private void ValidateSimulationVariables(ISnapshot snapshot, string tolerance, bool isCsv, Action<string> appendLog)
        {
            snapshot.LoadContentFromTempFile();

            variableComparer.SetTolerance(tolerance);

            // Iterate the primary key dictionary and the snapshot sequentially, logging mismatches
            foreach (var keyValuePair in ((ISimulationInternal)simulation).PrimaryKeyVariableDictionary)
            {
                // Each dictionary entry carries the owning model and the index of the variable in
                // its Variables.A array. The element is bound by ref, so it is read in place.
                var owner = (ModelKernel)keyValuePair.Value.Item1;
                ref var variable = ref owner.Variables.A[keyValuePair.Value.Item2];
                var nameWithSubModel = variable.Name;

                // For model variables the dictionary doesn't fully qualify the name (only base variables get the submodel name), so we do that here
                if (!string.IsNullOrEmpty(owner.GetSubmodelFullName()))
                {
                    nameWithSubModel = string.Join(".", owner.GetSubmodelFullName(), variable.Name);
                }

                // Only variables that have a comparer entry, under the model type or under the
                // bare name, are checked.
                if(variableComparer.IsVariableToCheck(variable.Name, owner.ModelType))
                {
                    var conditionVariableName = variableComparer.GetConditionVariableName(variable.Name, owner.ModelType);
                    var skipToleranceComparison = false;
                    if (!string.IsNullOrEmpty(conditionVariableName))
                    {
                        // Searches the owner's variables for the condition variable. The
                        // comparison is skipped only when the skip condition holds for both the
                        // current value and the snapshot value. A missing snapshot row, or a row
                        // marked as a parameter or as set by the user, ends the search without
                        // skipping. For example, with condition x < 1, a current value of 0.5 and
                        // a snapshot value of 0.3 skip, but a snapshot value of 2 does not.
                        for (var index = 0; index < owner.Variables.A.Length; index++)
                        {
                            if (owner.Variables.A[index].Name == conditionVariableName)
                            {
                                double conditionVarVal;
                                conditionVarVal = owner.Variables.A[index].Value;
                                if (!variableComparer.ShouldSkipVariable(variable.Name, owner.ModelType, conditionVarVal))
                                    break;

                                var conditionVarKey = string.IsNullOrEmpty(owner.GetSubmodelFullName())
                                    ? owner.Variables.A[index].Name
                                    : string.Join(".", owner.GetSubmodelFullName(), owner.Variables.A[index].Name);
                                if (!snapshot.Names.TryGetValue(conditionVarKey, out var snapRowIndex))
                                    break;
                                if (snapshot.IsParameterIdentifiers[snapRowIndex] || snapshot.IsSetByUserIdentifiers[snapRowIndex])
                                    break;

                                var expectedConditionVarVal = double.Parse(snapshot.Values[snapRowIndex], CultureInfo.InvariantCulture);

                                if (!variableComparer.ShouldSkipVariable(variable.Name, owner.ModelType, expectedConditionVarVal))
                                    break;

                                skipToleranceComparison = true;
                                break;
                            }
                        }
                    }

                    // For variables whose entry doesn't ask for sub-model checking,
                    // SnapshotUtility decides whether the fully named variable may be reported; a
                    // false answer skips it.
                    if (!skipToleranceComparison && !variableComparer.ShouldCheckSubModel(variable.Name))
                    { 
                        skipToleranceComparison = !SnapshotUtility.CanAddToResultsIfRootVariableForValueChanges(nameWithSubModel, simulation);
                    }

                    if (skipToleranceComparison == false)
                    {
                        if (variable.IsScalar)
                        {
                            ValidateVariable(snapshot, variable, owner.ModelType, isCsv, appendLog, nameWithSubModel);
                        }
                        else
                        {
                            // Array variables are checked element by element. Each element is
                            // keyed by nameWithSubModel followed by its component name in
                            // brackets, which must match the key used in the snapshot.
                            var variableArray = variable.GetVariableDataArray();
                            if (variableArray != null)
                            {
                                for (var i = 0; i < variableArray.Length; i++)
                                {
                                    var strComponent = variable.GetElementComponentName(i, false);
                                    var elementName = nameWithSubModel + "[" + strComponent + "]";

                                    ValidateVariableArray(snapshot, elementName, variable.Name, variable.VarType, variableArray[i].Value, owner.ModelType, isCsv, appendLog);
                                } 
                            }
                        }
                    }
                }
            }

            snapshot.ClearSnapshot();

            variableComparer.ResetToDefaultTolerance();
        }
        /// <summary>
        /// Looks the variable up by its fully qualified name. Names absent from the snapshot, and
        /// rows marked as parameters or as set by the user, are not compared. The comparer returns
        /// false when the difference exceeds the tolerance, so a false result is what gets logged.
        /// </summary>
        public void ValidateVariable(ISnapshot snapshot, in Variable instance, string modelType, bool isCsv, Action<string> appendLog, string varObjectName)
        {
            // The snapshot doesn't track total number of variables, so we need to perform a TryGetValue in order to skip types we don't need, like fixed parameters
            if (snapshot.Names.TryGetValue(varObjectName, out var snapRowIndex))
            {
                if (!snapshot.IsParameterIdentifiers[snapRowIndex] && !snapshot.IsSetByUserIdentifiers[snapRowIndex])
                {
                    //  Convert back to double from the string
                    var expectedValue = double.Parse(snapshot.Values[snapRowIndex], CultureInfo.InvariantCulture);
                    
                    if (!variableComparer.IsVariableValueChanged(instance.Name, modelType, instance.Value, expectedValue))
                    {
                        LogMismatch(varObjectName, instance.Declaration.VarType, expectedValue, instance.Value, isCsv, appendLog);
                    }
                }
            }
        }

        /// <summary>
        /// The CSV row lists the snapshot value before the simulation value, matching the header's
        /// column order, while the text line gives the simulation value first. G6 keeps six
        /// significant digits.
        /// </summary>
        private static void LogMismatch(string name, string type, double expectedValue, double currentValue, bool isCsv, Action<string> appendLog)
        {
            // The CSV row joins the doubles using the invariant culture, so the decimal separator
            // never clashes with the column separator.
            if(isCsv)
                appendLog(string.Join(",", name, type, expectedValue.ToString(CultureInfo.InvariantCulture), currentValue.ToString(CultureInfo.InvariantCulture)));
            else
                appendLog(string.Format(CultureInfo.InvariantCulture, "value mismatch : variable {0} is {1:G6} in simulation but {2:G6} in snapshot", name, currentValue, expectedValue));
        }

        /// <summary>
        /// Runs the same checks as ValidateVariable for one array element. The snapshot is keyed by
        /// the bracketed element name, but the tolerance is looked up by the variable's base name.
        /// </summary>
        public void ValidateVariableArray(ISnapshot snapshot, string elementName, string variableName, string varType, double value, string modelType, bool isCsv, Action<string> appendLog)
        {
            // The snapshot doesn't track total number of variables, so we need to perform a TryGetValue in order to skip types we don't need, like fixed parameters
            if (snapshot.Names.TryGetValue(elementName, out var snapRowIndex))
            {
                if (!snapshot.IsParameterIdentifiers[snapRowIndex] && !snapshot.IsSetByUserIdentifiers[snapRowIndex])
                {
                    //  Convert back to double from the string
                    var expectedValue = double.Parse(snapshot.Values[snapRowIndex], CultureInfo.InvariantCulture);

                    if (!variableComparer.IsVariableElementValueChanged(variableName, modelType, value, expectedValue))
                    {
                        LogMismatch(elementName, varType, expectedValue, value, isCsv, appendLog);
                    }
                }
            }
        }
    }
}
