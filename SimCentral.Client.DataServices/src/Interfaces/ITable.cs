namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using DataModel;
    using IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using Ixvoto.Utilities;

    /// <summary>
    /// The ITable interface.
    /// </summary>
    public interface ITable : IStaticTable, IGraphicalObject
    {
        /// <summary>
        /// Gets the LayVariablesParametersAsRows.
        /// </summary>
        bool LayVariablesParametersAsRows { get; }

        /// <summary>
        /// Gets the collection of Variables/Parameters for aggregating Models.
        /// </summary>
        ObservableRangeCollection<ITableVariableParameter> TableVariableParameters { get; }

        /// <summary>
        /// Gets the collection of Models for aggregating Table Variables/Parameters associated with the collection of Table Variables/Parameters.
        /// </summary>
        ObservableRangeCollection<ITableModel> TableModels { get; }

        /// <summary>
        /// Process the edit labels being   received from the server
        /// </summary>
        /// <param name="entityParser">The entity parser containing the attribute</param>
        void ProcessEntity(EntityParser entityParser);

        /// <summary>
        /// Called when the associated <see cref="Table"/> model was cleaned up.
        /// </summary>
        void OnCleanupCalled();

        /// <summary>
        /// Gets the Title.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Gets the ExcludedVariablesParametersForExcelReport.
        /// </summary>
        /// <remarks>Semicolon separated keys of variables/parameters that should be excluded while creating excel document.</remarks>
        string ExcludedVariablesParametersForExcelReport { get; }

        /// <summary>
        /// Gets the TableRemovedRows.
        /// </summary>
        /// <remarks>Semicolon separated List of rows of variables/parameters that need to get removed on export table file.</remarks>
        string TableRemovedRows { get; }

        /// <summary>
        /// Adds the new model before the specified index on the model on the client, in the contents json string and on the server calls .
        /// </summary>
        /// <param name="after">The model to used to determine the insertion point. The new model being after the one passed in is inserted.</param>
        /// <returns>An awaitable task.</returns>
        Task AddNewModel(ITableModel after);

        /// <summary>
        /// Removes the requested simulation objects from the owning collection, and informs the server to remove these simulation objects and their associated entities (if any).
        /// </summary>
        /// <param name="models">The list of models to delete from the server and owner collections.</param>
        /// <returns><![CDATA[A task that returns a boolean flag indicating result of the delete.]]></returns>
        Task RequestDelete(IEnumerable<ITableModel> models);

        /// <summary>
        /// Removes the requested simulation objects from the owning collection, and informs the server to remove these simulation objects and their associated entities (if any).
        /// </summary>
        /// <param name="variableParameters">The list of variable parameters to delete from the server and owner collections.</param>
        /// <returns><![CDATA[A task that returns a boolean flag indicating result of the delete.]]></returns>
        Task RequestDelete(IEnumerable<ITableVariableParameter> variableParameters);

        /// <summary>
        /// Adds the new aggregate data variable/parameter before the specified index on the client and on the server.
        /// </summary>
        /// <param name="after">The model parameter/variable to used to determine the insertion point. The new aggregate data variable/parameter being after the one passed in is inserted.</param>
        /// <returns>An awaitable task.</returns>
        Task AddNewVariableParameters(ITableVariableParameter after);

        /// <summary>
        /// Update the title of the table.
        /// </summary>
        /// <param name="newTitle">The new title.</param>
        Task<bool> UpdateTitle(string newTitle);
    }
}
