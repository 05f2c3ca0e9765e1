namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Base interface for the SimEditorPlugins which 
    /// want to participate in the events.
    /// </summary>
    public interface IPluginSimEditorEvent
    {
        /// <summary>
        /// Simulation Edtitor change notification
        /// </summary>
        void SimulationChanged();
    }
}
