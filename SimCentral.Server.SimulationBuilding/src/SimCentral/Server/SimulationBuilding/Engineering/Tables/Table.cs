/*
 * Models a table item on a flowsheet that holds two lists of entries (variables/parameters and
 * models), layout and report settings kept as plain strings, and the last Excel export stream.
 * Every constructor runs Initialize, so each table starts with both lists empty and the row layout
 * flag set. Canvas values are kept in a graphical object keyed "ParentCanvas", which is created on
 * the first non-empty write; each such write bumps Revision. Building the Excel stream and the
 * JSON string is handed to TableExcelGenerator and TableManager, each of which receives this
 * table.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Tables
{
    [DebuggerDisplay("{Name} Table")]
    public class Table : GraphicalContainer, ITable
    {
        /// <summary>
        /// The table owns this stream and disposes it on the next GenerateExcelFile call, so a
        /// caller must finish reading one export before asking for another.
        /// </summary>
        private Stream cachedExcelFileStream;

        internal Table(IFlowsheet owner, string name, SimObject.ItemTypes type) :
            base(owner, name, type)
        {
            Initialize();
        }

        internal Table(
            IFlowsheet owner,
            string name,
            LibraryManagement.Engineering.Graphical.GraphicalContainer source,
            SimObject.ItemTypes type) : base(owner, name, source, type)
        {
            Initialize();
        }

        internal Table(
            IFlowsheet owner,
            string name,
            Graphical.GraphicalContainer source,
            SimObject.ItemTypes type) : base(owner, name, source, type)
        {
            Initialize();
        }

        public Table(IFlowsheet owner, string name)
                : base(owner, name, SimObject.ItemTypes.Table)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.LayVariablesParametersAsRows = true;
            // The lists must be List<T> instances, because CopyItem casts them back to List<T> to
            // call AddRange; any other IList type would make that cast throw.
            TableVariableParameters = new List<ITableVariableParameter>();
            TableModels = new List<ITableModel>();
        }

        public bool LayVariablesParametersAsRows { get; set; }

        public string Title { get; set; }

        public string TableDataJsonString { get; set; }

        public string ExcludedVariablesParametersForExcelReport { get; set; }

        public string TableRemovedRows { get; set; }

        public IList<ITableVariableParameter> TableVariableParameters { get; private set; }

        public IList<ITableModel> TableModels { get; private set; }

        /// <summary>
        /// Returns a new list built from the matching collection. Adding to or removing from the
        /// result leaves the table unchanged, and any item type other than Model gives the
        /// variable/parameter list.
        /// </summary>
        public IList<ITableItem> GetTableItems(TableItemType itemType)
        {
            if (itemType == TableItemType.Model)
            {
                return TableModels.ToList<ITableItem>();
            }

            return TableVariableParameters.ToList<ITableItem>();
        }

        /// <summary>
        /// The cast follows itemType, not the item's real type, so an item that does not match
        /// itemType throws InvalidCastException; an item that is not in the list is ignored.
        /// </summary>
        public void RemoveItem(ITableItem tableItem, TableItemType itemType )
        {
            if (itemType == TableItemType.Model)
            {
                TableModels.Remove((ITableModel)tableItem);
            }
            else
            {
                TableVariableParameters.Remove((ITableVariableParameter)tableItem);
            }
        }

        public Dictionary<string, double> GetGraphicalDoubles()
        {
            var tableGraphicalDetails = GetGraphicalObject("ParentCanvas");
            // No "ParentCanvas" object exists until a Set call has supplied at least one value, so
            // callers must handle null here.
            if (tableGraphicalDetails == null)
            {
                return null;
            }

            return tableGraphicalDetails.DoublesDictionary;
        }

        public Dictionary<string, string> GetGraphicalStrings()
        {
            var tableGraphicalDetails = GetGraphicalObject("ParentCanvas");
            if (tableGraphicalDetails == null)
            {
                return null;
            }

            return tableGraphicalDetails.StringsDictionary;
        }

        public void SetGraphicalDoubles(Dictionary<string, double> graphicalDoubles)
        {
            // The dictionary must not be null. An empty one does nothing: no graphical object is
            // added and Revision stays the same.
            if (graphicalDoubles.Count > 0)
            {
                var tableGraphicalDetails = GetGraphicalObject("ParentCanvas") ??
                                            AddGraphicalObject("ParentCanvas");

                tableGraphicalDetails.UpdateDoubles(graphicalDoubles);
                // Revision goes up once per call, however many entries were updated.
                Revision++;
            }
        }

        public void SetGraphicalStrings(Dictionary<string, string> graphicalStrings)
        {
            if (graphicalStrings.Count > 0)
            {
                var tableGraphicalDetails = GetGraphicalObject("ParentCanvas") ??
                                            AddGraphicalObject("ParentCanvas");

                tableGraphicalDetails.UpdateStrings(graphicalStrings);
                Revision++;
            }
        }

        public Stream GenerateExcelFile()
        {
            if (cachedExcelFileStream != null)
            {
                cachedExcelFileStream.Dispose();
                cachedExcelFileStream = null;
            }

            // The generator is created and disposed within this call; only the stream it returns
            // is kept.
            using (var excelGenerator = new TableExcelGenerator(this))
            {
                cachedExcelFileStream = excelGenerator.GenerateTableExcel();
            }

            return cachedExcelFileStream;
        }

        public void AddVariableParameter(string varParam)
        {
            // The return value is discarded, so any change to this table comes from inside
            // TableManager.GetVariableParameter.
            TableManager.GetVariableParameter(this, varParam);
        }

        public void RemoveItemFromTableRemovedRows(string varParamToBeRemoved)
        {
            if (!string.IsNullOrEmpty(this.TableRemovedRows))
            {
                // Example: "A, b ,C" with "B" splits and trims to [A, b, C]. The case-insensitive
                // match "b" is removed, and the text becomes "A,C". Only the first match is
                // removed, and the remaining entries are written back trimmed and joined without
                // spaces.
                var values = this.TableRemovedRows.Split(',').Select(p => p.Trim()).ToList();
                var valueToBeRemoved = values.FirstOrDefault(a => a.Equals(varParamToBeRemoved, System.StringComparison.OrdinalIgnoreCase));

                if (valueToBeRemoved != null)
                {
                    values.Remove(valueToBeRemoved);
                    this.TableRemovedRows = string.Join(",", values);
                }
            }
        }

        public void GenerateTableJsonString()
        {
            TableManager.GenerateTableJsonString(this);
        }

        /// <summary>
        /// A copy shows the same variables, parameters and models, laid out the same way.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // This method sets only the layout flag and the two lists. The lists receive the same
            // item references as this table, so both tables share those item objects.
            var copy = new Table((IFlowsheet)parent, newName, this, ItemType)
            {
                LayVariablesParametersAsRows = this.LayVariablesParametersAsRows,
            };
            ((List<ITableVariableParameter>)copy.TableVariableParameters).AddRange(this.TableVariableParameters);
            ((List<ITableModel>)copy.TableModels).AddRange(this.TableModels);
            return copy;
        }

        /// <summary>The simulation the table's flowsheet belongs to.</summary>
        public Simulations.ISimulation Simulation => (Simulations.ISimulation)this.TopObject;
    }
}
