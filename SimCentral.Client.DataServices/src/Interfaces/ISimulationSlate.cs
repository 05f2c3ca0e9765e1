namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using DataModel;

    /// <summary>
    /// The ISimulationSlate interface.
    /// </summary>
    public interface ISimulationSlate
    {
        /// <summary>
        /// Gets the Slates.
        /// </summary>
        ObservableCollection<IUomSlate> Slates { get; }

        /// <summary>
        /// Gets the current slate full name.
        /// </summary>
        string CurrentSlateFullName { get; }

        /// <summary>
        /// Gets the current slate name.
        /// </summary>
        string CurrentSlateName { get; }

        /// <summary>
        /// Copies the slate.
        /// </summary>
        /// <param name="toSlate">To slate.</param>
        /// <param name="fromSlate">From slate.</param>
        /// <returns>True or false, to signify the success</returns>
        Task<bool> CopySlate(string toSlate, string fromSlate);
        
        /// <summary>
        /// Copies the slate to repository.
        /// </summary>
        /// <param name="fromSlate">From slate.</param>
        /// <param name="toSlate">To slate.</param>
        /// <returns>True or false if copy was successful.</returns>
        Task<bool> CopySlateToRepository(string fromSlate, string toSlate);

        /// <summary>
        /// Adds the slate.
        /// </summary>
        Task<bool> AddSlate();

        /// <summary>
        /// Renames the slate.
        /// </summary>
        /// <param name="slateName">Name of the slate.</param>
        /// <param name="newSlateName">New name of the slate.</param>
        /// <param name="clientId">client Id.</param>
        Task RenameSlate(string slateName, string newSlateName, string clientId);

        /// <summary>
        /// Updates the slate.
        /// </summary>
        /// <param name="slateOwner">The slate owner.</param>
        /// <param name="selectedSlate">The selected slate.</param>
        Task UpdateSlate(string slateOwner, string selectedSlate);

        /// <summary>
        /// Deletes the slate.
        /// </summary>
        /// <param name="slateName">Name of the slate.</param>
        Task<bool> DeleteSlate(string slateName);

        /// <summary>
        /// Update the slate info.
        /// </summary>
        /// <param name="slateInfo">The iuom slate.</param>
        Task<bool> UpdateSlateInfo(IUomSlate slateInfo);

        /// <summary>
        /// Update the slate pbasis info.
        /// </summary>
        /// <param name="slateName">The slate name.</param>
        /// <param name="unit">The unit to be changed.</param>
        Task<bool> UpdateSlatePBasisInfo(string slateName, string unit);

        /// <summary>
        /// Update the slate basis.
        /// </summary>
        /// <param name="slateName">The slate name.</param>
        /// <param name="propertyType">The basis (PBasisValue or AnnualBasisValue).</param>
        /// <param name="value">The basis value.</param>
        /// <param name="clientId">The variable basis client id.</param>
        Task<bool> UpdateSlateBasisValue(string slateName, string propertyType, double value, string clientId);

        /// <summary>
        /// Update the slate variable type.
        /// </summary>
        /// <param name="slateName">The slate name.</param>
        /// <param name="varType">The variable type (e.g temperature or pressure).</param>
        /// <param name="changedUnit">The changed unit.</param>
        Task<bool> UpdateSlateVariableType(string slateName, string varType, string changedUnit);

        /// <summary>
        /// Gets the current slate object.
        /// </summary>
        /// <returns>the iuom slate.</returns>
        IUomSlate GetCurrentSlate();

        /// <summary>
        /// Refresh the current value of variable based on slate
        /// </summary>
        void RefreshVariable();
    }
}
