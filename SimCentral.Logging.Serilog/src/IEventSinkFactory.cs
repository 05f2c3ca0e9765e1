namespace SimCentral.Logging.Serilog
{
    /// <summary>
    /// Makes the extra Serilog sink that feeds a process's (or a sequence's) log events to the
    /// remote log pipeline; null means there is none.
    /// </summary>
    public interface IEventSinkFactory
    {
        IEventSinkLogProducer Create(string name);
    }
}
