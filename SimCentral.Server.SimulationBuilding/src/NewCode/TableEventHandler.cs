/*
 * Exported through MEF as a shared model event handler that keeps table entries in step with model
 * renames. Only OnModelRenamed does work. It scans every table of the simulation's main flowsheet
 * and, for each table model whose name equals the old name, asks the table manager to update that
 * item to the new name. The update is keyed by object id. Name matching is ordinal and therefore
 * case-sensitive. Every matching entry in every table is updated, not just the first one. The
 * table manager is injected lazily and resolved only on first use.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TableEventHandler : IModelEventHandler
    {
        /// <summary>
        /// Lazy so that the manager is resolved only when a rename first needs it.
        /// </summary>
        private readonly Lazy<ITableManager> tableManager;

        [ImportingConstructor]
        public TableEventHandler(Lazy<ITableManager> tableManager)
        {
            this.tableManager = tableManager;
        }

        public ITableManager TableManager => tableManager.Value;

        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels) { }
        public void OnInstantiate(IModelInstance modelInstance) { }
        public void OnModelCompiled(IModelInstance modelInstance) { }
        public void OnModelDelete(IModelInstance modelInstance) { }

        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            RenameModelInTable(oldName, modelInstance.Name, simulation.MainIFlowsheet);
        }

        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels) { }
        public void OnSimModeChanged(IModelInstance modelInstance) { }
        public void OnSimModeChanging(IModelInstance modelInstance) { }
        public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet fs) { }
        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex) { }
        public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId) { }
        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex) { }
        public void OnConditionUpdated(IModelInstance modelInstance, string conditionName) { }

        private void RenameModelInTable(string currentModelName, string newModelName, IFlowsheet fs)
        {
            foreach (var table in fs.Tables)
            {
                foreach (var model in table.TableModels.Where(tableModel => tableModel.Name.Equals(currentModelName, StringComparison.Ordinal)))
                {
                    // Updates by object id and item type, so the entry changes even though it was
                    // found by name.
                    TableManager.UpdateTableItem(table, model.ObjectId, TableItemType.Model, newModelName);
                }
            }
        }
    }
}
