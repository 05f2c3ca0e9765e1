namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>The editor's following of the simulation (the <c>ServerMonitoring</c> plug-in): its writer of graphical changes.</summary>
    public interface IServerMonitoring
    {
        IServerWriter Writer { get; }
    }
}
