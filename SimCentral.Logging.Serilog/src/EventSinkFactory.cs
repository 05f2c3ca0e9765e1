// Stand-in: the remote log pipeline (its log server and protocol) is not part of this tree, so no
// producer sink is made; callers then log to their own sinks only.
using System.Composition;

namespace SimCentral.Logging.Serilog
{
    [Export(typeof(IEventSinkFactory))]
    [Shared]
    public class EventSinkFactory : IEventSinkFactory
    {
        public IEventSinkLogProducer Create(string name) => null;
    }
}
