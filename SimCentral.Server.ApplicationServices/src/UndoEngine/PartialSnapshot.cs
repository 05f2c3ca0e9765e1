/*
 * Records and restores user-set state of a simulation around undo and redo. TakeSnapshot copies
 * user-set parameter values, user-set parameter and variable display units, and submodel
 * descriptions into four dictionaries keyed by name. RevertSnapshot walks the same structures and
 * writes back each entry whose key matches. ClearPartialSnapshot empties the dictionaries, and the
 * public getters hand out the live dictionaries rather than copies.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using NewCode;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Partial snapshot for stored undo/redo commands in MainFlowsheet. Each Changeset has a partial snapshot
    /// The information store in PartialSnapshot is:
    /// 1. Parameter names and values
    /// 2. Parameter display units
    /// 3. Variable display units
    /// 4. Model descriptions
    /// </summary>
    [DebuggerDisplay("{Name}={simulation.Name} PartialSnapshot")]
    public class PartialSnapshot
    {
        /// <summary>
        /// Fixed at construction and cast to NewCode.Simulation or ISimulationInternal as each step
        /// needs.
        /// </summary>
        private readonly ISimulation simulation;
        /// <summary>
        /// Keys are the owner's OriginalFullName, a dot and the member name, so owner Pump1 with
        /// parameter Speed is stored as Pump1.Speed. The two unit dictionaries use the same form.
        /// </summary>
        private readonly Dictionary<string, object> parametersValue = new Dictionary<string, object>();
        private readonly Dictionary<string, string> parametersUom = new Dictionary<string, string>();
        private readonly Dictionary<string, string> variablesUom = new Dictionary<string, string>();
        /// <summary>
        /// Keyed by each submodel's GetSubmodelFullName rather than the dotted form.
        /// </summary>
        private readonly Dictionary<string, string> modelDescription = new Dictionary<string, string>();

        internal PartialSnapshot(ISimulation simulation, string name)
        {
            // Both arguments are required; the name is used only for Name and the debugger
            // display.
            Extensions.ThrowIfNullArgument(simulation, nameof(simulation), string.Empty);
            Extensions.ThrowIfNullArgument(name, nameof(name), string.Empty);

            this.simulation = simulation;
            Name = name;
        }

        /// <summary>
        /// Gets <see cref="string"/> name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets to <see cref="Dictionary{String,T}"/> store parameter full names and their values
        /// </summary>
        public Dictionary<string, object> ParametersValue
        {
            get => parametersValue;
        }

        /// <summary>
        /// Gets to <see cref="Dictionary{String,T}"/> store parameter full names and their Unit Of Measures
        /// </summary>
        public Dictionary<string, string> ParametersUom
        {
            get => parametersUom;
        }

        /// <summary>
        /// Gets to <see cref="Dictionary{String,T}"/> store model description
        /// </summary>
        public Dictionary<string, string> ModelDescription
        {
            get => modelDescription;
        }

        /// <summary>
        /// Gets to <see cref="Dictionary{String,T}"/> store variable full names and their Unit Of Measures
        /// </summary>
        public Dictionary<string, string> VariablesUom
        {
            get => variablesUom;
        }

        /// <summary>
        /// Save selected UOM and parameter values before an undo/redo operation.
        /// </summary>
        internal void TakeSnapshot()
        {
            // Each step adds to the existing dictionaries, so call ClearPartialSnapshot before
            // reusing an instance.
            TakeSnapshotForParameters();
            TakeSnapshotForVariables();
            TakeSnapShotForModels();
        }

        private void TakeSnapShotForModels()
        {
            // The direct cast throws InvalidCastException if the simulation is not a
            // NewCode.Simulation.
            var models = ((NewCode.Simulation)simulation).Flowsheet.Model.Models;
            AssertUtilities.IsNotNull(models);

            int count = models.Count;
            for (int i = 0; i < count; i++)
            {
                var submodel = models[i];
                // Add throws on a duplicate key, so two submodels with the same full name, or a
                // second snapshot without clearing, stop the capture here.
                ModelDescription.Add(submodel.GetSubmodelFullName(), submodel.Description);
            }
        }

        private void TakeSnapshotForParameters()
        {
            var parameters = ((NewCode.Simulation)simulation).Flowsheet.Model.ParametersRecursive;
            AssertUtilities.IsNotNull(parameters);

            foreach (var param in parameters)
            {
                // Values are kept only for user-set parameters of a known data type. The unit
                // check below is separate, so a parameter can have its unit saved without its
                // value.
                if (param.IsSetByUser && param.LmParameterDataType != LmParameterDataType.Unknown)
                {
                    string name = param.Owner.OriginalFullName + "." + param.Name;
                    // The indexer overwrites, so a repeated name keeps the last value seen.
                    ParametersValue[name] = param.InstanceValue;
                }
                if(param.IsUomSetByUser)
                {
                    string name = param.Owner.OriginalFullName + "." + param.Name;
                    ParametersUom[name] = param.DisplayUnits;

                }
            }
        }

        private void TakeSnapshotForVariables()
        {
            var variableDictionary = (simulation as ISimulationInternal).PrimaryKeyVariableDictionary;
            foreach (var kv in variableDictionary)
            {
                ModelKernel owner = (ModelKernel)kv.Value.Item1;
                // Item1 is the owning kernel and Item2 the index into its variable array; the ref
                // binds to that array slot.
                ref Variable variable = ref owner.Variables.A[kv.Value.Item2];

                if (variable.IsUomSetByUser)
                {
                    string name = owner.OriginalFullName + "." + variable.Name;
                    // Unlike the parameter steps, this uses Add, which throws if two variables
                    // produce the same dotted name.
                    variablesUom.Add(name, variable.DisplayUnits);
                }
            }
        }

        /// <summary>
        /// Restore prior selected UOM and parameter values stored in this class
        /// </summary>
        internal void RevertSnapshot()
        {
            // Restores in the same order the snapshot was taken. Objects whose key was not
            // recorded keep their current state, and recorded keys that match no object are
            // ignored.
            RevertSnapshotForParameters();
            RevertSnapshotForVariables();
            RevertSnapshotForModels();
        }

        private void RevertSnapshotForModels()
        {
            var models = ((NewCode.Simulation)simulation).Flowsheet.Model.Models;

            int count = models.Count;
            for (int i = 0; i < count; i++)
            {
                var submodel = models[i];
                if (modelDescription.TryGetValue(submodel.GetSubmodelFullName(), out string value))
                {
                    submodel.Description = value;
                }
            }
        }

        private void RevertSnapshotForParameters()
        {
            var parameters = ((NewCode.Simulation)simulation).Flowsheet.Model.ParametersRecursive;
            int parameterCount = parameters.Count;
            for (int paramIndex = 0; paramIndex < parameterCount; paramIndex++)
            {
                var param = parameters[paramIndex];
                string name = param.Owner.OriginalFullName + "." + param.Name;

                if (parametersValue.TryGetValue(name, out object value))
                {
                    // Values go through UpdateInstanceValue with the simulation and owner rather
                    // than being assigned directly.
                    param.UpdateInstanceValue(value, (ISimulationInternal)simulation, (IModelInstance)param.Owner);
                }
                if(parametersUom.TryGetValue(name, out string uom))
                {
                    param.UpdateDisplayUnits(uom, true);
                }
            }
        }

        private void RevertSnapshotForVariables()
        {
            var variableDictionary = (simulation as ISimulationInternal).PrimaryKeyVariableDictionary;
            foreach (var kv in variableDictionary)
            {
                ModelKernel owner = (ModelKernel)kv.Value.Item1;
                // Because variable is a ref to the array slot, the assignments below change the
                // stored variable itself.
                ref Variable variable = ref owner.Variables.A[kv.Value.Item2];

                string name = owner.OriginalFullName + "." + variable.Name;
                if (variablesUom.TryGetValue(name, out var uom))
                {
                    variable.DisplayUnits = uom;
                    // Only user-set units were recorded, so the flag is set again and a later
                    // snapshot captures them once more.
                    variable.IsUomSetByUser = true;
                }
            }
        }

        /// <summary>
        /// Clear snapshot data stored in this instance
        /// </summary>
        public void ClearPartialSnapshot()
        {
            // Clearing keeps Name and the simulation, so the instance can take a fresh snapshot.
            parametersValue.Clear();
            parametersUom.Clear();
            variablesUom.Clear();
            modelDescription.Clear();
        }
    }
}
