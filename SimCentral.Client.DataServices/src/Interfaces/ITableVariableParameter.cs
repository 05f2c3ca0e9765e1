namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The ITableVariableParameter interface.
    /// </summary>
    public interface ITableVariableParameter : ITableItem
    {
        /// <summary>
        /// Gets or sets the DataType.
        /// </summary>
        string DataType { get; set; }
    }
}
