using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    /// <summary>
    /// Taking the record from the simulation's variables and parameters, and putting the simulation
    /// back to it. A variable's row holds its value (internal units, invariant culture), whether the
    /// user set it, its specification in the snapshot's mode and its spec set; an array variable has
    /// one row per element ("Model.x[Water]"). A parameter's row holds its instance value.
    /// </summary>
    public partial class Snapshot
    {
        private ISimulation Simulation => (ISimulation)this.Owner;

        /// <summary>
        /// Records the simulation's current values and specifications; a snapshot taken in dynamics
        /// also stands for the data history the simulation keeps with it.
        /// </summary>
        public void TakeSnapshot()
        {
            this.TakeSnapshotWithoutHistory();
            this.HasHistory = this.SimulationMode == SimulationMode.Dynamics;
        }

        /// <summary>Records the simulation's current values and specifications.</summary>
        public void TakeSnapshotWithoutHistory()
        {
            SimulationMode mode = this.Simulation.CurrentSimulationMode;
            this.SimulationMode = mode;
            this.InitializeSnapshotStructure();
            foreach (IVariableInstance variable in this.Simulation.FlowsheetVariables)
            {
                string name = FullName(variable);
                if (variable.IsScalar)
                {
                    this.AddRow(name, Format(variable.Value), false, variable.IsSetByUser, variable.IsSpecifiedInMode(mode), variable.IsSpecifiedOverriddenInMode(mode), variable.GetSpecSetInMode(mode));
                    continue;
                }

                foreach (IVariableData element in variable.VariableDataList)
                {
                    this.AddRow(name + "[" + element.ComponentName + "]", Format(element.Value), false, element.IsSetByUser, element.IsSpecifiedInMode(mode), element.IsSpecifiedOverriddenInMode(mode), element.GetSpecSetInMode(mode));
                }
            }

            foreach (IParameterInstance parameter in this.Simulation.FlowsheetParameters.Where(p => p.IsScalar))
            {
                this.AddRow(parameter.GetFullName(), Convert.ToString(parameter.InstanceValue, CultureInfo.InvariantCulture), true, parameter.IsSetByUser, false, false, -1);
            }

            this.CacheDataInTempFile();
        }

        /// <summary>
        /// Puts the recorded values and specifications back. Invariant variables and invariant
        /// parameters come back only with the invariant data; other parameters only when asked for,
        /// the revertible ones on their own.
        /// </summary>
        public void RevertSnapshot(bool isInvariantDataIncluded = true, bool isNotInvariantParameterIncluded = false, bool isRevertibleParameterIncluded = false)
        {
            this.Apply(
                variable => isInvariantDataIncluded || !variable.IsInvariant,
                parameter => parameter.InvariantType == InvariantType.Invariant ? isInvariantDataIncluded
                    : parameter.InvariantType == InvariantType.Revertible ? isRevertibleParameterIncluded : isNotInvariantParameterIncluded,
                true,
                true,
                true);
        }

        /// <summary>Puts every recorded value and specification back.</summary>
        public void ResetSnapshot(bool setVariableStale = true)
        {
            this.RevertSnapshot(true, true, true);
            if (setVariableStale)
            {
                this.SetAllCalculatedVariablesStale();
            }
        }

        /// <summary>Undoes the changes made since the snapshot was taken.</summary>
        public void RevertUpdates(bool setVariableStale = true)
        {
            this.ResetSnapshot(setVariableStale);
        }

        /// <summary>
        /// Puts back what the flags ask for: RealParameters, Specifications, SpecifiedValues,
        /// CalculatedValues and InvariantData (a missing flag counts as false).
        /// </summary>
        public void RevertSpecialConditions(IReadOnlyDictionary<string, bool> revertFlags)
        {
            bool Flag(string key) => revertFlags != null && revertFlags.TryGetValue(key, out bool value) && value;
            bool invariantData = Flag("InvariantData");
            this.Apply(
                variable => invariantData || !variable.IsInvariant,
                parameter => Flag("RealParameters") && parameter.LmParameterDataType == LmParameterDataType.RealParameter
                    && (invariantData || parameter.InvariantType != InvariantType.Invariant),
                Flag("Specifications"),
                Flag("SpecifiedValues"),
                Flag("CalculatedValues"));
        }

        /// <summary>Marks every calculated (not specified) variable as stale until the next solve.</summary>
        public void SetAllCalculatedVariablesStale()
        {
            SimulationMode mode = this.Simulation.CurrentSimulationMode;
            foreach (IVariableInstance variable in this.Simulation.FlowsheetVariables.Where(v => !v.IsSpecifiedInMode(mode)))
            {
                variable.SetSolvedStatusOnAllElements(SolvedStatusReason.Stale);
            }
        }

        /// <summary>Carries out the action the options name: IsRevert, IsReset or IsSpecialRevert.</summary>
        public void ApplySnapshot(IReadOnlyDictionary<string, bool> options)
        {
            bool Flag(string key) => options != null && options.TryGetValue(key, out bool value) && value;
            if (Flag("IsRevert"))
            {
                this.RevertSnapshot();
            }
            else if (Flag("IsReset"))
            {
                this.ResetSnapshot();
            }
            else if (Flag("IsSpecialRevert"))
            {
                this.RevertSpecialConditions(options);
            }
        }

        /// <summary>
        /// A snapshot's action sent by the client as flags (overwrite with the current values, or
        /// revert, reset or special revert the simulation to it).
        /// </summary>
        public Task<Saved> UpdateFromUnitOfWorkDirtyItems(ref ItemMsg itemMsg)
        {
            IReadOnlyDictionary<string, bool> flags = itemMsg?.Bools ?? new Dictionary<string, bool>();
            if (flags.TryGetValue("IsOverwriteSnapshotWithHistory", out bool withHistory) && withHistory)
            {
                this.TakeSnapshot();
            }
            else if (flags.TryGetValue("IsOverwriteSnapshot", out bool overwrite) && overwrite)
            {
                this.TakeSnapshotWithoutHistory();
            }
            else
            {
                this.ApplySnapshot(flags);
            }

            return Task.FromResult(Saved.Done);
        }

        /// <summary>
        /// Puts back only the named variables and parameters (as the snapshot comparison lists
        /// them): their specifications and/or their values.
        /// </summary>
        public void SnapshotCompareApply(IReadOnlyCollection<string> selectedVariablesAndParameters, bool isSpecificationMismatchOpted, bool isValueMismatchOpted)
        {
            var selected = new HashSet<string>(selectedVariablesAndParameters ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            this.Apply(_ => true, _ => isValueMismatchOpted, isSpecificationMismatchOpted, isValueMismatchOpted, isValueMismatchOpted, selected.Contains);
        }

        private void Apply(Func<IVariableInstance, bool> includeVariable, Func<IParameterInstance, bool> includeParameter, bool specifications, bool specifiedValues, bool calculatedValues, Func<string, bool> includeName = null)
        {
            this.LoadContentFromFormatedData();
            ISimulation simulation = this.Simulation;
            SimulationMode mode = simulation.CurrentSimulationMode;
            foreach (IVariableInstance variable in simulation.FlowsheetVariables.Where(includeVariable))
            {
                string name = FullName(variable);
                if (variable.IsScalar)
                {
                    this.ApplyVariableRow(simulation, variable, name, null, mode, specifications, specifiedValues, calculatedValues, includeName);
                    continue;
                }

                foreach (IVariableData element in variable.VariableDataList.ToList())
                {
                    this.ApplyVariableRow(simulation, variable, name + "[" + element.ComponentName + "]", element.ComponentName, mode, specifications, specifiedValues, calculatedValues, includeName);
                }
            }

            foreach (IParameterInstance parameter in simulation.FlowsheetParameters.Where(p => p.IsScalar && includeParameter(p)))
            {
                string name = parameter.GetFullName();
                int row = this.LookupName(name);
                if (row >= 0 && this.IsParameterIdentifiers[row] && (includeName == null || includeName(name))
                    && !string.Equals(Convert.ToString(parameter.InstanceValue, CultureInfo.InvariantCulture), this.Values[row], StringComparison.Ordinal))
                {
                    parameter.UpdateInstanceValue(this.Values[row], (ISimulationInternal)simulation, parameter.Owner as IModelInstance);
                }
            }

            // The flattened model holds the values it was made with: the next solve makes it again
            // from the ones put back, analyses and solves it.
            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsAnalyzing = true;
        }

        private void ApplyVariableRow(ISimulation simulation, IVariableInstance variable, string name, string elementName, SimulationMode mode, bool specifications, bool specifiedValues, bool calculatedValues, Func<string, bool> includeName)
        {
            int row = this.LookupName(name);
            if (row < 0 || this.IsParameterIdentifiers[row] || (includeName != null && !includeName(name))
                || !double.TryParse(this.Values[row], NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                return;
            }

            bool isSpecified = this.IsSpecifiedIdentifiers[row];
            if (specifications)
            {
                variable.UpdateIsSpecifiedInMode(mode, isSpecified, elementName, (ISimulationInternal)simulation);
                if (elementName == null && this.SpecSetIdentifiers[row] >= 0)
                {
                    variable.SetSpecSetInMode(mode, this.SpecSetIdentifiers[row]);
                }
            }

            if (isSpecified || this.IsSetByUserIdentifiers[row])
            {
                if (specifiedValues)
                {
                    variable.UpdateValue(value, this.IsSetByUserIdentifiers[row], mode, elementName);
                }
            }
            else if (calculatedValues)
            {
                (elementName == null ? variable.VarData : variable.GetArrayElement(elementName))?.SolverSetValue(value);
            }
        }

        /// <summary>The variable's name below the main flowsheet ("Model.Submodel.x").</summary>
        private static string FullName(ISimObject item)
        {
            string owner = (item.Owner as ModelKernel)?.GetSubmodelFullName();
            return string.IsNullOrEmpty(owner) ? item.Name : owner + "." + item.Name;
        }

        private static string Format(double value)
        {
            return value.ToString("R", CultureInfo.InvariantCulture);
        }
    }
}
