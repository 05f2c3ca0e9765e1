namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    /// <summary>
    /// The ISimulationLibraries interface.
    /// </summary>
    public interface ISimulationLibraries
    {
        /// <summary>
        /// Gets or sets the missing model types.
        /// </summary>
        string MissingModelTypes { get; set; }
        
        /// <summary>
        /// Gets or sets the is all library available.
        /// </summary>
        /// <remarks>To be used in conjunction with missing libraries.</remarks>
        bool IsAllLibraryAvailable { get; set; }

        /// <summary>
        /// Gets the CustomLib.
        /// </summary>
        ILibrary CustomLib { get; }

        /// <summary>
        /// Gets the AvailableLibraries.
        /// </summary>
        ISet<string> AvailableLibraries { get; }

        /// <summary>
        /// Gets the Libraries.
        /// </summary>
        ObservableCollection<ILibrary> Libraries { get; }
    }
}
