using global::Serilog.Core;

namespace SimCentral.Logging.Serilog
{
    public interface IEventSinkLogProducer : ILogEventSink
    {
    }
}
