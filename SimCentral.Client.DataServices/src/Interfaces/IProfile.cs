namespace SimCentral.Client.DataServices.Interfaces
{
    using SimCentral.Client.DataServices.DataModel;
    using System.Collections.Generic;

    /// <summary>
    /// The IProfile interface.
    /// </summary>
    public interface IProfile : IPlot
    {
        /// <summary>
        /// Gets ProfileItems.
        /// </summary>
        SimObjectCollection<IProfileItem> ProfileItems { get; }

        /// <summary>
        /// Invokes the methods to create a new profile item.
        /// </summary>
        /// <param name="seriesColor">Color string of profile item.</param>
        void CreateNewProfileItemOnServer(string seriesColor);

        /// <summary>
        /// Delete profile item(s).
        /// </summary>
        /// <param name="profileItemNames">Profile item names.</param>
        void DeleteProfileItemsOnServer(IEnumerable<string> profileItemNames);

        /// <summary>
        /// Refreshes the plot data.
        /// </summary>
        void RefreshPlotData();

        /// <summary>
        /// Invokes the methods to create a new variable item.
        /// </summary>
        /// <param name="variableKey">variableKey.</param>
        void CreateVariableItemOnServer(string variableKey);
    }
}
