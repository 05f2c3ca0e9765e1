using System.Collections.Generic;
using System.IO;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>A table of variables and parameters for one or more models.</summary>
    public interface ITable: ISimObject
    {
        /// <summary>
        /// When true, variables and parameters run down the rows and models across the columns;
        /// when false, the other way round.
        /// </summary>
        bool LayVariablesParametersAsRows { get; set; }

        string Title { get; set; }

        string ExcludedVariablesParametersForExcelReport { get; set; }

        /// <summary>
        /// Rows the user removed, held as one string; RemoveItemFromTableRemovedRows takes an entry
        /// out of it.
        /// </summary>
        string TableRemovedRows { get;  set; }

        IList<ITableVariableParameter> TableVariableParameters { get; }

        IList<ITableModel> TableModels { get; }

        /// <summary>
        /// Cached table JSON, rebuilt by GenerateTableJsonString after the table changes.
        /// </summary>
        string TableDataJsonString { get; set; }

        IList<ITableItem> GetTableItems(TableItemType itemType);

        void RemoveItem(ITableItem tableItem, TableItemType itemType);
        Dictionary<string, double> GetGraphicalDoubles();
        Dictionary<string, string> GetGraphicalStrings();
        void SetGraphicalDoubles(Dictionary<string, double> graphicalDoubles);
        void SetGraphicalStrings(Dictionary<string, string> graphicalStrings);
        /// <summary>
        /// Leaves out the entries named in ExcludedVariablesParametersForExcelReport; the caller
        /// disposes the returned stream.
        /// </summary>
        Stream GenerateExcelFile();
        void GenerateTableJsonString();
        void AddVariableParameter(string varParam);
        void RemoveItemFromTableRemovedRows(string varParamToBeRemoved);
    }

    /// <summary>A item in the table.</summary>
    public interface ITableItem
    {
        /// <summary>
        /// Stable identity of the item, used as the key when sequence ids and names are updated.
        /// </summary>
        long ObjectId { get; }

        string Name { get; set; }

        /// <summary>Order in the table.</summary>
        int SequenceId { get; set; }
    }

    /// <summary>Manager for the Table.</summary>
    public interface ITableManager
    {
        /// <summary>Auto-populate the Table using a type name. All instances of the type will be added.</summary>
        void AutoPopulateTable(ITable table, string typeName);

        /// <summary>Add a instance to the table.</summary>
        void AddInstance(ITable table, string instanceName);

        /// <summary>Add either a model or a row at the end or beginning.</summary>
        void InsertTableItem(ITable table, string insertAfterObjectId, TableItemType tableItemType);

        /// <summary>Remove a model or a row from the table.</summary>
        void RemoveInstance(ITable table, string removeModelObjectIds, TableItemType tableItemType);

        /// <summary>Update Table Model or Variable/Parameter order.</summary>
        void UpdateTableItemSequenceId(ITable table, TableItemType itemType, Dictionary<long, int> dataForSequenceIdUpdate);

        /// <summary>Update Table Model or Variable/Parameter name.</summary>
        void UpdateTableItem(ITable table, long tableItemId, TableItemType tableItemType, string name);

        /// <summary>Update Table Model Variable or Parameter. value can be a double or an enum.</summary>
        void UpdateTableModelVariableOrParameter(ITable table, string tableVariableParamName, string value, ISimulationInternal simulation);
    }

    /// <summary>A ITableItem that is a variable or a parameter.</summary>
    public interface ITableVariableParameter : ITableItem
    {
        string DataType { get; set; }
    }
}
