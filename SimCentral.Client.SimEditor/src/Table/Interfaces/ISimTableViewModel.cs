using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.SimEditor.Table.Interfaces
{
    /// <summary>
    /// Simulation table view model interface.
    /// </summary>
    internal interface ISimTableViewModel
    {
        /// <summary>
        /// Table model.
        /// </summary>
        ITable Table { get; }
    }
}
