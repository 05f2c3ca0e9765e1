namespace SimCentral.Client.DataServices.Interfaces
{
    using System;
    using System.Threading.Tasks;
    using SimCentral.Client.DataServices.DataModel;
    using Ixvoto.Utilities;

    /// <summary>
    /// The IStaticTable interface.
    /// </summary>
    public interface IStaticTable
    {
        /// <summary>
        /// Gets the LastRefresh.
        /// </summary>
        DateTime LastRefresh { get; }

        /// <summary>
        /// This is the property bound to the WebView2 component to render it.
        /// Update this value when a new value needs to be sent to the UI or
        /// when new data is received from the Server.
        /// </summary>
        string TableDataJsonString { get; }

        /// <summary>
        /// Gets the TableAggregateData.
        /// </summary>
        TableAggregateData TableAggregateData { get; }

        /// <summary>
        /// Handle the UI table cell update and send to server for update.
        /// </summary>
        /// <param name="cellId">The cellId.</param>
        /// <param name="value">The new value.</param>
        Task UpdateTableCell(string cellId, string value);

        /// <summary>
        /// Job to do when we need to paste a value in one or multiple cells.
        /// The actual pasting of table values is done by the UI. This function
        /// just triggers entrend events.
        /// </summary>
        /// <param name="cellId">Cell's id in "Row:Column" format.</param>
        /// <param name="value">The new value.</param>
        Task PasteTableCells(string cellId, string value);

        /// <summary>
        /// Update underlying table header value.
        /// </summary>
        /// <param name="cellId">The that's is updated with new value.</param>
        /// <param name="newName">The new value.</param>
        /// <param name="itemType">Indicates if value is a VarKey or a ParamKey.</param>
        Task<bool> UpdateTableHeaderValue(long cellId, string newName, string itemType);

        /// <summary>
        /// Make a request to the server to get the table data.
        /// </summary>
        Task SendRequestToServerToFetchTableData();

        /// <summary>
        ///  Fill in the UI with data on first initialization.
        /// </summary>
        void SetupTableData();

        /// <summary>
        /// Make the LastRefresh property is set when the table is refreshed.
        /// </summary>
        void SetLastRefreshTime();
    }
}
