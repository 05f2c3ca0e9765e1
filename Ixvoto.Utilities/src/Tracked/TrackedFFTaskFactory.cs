/*
 * Task factory whose pending ids go to a MonitoredCollection labelled PendingFFTaskCount.
 */
namespace Ixvoto.Utilities.Tracked
{
    public class TrackedFFTaskFactory : TrackedTaskFactorySystem
    {
        public TrackedFFTaskFactory() : base(new MonitoredCollection<int>("PendingFFTaskCount"))
        {}
    }
}
