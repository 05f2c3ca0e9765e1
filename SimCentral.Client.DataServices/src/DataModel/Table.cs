/*
 * Holds a flowsheet table's settings, and the data the server sends for it, as a bindable object.
 * A shared Marshaler copies incoming entity data onto the instance in ProcessEntity. Setting
 * TableDataJsonString parses the JSON into TableAggregateData and stamps LastRefresh. Edits
 * (adding or removing models and variable-parameters, cell values, titles, header renames) are
 * sent to the server as unit-of-work requests; none of these methods change the local collections.
 * TableModel and TableVariableParameter are the table's items, and each remembers its previous
 * sequence position whenever it is reordered.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using CommonConstants = SimCentral.Client.DataServices.Helpers.CommonConstants;

#endregion

namespace SimCentral.Client.DataServices.DataModel {
    #region table

    /// <summary>
    ///     Establish a table of the streams and non-streams in the simulation
    /// </summary> 
    [HelpReferenceMapping("Table", "#554584", "Tables")]
    public class Table : GraphicalObject, ITable {

        /// <summary>
        /// Static, so one Marshaler built for the Table type serves every instance; ProcessEntity
        /// uses it to copy entity-parser data onto this object.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof (Table));

        private string title;
        private string excludedVariablesParametersForExcelReport;
        private string tableRemovedRows;

        /// <summary>
        /// Raw JSON for the table body; it is the only source from which TableAggregateData is
        /// rebuilt.
        /// </summary>
        private string tableDataJsonString;
        private DateTime lastRefresh;
        /// <summary>
        /// Derived state: it is replaced by SetupTableData each time the JSON changes, not
        /// marshaled directly.
        /// </summary>
        private TableAggregateData tableAggregateData;


        /// <summary>
        ///     Constructor
        /// </summary>
        internal Table(IFlowsheet owner, string name, string type)
            : base(owner, name, type) 
        {}

        /// <summary>
        ///     Constructor
        /// </summary>
        public Table(IFlowsheet owner, string name)
            : this(owner, name, "Table") {
            // These getter-only collections are created only here, so an object built through the
            // internal constructor alone has both left null.
            TableVariableParameters = new ObservableRangeCollection<ITableVariableParameter>();
            TableModels = new ObservableRangeCollection<ITableModel>();
        }

        public override ISimObjectCollection OwnerCollection
        {
            // Owner is cast through object before IFlowsheet, and the table list is fetched from
            // the flowsheet on every read.
            get { return ((IFlowsheet)(object)Owner).GetTables(); }
        }

        [MarshalKey]
        public bool LayVariablesParametersAsRows { get; set; }
        public ObservableRangeCollection<ITableVariableParameter> TableVariableParameters { get; }
        public ObservableRangeCollection<ITableModel> TableModels { get; }
        public IList<string> VariableParameterNames { get; set; }

        /// <summary>
        ///     Title of the table
        /// </summary>
        [MarshalKey]
        public string Title {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        [MarshalKey]
        public string TableDataJsonString {
            get { return tableDataJsonString; }
            set {
                // Parsing and the refresh stamp happen only when SetProperty returns true, so the
                // JSON is not re-parsed when SetProperty reports no change.
                if (SetProperty(ref tableDataJsonString, value)) {
                    SetupTableData();
                }
            }
        }

        public DateTime LastRefresh
        {
            get { return lastRefresh; }
            set { SetProperty(ref lastRefresh, value); }
        }

        public TableAggregateData TableAggregateData
        {
            get { return tableAggregateData; }
            set { SetProperty(ref tableAggregateData, value); }
        }

        [MarshalKey]
        public string ExcludedVariablesParametersForExcelReport
        {
            get { return excludedVariablesParametersForExcelReport; }
            set { SetProperty(ref excludedVariablesParametersForExcelReport, value); }
        }

        [MarshalKey]
        public string TableRemovedRows
        {
            get { return tableRemovedRows; }
            set { SetProperty(ref tableRemovedRows, value); }
        }

        /// <summary>
        /// Method to update the title of the table to server.
        /// </summary>
        /// <param name="newTitle">string Set title representing title of the table to be configured.</param>
        /// <returns>value representing the status of the request</returns>
        public async Task<bool> UpdateTitle(string newTitle) 
        {   
            // The property name string "Title" selects what the server updates, and the server's
            // status is passed back unchanged; ConfigureAwait(false) lets the continuation run off
            // the caller's context.
            return  await UpdateValueOnServer("Title", newTitle).ConfigureAwait(false);
        }

        /// <summary>
        /// Set the time at which this table's data was last requested from NG.
        /// </summary>
        public void SetLastRefreshTime() {
            // Local time, not UTC; it is called after each parse of the table JSON.
            LastRefresh = DateTime.Now;
        }

        /// <summary>
        /// Request the server to add a new model after the given one.
        /// </summary>
        public async Task AddNewModel(ITableModel after)
        {
            // The anchor id is an empty string when after is null or its ObjectId is 0 or
            // negative. For example, an ObjectId of 42 becomes "42" and a null anchor becomes "".
            // Invariant culture keeps the digits free of locale formatting.
            var afterId = after != null && after.ObjectId > 0L
                              ? after.ObjectId.ToString(CultureInfo.InvariantCulture)
                              : string.Empty;
            await UowUtilities.RequestChangeViaUnitOfWork(this, "AddModelAfter", afterId);
        }

        /// <summary>
        /// Request the server to remove the given models.
        /// </summary>
        public async Task RequestDelete(IEnumerable<ITableModel> models)
        {
            // A null sequence and an empty one both raise ArgumentNullException, so callers must
            // pass at least one model.
            if (CollectionUtilities.IsNullOrEmpty(models))
            {
                throw new ArgumentNullException("models");
            }
            // Materialized once so the duplicate check and the id join read the same items without
            // enumerating the source twice.
            var modelList = models.ToList();
            if (CollectionUtilities.ContainsDuplicates(modelList))
            {
                throw new ArgumentException("models collection should not contains duplicated", "models");
            }
            // Ids are sent as one comma-separated string; models with ObjectIds 3 and 7 produce
            // "3,7".
            var ids = string.Join(",", modelList.Select(model => model.ObjectId));
            await UowUtilities.RequestChangeViaUnitOfWork(this, "RemoveModel", ids);
        }

        /// <summary>
        /// Request the server to remove the given variables and parameters.
        /// </summary>
        public async Task RequestDelete(IEnumerable<ITableVariableParameter> variableParameters)
        {
            // Same rules as the model overload: null or empty input throws ArgumentNullException,
            // and duplicates throw ArgumentException.
            if (CollectionUtilities.IsNullOrEmpty(variableParameters))
            {
                throw new ArgumentNullException("variableParameters");
            }
            var variableParameterList = variableParameters.ToList();
            if (CollectionUtilities.ContainsDuplicates(variableParameterList))
            {
                throw new ArgumentException("models collection should not contains duplicated", "variableParameters");
            }
            // Variable-parameters with ObjectIds 11 and 12 are sent as "11,12" with the change
            // name "RemoveVariableParameter".
            var ids = string.Join(",", variableParameterList.Select(variableParameter => variableParameter.ObjectId));
            await UowUtilities.RequestChangeViaUnitOfWork(this, "RemoveVariableParameter", ids);
        }

        /// <summary>
        /// Request the server to add a new variable or parameter after the given one.
        /// </summary>
        public async Task AddNewVariableParameters(ITableVariableParameter after)
        {
            var afterId = after != null && after.ObjectId > 0L
                              ? after.ObjectId.ToString(CultureInfo.InvariantCulture)
                              : string.Empty;
            // Same anchor rule as AddNewModel: an empty id is sent when there is no valid item to
            // insert after.
            await UowUtilities.RequestChangeViaUnitOfWork(this, "AddVariableParameterAfter", afterId);
        }

        /// <summary>
        /// Request the server to send the table data.
        /// </summary>
        public async Task SendRequestToServerToFetchTableData()
        {
            // The request carries no payload; only the change name "TableJsonData" tells the
            // server what is wanted.
            await UowUtilities.RequestChangeViaUnitOfWork(this, "TableJsonData", string.Empty);
        }

        #region SetupTableData

        public void ProcessEntity(EntityParser entityParser) 
        {
            // Copies the parsed entity's properties onto this instance; a changed
            // TableDataJsonString then triggers SetupTableData through its setter.
            Marshaler.UnmarshalIDataProperties(entityParser, this);
        }

        public void SetupTableData()
        {
            // A null or empty JSON string yields a fresh TableAggregateData instead of null;
            // otherwise Json.NET builds it from the string.
            TableAggregateData = string.IsNullOrEmpty(tableDataJsonString)
                                     ? new TableAggregateData()
                                     : JsonConvert.DeserializeObject<TableAggregateData>(tableDataJsonString);

            // Update the LastRefreshTime;
            SetLastRefreshTime();
        }

        public async Task UpdateTableCell(string cellId, string value) 
        {
            // The cell id goes under "VariableParamName" and the new text under "Value" in one
            // change item for this table.
            var strings = new Dictionary <string, string> {{"VariableParamName", cellId}, {"Value", value}};
            await UowUtilities.RequestChangeViaUnitOfWork(this, strings).ConfigureAwait(false);
        }

        //TFS -85430 - Enable paste of multiple cells of Static table -work around
        public async Task PasteTableCells(string cellId, string value)
        {
            // The paste is described by string keys: the grid type is fixed to "StaticTable",
            // cellId lists the selected names, and value holds the pasted values as CSV.
            var strings = new Dictionary<string, string> { { "GridType", "StaticTable" },{ "SelectedSimObjectNames", cellId }, { "PastedValuesCSV", value } };
            UnitOfWorkMsg uow = CreateUowMsg();
            // The dirty item is attached only when CreateUowMsg returned a message.
            if (uow != null)
            {
                var itemMsgForChange = UowUtilities.CreateItemMsgWithStrings(this, strings);
                uow.DirtyItems = new ItemMsg[] { itemMsgForChange };
            }
            if (ServerFactory.ClientDataModel !=null)
            {
                await ServerFactory.ClientDataAccess.PasteRecords(uow);
            }
        }

        /// <summary>
        /// cellId is the ObjectId of the header item being renamed, and itemType is copied into the
        /// message's ItemType.
        /// </summary>
        public async Task<bool> UpdateTableHeaderValue(long cellId, string newName, string itemType)
        {
            var strings = new Dictionary<string, string>
                          {
                              {"RenameTableItem", newName}
                          };

            ItemMsg item = GenerateItemMsgForConfigurationChange(strings, itemType, cellId);
            UnitOfWorkMsg uow = CreateUow(new List<ItemMsg> {item});
            // The single item is wrapped in a unit of work, and the server's success flag is
            // returned to the caller.
            return await RequestServerUpdate(uow).ConfigureAwait(false);
        }

        private static ItemMsg GenerateItemMsgForConfigurationChange(IDictionary<string, string> strings, string itemType, long cellId)
        {
            var item = new ItemMsg {ObjectId = cellId, ItemType = itemType};
            if (strings != null)
            {
                // Copying into a new Dictionary keeps later changes to the caller's dictionary out
                // of the message; a null dictionary leaves Strings unset.
                item.Strings = new Dictionary<string, string>(strings);
            }
            return item;
        }
        #endregion
    }

    #endregion

    #region TableModel

    /// <summary>
    /// One model entry of a table, identified by ObjectId, with a display name and an ordering
    /// position; each property change raises a change notification for binding.
    /// </summary>
    public class TableModel : NotificationObjectMapper, ITableModel {
        private int sequenceId;
        private string name;

        public TableModel(long objectId, string name) {
            ObjectId = objectId;
            Name = name;
            // -1 stands for no earlier position. It lasts only until SequenceId is first assigned,
            // which overwrites it with the previous value (0 at first).
            PrevSequenceId = -1;
        }


        public long ObjectId { get; set; }

        public string Name {
            get { return name; }
            set {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public int SequenceId {
            get { return sequenceId; }
            set {
                // The old value is saved before it is overwritten. Setting SequenceId to 2 and
                // then to 5 leaves PrevSequenceId at 0 and then at 2.
                PrevSequenceId = sequenceId;
                sequenceId = value;
                OnPropertyChanged("SequenceId");
            }
        }

        public CommonConstants.TableItemType ItemType {
            // Always TableModel, which tells models apart from variable-parameters where both are
            // handled as table items.
            get { return CommonConstants.TableItemType.TableModel; }
        }

        public int PrevSequenceId { get; set; }
    }

    #endregion

    #region TableVariableParameter

    /// <summary>
    /// One variable or parameter entry of a table, carrying a data type as well as an id, a name
    /// and a position; unlike TableModel, PrevSequenceId starts at 0 because the constructor does
    /// not set it.
    /// </summary>
    public class TableVariableParameter : NotificationObjectMapper, ITableVariableParameter {
        private int sequenceId;
        private string name;
        private string dataType;

        public TableVariableParameter(long objectId, string name, string dataType) {
            ObjectId = objectId;
            Name = name;
            DataType = dataType;
        }

        public long ObjectId { get; set; }

        public string Name {
            get { return name; }
            set {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string DataType {
            get { return dataType; }
            set {
                dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        public int SequenceId {
            get { return sequenceId; }
            set {
                // As in TableModel, the previous position is recorded before the new one is
                // stored, so the last move can be traced.
                PrevSequenceId = sequenceId;
                sequenceId = value;
                OnPropertyChanged("SequenceId");
            }
        }


        public CommonConstants.TableItemType ItemType {
            // Always TableVarParam, which tells these items apart from table models.
            get { return CommonConstants.TableItemType.TableVarParam; }
        }

        public int PrevSequenceId { get; set; }
    }

    #endregion
}
