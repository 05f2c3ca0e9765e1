namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The IProfileVariableItem interface.
    /// </summary>
    public interface IProfileVariableItem : ISimObject
    {
        /// <summary>
        /// Gets or sets the variable key for the profile variable item.
        /// </summary>
        string VariableKey { get; set; }

        /// <summary>
        /// Gets the parent profile item.
        /// </summary>
        IProfileItem Parent { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the variable key is valid or not.
        /// </summary>
        bool IsValidSimObject { get; set; }

        /// <summary>
        /// Gets or sets error message to display why the variable key is invalid.
        /// </summary>
        string ErrorMessage { get; set; }
    }
}
