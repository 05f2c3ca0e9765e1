/*
 * Compares a named snapshot with the simulation's current values, which are read through the
 * "$DefaultSnapshot" snapshot, and returns the differences as JSON. Both snapshots are loaded from
 * their temp files and cleared again inside one lock, so concurrent compares never share loaded
 * content. Each snapshot entry ends up an orphan (missing from the simulation), a parameter
 * compared by value, or a variable compared by value and by whether it is specified. Only root
 * variables and parameters are reported. ApplySnapshot writes chosen values back, solves, saves
 * and then compares again.
 */
using SimCentral.Server.SimulationBuilding.Engineering.SnapShots;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using Newtonsoft.Json;
using NewCode;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public class SnapshotCompareManager : ISnapshotCompareManager
    {
        private readonly ISimulation simulation;
        /// <summary>
        /// Called by ApplySnapshot after values are applied; its return value is not checked.
        /// </summary>
        private readonly Func<ISimulation, bool> solveAction;
        private readonly object compareLock = new object();

        public SnapshotCompareManager(ISimulation simulation, Func<ISimulation, bool> solveAction)
        {
            simulation.ThrowIfNullArgument(nameof(simulation));
            this.simulation = simulation;
            this.solveAction = solveAction;
        }

        public SnapshotCompareManager(ISimulation simulation) : this(simulation, SetAnalyzeAndSolve)
        {
        }

        private static bool SetAnalyzeAndSolve(ISimulation simulation)
        {
            // Asks for a full analyze only when the simulation reports that it needs solving;
            // otherwise the solve runs with no analyze request.
            var performFull = simulation.GetNeedsSolving() ? AnalyzeAndSolveRequest.Analyze : AnalyzeAndSolveRequest.None;
            return simulation.AnalyzeAndSolveEntireSimulation(performFull);
        }

        public string CompareSnapshot(string snapshotName, bool isSpecificationMismatchOpted, bool isValueMismatchOpted, bool isIncludeOrphansOpted, bool isIncludeCalculatedOpted, double tolerance)
        {
            List<ISnapshotCompareResult> results = null;

            lock (compareLock)
            {
                var snapshot = simulation.FindSnapshot(snapshotName);
                snapshot.LoadContentFromTempFile();

                var simulationSnapshot = simulation.FindSnapshot("$DefaultSnapshot");
                simulationSnapshot.LoadContentFromTempFile();

                // Names maps each full variable or parameter name to an identifier that keys
                // Values, IsSpecifiedIdentifiers and IsParameterIdentifiers.
                if (snapshot.Names != null)
                {
                    results = new List<ISnapshotCompareResult>();
                    foreach (var snapNamesDictionary in snapshot.Names)
                    {
                        // Stays true only for orphans, so they are reported only when that option
                        // is chosen.
                        var addResult = isIncludeOrphansOpted;

                        var snapNameIdentifeir = snapNamesDictionary.Value;
                        var snapVarDisplayValue = snapshot.Values[snapNameIdentifeir];
                        var snapSpecified = snapshot.IsSpecifiedIdentifiers[snapNameIdentifeir];

                        // Names that end in an array element are cut back to the owning variable
                        // or parameter so the flowsheet lookups below can find it.
                        var varParamName = GetArrayElementAndVarParamName(snapNamesDictionary.Key, out var arrayElementName);
                        var compareResult = new SnapshotCompareResult(snapVarDisplayValue, snapNamesDictionary.Key, snapSpecified);

                        if (simulationSnapshot.Names.TryGetValue(snapNamesDictionary.Key, out var simNameIdentifier))
                        {
                            // The entry exists in the simulation, so it is no longer an orphan and
                            // has to earn its place through the checks below.
                            addResult = false;

                            // skip extra work below if no display options chosen
                            if (!isSpecificationMismatchOpted && !isValueMismatchOpted && !isIncludeCalculatedOpted)
                            {
                                continue;
                            }

                            var simVarDisplayValue = simulationSnapshot.Values[simNameIdentifier];
                            var simSpecified = simulationSnapshot.IsSpecifiedIdentifiers[simNameIdentifier];
                            compareResult.SimulationSpecification = simSpecified;

                            // Parameters are compared by value only; specification flags never put
                            // a parameter in the results.
                            if (snapshot.IsParameterIdentifiers[snapNameIdentifeir])
                            {
                                // The quick string check only decides whether a numeric compare is
                                // needed; the tolerance test inside may still reject it.
                                if (isValueMismatchOpted && snapVarDisplayValue != simVarDisplayValue)
                                {
                                    addResult = CreateCompareResultForParameter(tolerance, compareResult, snapVarDisplayValue, simVarDisplayValue, varParamName);

                                    if (addResult)
                                    {
                                        // A value difference is kept only for a writable parameter
                                        // that is, for globals, the first one registered under its
                                        // name.
                                        addResult = CanAddToResultsIfRootParameter(varParamName);
                                    }
                                }
                            }
                            else
                            {
                                // Skip additional work for anything that may match
                                if ((!simSpecified && !snapSpecified || isSpecificationMismatchOpted && !isValueMismatchOpted && simSpecified == snapSpecified) && !isIncludeCalculatedOpted)
                                {
                                    continue;
                                }

                                // When both the display strings and the flags match, no numeric
                                // compare is done and addResult stays false.
                                if (snapVarDisplayValue != simVarDisplayValue || simSpecified != snapSpecified)
                                {
                                    addResult = CreateCompareResultForVariable(tolerance, compareResult, snapVarDisplayValue, simVarDisplayValue, varParamName);
                                }

                                // The value and calculated filters reuse the tolerance result
                                // above, while the specification filter looks only at the flags.
                                // Evaluation stops at the first filter that passes.
                                addResult = CanAddToResultsIfValuesMismatchOpted(isValueMismatchOpted, addResult, varParamName)
                                            || CanAddToResultsIfSpecificationMismatchOpted(isSpecificationMismatchOpted, simSpecified, snapSpecified, varParamName)
                                            || CanAddToResultsIfCalculatedValuesMismatchOpted(isIncludeCalculatedOpted, simSpecified, snapSpecified, addResult, varParamName);
                            }
                        }

                        if (addResult)
                        {
                            results.Add(compareResult);
                        }
                    }
                }

                snapshot.ClearSnapshot();
                simulationSnapshot.ClearSnapshot();
            }

            // Null covers both a snapshot with no names and a compare that found nothing to
            // report.
            if (results == null || results.Count == 0)
            {
                return null;
            }

            return JsonConvert.SerializeObject(results);
        }

        private bool CanAddToResultsIfRootParameter(string paramName)
        {
            var param = simulation.MainFlowsheet().FindParameter(paramName);
            // Read-only parameters are never reported.
            var addResult = !((AbstractParameter)param).IsReadOnly;

            if (param.IsGlobal
                && simulation.GlobalsContainer.GlobalParametersRef.TryGetValue(param.Name, out var rootParams))
            {
                // GlobalParametersRef holds every parameter sharing a global name; only the first
                // one's full name, matched case-insensitively, counts as the root to report.
                addResult = addResult && string.Equals(paramName, rootParams[0].GetFullName(), StringComparison.OrdinalIgnoreCase);
            }

            return addResult;
        }

        private bool CanAddToResultsIfSpecificationMismatchOpted(bool isSpecificationMismatchOpted, bool simIsSpecified, bool snapIsSpecified, string variableName)
        {
            // Only a real difference in the specified flag counts, and the variable must then pass
            // the root check for specification changes.
            var addResult = isSpecificationMismatchOpted && simIsSpecified != snapIsSpecified;
            return addResult && CanAddToResultsIfRootVariableForSpecificationChanges(variableName);
        }

        private bool CanAddToResultsIfValuesMismatchOpted(bool isValueMismatchOpted, bool canAddResult, string variableName)
        {
            return isValueMismatchOpted && canAddResult && SnapshotUtility.CanAddToResultsIfRootVariableForValueChanges(variableName, simulation);
        }

        private bool CanAddToResultsIfCalculatedValuesMismatchOpted(bool isIncludeCalculatedOpted, bool simIsSpecified, bool snapIsSpecified, bool canAddResult, string variableName)
        {
            // Calculated means unspecified in both the snapshot and the simulation, and the
            // tolerance compare must still have found a difference.
            return isIncludeCalculatedOpted && !simIsSpecified && !snapIsSpecified && canAddResult && SnapshotUtility.CanAddToResultsIfRootVariableForValueChanges(variableName, simulation);
        }

        private bool CanAddToResultsIfRootVariableForSpecificationChanges(string variableName)
        {
            bool canAddToResult = true;

            var variable = simulation.MainFlowsheet().FindVariable(variableName);

            if (variable.HasConnectedVariables)
            {
                // A variable with no connected variables always passes. A connected one passes
                // only when its underlying variable is specified for the current simulation mode.
                canAddToResult = ((VariableWrapper)variable).VariableRef.IsSpecifiedOvDir(simulation.CurrentSimulationMode);
            }

            return canAddToResult;
        }

        /// <summary>
        /// Returns null when no snapshot has that name. The steps run in order: apply the chosen
        /// entries, solve, save, then compare, so the returned JSON shows what still differs after
        /// the solve. Only the compare at the end runs under the lock.
        /// </summary>
        public async Task<string> ApplySnapshot(string snapshotName, bool isSpecificationMismatchOpted, bool isValueMismatchOpted, bool isIncludeOrphansOpted, bool isIncludeCalculatedOpted, double tolerance, IReadOnlyCollection<string> selectedVariablesAndParameters)
        {
            var snapshot = simulation.FindSnapshot(snapshotName);

            if (snapshot != null)
            {
                snapshot.SnapshotCompareApply(selectedVariablesAndParameters, isSpecificationMismatchOpted, isValueMismatchOpted);
                solveAction(simulation);
                await simulation.Save(true).ConfigureAwait(false);
                return CompareSnapshot(snapshotName, isSpecificationMismatchOpted, isValueMismatchOpted, isIncludeOrphansOpted, isIncludeCalculatedOpted, tolerance);
            }
            return null;
        }

        private bool CreateCompareResultForParameter(double tolerance, SnapshotCompareResult compareResult, string snapVariableValue, string simVariableValue, string varParamName)
        {
            var addResult = false;

            var snapDisplayValue = snapVariableValue;
            var simDisplayValue = simVariableValue;

            // An unknown parameter leaves compareResult untouched and returns false.
            var param = simulation.MainFlowsheet().FindParameter(varParamName);
            if (param != null)
            {
                compareResult.Model = ((ModelKernel)param.Owner).ModelTypePrimaryKey?.LastName;

                var paramType = param.ParameterType;
                var paramDataType = (LmParameterDataType)param.GetParameterDataType();

                // Only Real and Integer parameters are compared numerically; every other data type
                // falls back to exact string comparison.
                if (paramDataType.Equals(LmParameterDataType.Real) || paramDataType.Equals(LmParameterDataType.Integer))
                {
                    string displayUnits = param.DisplayUnits;
                    string internalUnit = param.InternalUnit;
                    // A string that fails to parse leaves the value at 0.
                    double.TryParse(snapVariableValue, out var snapReal);
                    double.TryParse(simVariableValue, out var simReal);

                    // Both values are moved into internal units before the tolerance test. If
                    // either unit name is empty, the parsed values are compared as they are.
                    if (!string.IsNullOrEmpty(displayUnits) && !string.IsNullOrEmpty(internalUnit))
                    {
                        snapReal = UomConverter.Convert(displayUnits, internalUnit, snapReal, paramType);
                        simReal = UomConverter.Convert(displayUnits, internalUnit, simReal, paramType);
                    }
                    
                    if (HasDifferenceValue(snapReal, simReal, tolerance, out var percDifference))
                    {
                        // HasDifferenceValue returns a fraction, so 0.0198 is stored as 1.98.
                        compareResult.DifferenceValue = percDifference * 100;
                        addResult = true;
                    }

                    compareResult.SnapshotValue = snapReal.ToString(CultureInfo.InvariantCulture);
                    compareResult.SimulationValue = simReal.ToString(CultureInfo.InvariantCulture);

                    compareResult.Units = displayUnits;
                }
                else
                {
                    // String-compared parameters leave DifferenceValue null.
                    addResult = snapDisplayValue != simDisplayValue;
                    compareResult.SnapshotValue = snapDisplayValue;
                    compareResult.SimulationValue = simDisplayValue;
                }

            }

            return addResult;
        }

        /// <summary>
        /// Variables are always compared numerically. SnapshotValue, SimulationValue, Model and
        /// Units are filled whenever the variable is found, even when no difference is reported.
        /// </summary>
        private bool CreateCompareResultForVariable(double tolerance, SnapshotCompareResult compareResult, string snapVariableValue, string simVariableValue, string varParamName)
        {
            var addResult = false;

            var variable = simulation.MainFlowsheet().FindVariable(varParamName);
            if (variable != null)
            {
                var displayUnits = variable.DisplayUnits;
                var internalUnit = variable.InternalUnit;
                var varType = variable.VarType;

                double.TryParse(snapVariableValue, out var snapReal);
                double.TryParse(simVariableValue, out var simReal);

                if (!string.IsNullOrEmpty(displayUnits) && !string.IsNullOrEmpty(internalUnit))
                {
                    snapReal = UomConverter.Convert(displayUnits, internalUnit, snapReal, varType);
                    simReal = UomConverter.Convert(displayUnits, internalUnit, simReal, varType);
                }

                compareResult.SnapshotValue = snapReal.ToString(CultureInfo.InvariantCulture);
                compareResult.SimulationValue = simReal.ToString(CultureInfo.InvariantCulture);

                compareResult.Model = ((ModelKernel)variable.Owner).ModelTypePrimaryKey?.LastName;
                compareResult.Units = displayUnits;
                
                // For specification compare, account for tolerance but display difference as percentage
                if (HasDifferenceValue(snapReal, simReal, tolerance, out var percDifference))
                {
                    compareResult.DifferenceValue = percDifference * 100;
                    addResult = true;
                }
            }

            return addResult;
        }

        /// <summary>
        /// Returns the percentage difference value for two values. Comparison is subject to tolerance near zero
        /// </summary>
        private bool HasDifferenceValue(double snapVarDisplayValue, double simVarDisplayValue, double tolerance, out double percDifference)
        {
            // When both magnitudes are below tolerance, the absolute difference is used; otherwise
            // the difference is divided by the mean of the two values. With tolerance 0.01: 100
            // against 102 gives 2/101 ≈ 0.0198, reported. 0.001 against 0.004 gives an absolute
            // 0.003, not reported.
            percDifference = Math.Max(Math.Abs(snapVarDisplayValue), Math.Abs(simVarDisplayValue))
                            < tolerance ? Math.Abs(snapVarDisplayValue - simVarDisplayValue) : Math.Abs((simVarDisplayValue - snapVarDisplayValue) / ((simVarDisplayValue + snapVarDisplayValue) / 2));

            return percDifference > tolerance;
        }

        private static string GetArrayElementAndVarParamName(string simObjectName, out string arrayElementName)
        {
            var varParamName = simObjectName;
            arrayElementName = string.Empty;

            // SimObjectNameParser.GetElementName returns the element part and rewrites
            // varParamName through the ref argument; any other name comes back unchanged with an
            // empty element name.
            if (simObjectName.EndsWith(']'))
            {
                arrayElementName = SimObjectNameParser.GetElementName(simObjectName, ref varParamName);
            }

            return varParamName;
        }
    }
}
