/*
 * Applies a ChangeTableData payload to a table on the simulation's main flowsheet. Title,
 * excluded-report variables, removed rows and graphical strings are applied independently, each
 * whenever it is supplied. After that, an else-if chain runs at most one structural action:
 * auto-populate, add model, remove items, insert item, refresh JSON, change a variable or
 * parameter value, or rename. Any payload that finds its table ends with a simulation save and a
 * raised simulation revision. TriggerSaveAnalyzeAndSolve is also public for re-solving a
 * simulation.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.Entities.Table.UOW
{
    [ExportUOWPayloadRunner(typeof(ChangeTableData))]
    public class ChangeTableDataRunner : UOWPayloadRunner<ChangeTableData>
    {
        private readonly Lazy<ITableManager> tableManager;

        [ImportingConstructor]
        public ChangeTableDataRunner(Lazy<ITableManager> tableManager)
        {
            this.tableManager = tableManager;
        }

        public ITableManager TableManager => tableManager.Value;

        protected override Task<global::Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(
            UnitOfWorkMsg work, int sessionId,
            SimCentral.Server.SimulationBuilding.Managers.ISimulationManager simulationManager, ChangeTableData changeTableData, bool canTrackUndoRedo = false)
        {
            var simulation = simulationManager.FindSimulation(changeTableData.SimulationName);           
            var table = ((IFlowsheet)simulation.MainFlowsheet).GetTable(changeTableData.TableName);

            // If no table has that name, nothing changes and the method returns null instead of a
            // save task.
            if (table != null)
            {                
                // Each simple property change raises the table revision by one on its own, so a
                // payload with both a title and excluded variables raises it by two.
                if (changeTableData.Title != null)
                {
                    table.Title = changeTableData.Title;
                    table.Revision++;
                }
                if (changeTableData.ExcludedVariablesParametersForExcelReport != null)
                {
                    table.ExcludedVariablesParametersForExcelReport = changeTableData.ExcludedVariablesParametersForExcelReport;
                    table.Revision++;
                }
                // Removed rows are stored as a comma-separated name list. For example, old "A, B,
                // C" and new "B" gives A and C as dropped from the list, and each is restored with
                // AddVariableParameter. Names are trimmed and empty entries skipped when
                // comparing, but the new string is stored exactly as sent.
                if (changeTableData.TableRemovedRows != null)
                {
                    //Restore variable parameter and remove it from TableRemovedRows
                    var oldTableRemovedRows = table.TableRemovedRows != null ? table.TableRemovedRows.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToList() : new List<string>();
                    var newTableRemovedRows = changeTableData.TableRemovedRows.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim()).ToList(); 
                    table.TableRemovedRows = changeTableData.TableRemovedRows;
                    foreach (var varParamName in oldTableRemovedRows.Except(newTableRemovedRows))
                    {
                        table.AddVariableParameter(varParamName);
                    }
                    table.GenerateTableJsonString();
                    table.Revision++;
                }                
                var dict = table.GetGraphicalStrings();
                // Graphical strings are written only when they differ from the table's current
                // ones, which avoids a needless change on the table.
                if (UpdateUoWProcessor.IsChangedStrings(changeTableData.StringProperties, dict))
                {
                    table.SetGraphicalStrings(changeTableData.StringProperties);
                }
                // Only the first matching branch runs. For example, a payload with both
                // AddModelName and RemovedItemIds only adds the model. An empty string counts as
                // unset for the name and id fields.
                if (!string.IsNullOrEmpty(changeTableData.AutoPopulateTypeName))
                {
                    TableManager.AutoPopulateTable(table, changeTableData.AutoPopulateTypeName);
                }
                else if (!string.IsNullOrEmpty(changeTableData.AddModelName))
                {
                    TableManager.AddInstance(table, changeTableData.AddModelName);
                }
                else if (!string.IsNullOrEmpty(changeTableData.RemovedItemIds))
                {
                    TableManager.RemoveInstance(table, changeTableData.RemovedItemIds, changeTableData.TableItemType);
                }
                else if (!string.IsNullOrEmpty(changeTableData.AddItemAfterObjectId))
                {
                    TableManager.InsertTableItem(table, changeTableData.AddItemAfterObjectId, changeTableData.TableItemType);
                }
                else if (changeTableData.RefreshTableJsonData)
                {
                    table.GenerateTableJsonString();
                    table.Revision++;
                }
                else if (changeTableData.VariableParamName != null)
                {
                    ((ISimulationInternal)simulation).UndoRedoService.TrackTableModelVariableParameterChange(work, ((ISimulationInternal)simulation).MainIFlowsheet,false);
                    // The value change sits between the undo service's start of tracking and
                    // CommitTrackChanges, so it is recorded for undo and redo.
                    TableManager.UpdateTableModelVariableOrParameter(table, changeTableData.VariableParamName,changeTableData.Value, (ISimulationInternal)simulation);                                        
                    ((ISimulationInternal)simulation).UndoRedoService.CommitTrackChanges();
                    // Stops integration, forces re-analysis and solves before the table JSON is
                    // regenerated. The save task from this call is not awaited here, and another
                    // save follows at the end of the method.
                    TriggerSaveAnalyzeAndSolve(simulation);
                    table.GenerateTableJsonString();
                    table.Revision++;
                }
                else if (changeTableData.UserName != null)
                {
                    // UserName holds "old.new"; for example "T1.T2" renames T1 to T2. A value with
                    // no dot throws IndexOutOfRangeException, and only the first two parts are
                    // used when there are more dots.
                    var row = changeTableData.UserName.Split(new char[] { '.' });
                    var oldName = row[0];
                    var newName = row[1];
                    ((SimCentral.Server.SimulationBuilding.Engineering.Models.IInternalFlowsheet)((ISimulationInternal)simulation).MainIFlowsheet).RenameGraphicalObject(oldName, newName);                    
                    table.Revision++;
                }                
                var saving = ((ISimulationInternal)simulation).Save();                
                simulation.Revision++;
                return saving;
            }

            return null;
        }

        /// <summary>
        /// Stops integration, marks the solver simulation as needing flattening and analysis, runs
        /// analyze-and-solve, then starts a save with the true flag and returns its task.
        /// </summary>
        public static Task<global::Ixvoto.Utilities.Saving.Saved> TriggerSaveAnalyzeAndSolve(ISimulation simulation)
        {
            simulation.StopIntegrating();
            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsAnalyzing = true;           
            simulation.AnalyzeAndSolveSimulation();
            return ((ISimulationInternal)simulation).Save(true);            
        }
    }
}
