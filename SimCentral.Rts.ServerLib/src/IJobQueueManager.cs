using System;
using SimCentral.Rts.ServerLib.RunInfo;

namespace SimCentral.Rts.ServerLib
{
    public interface IJobQueueManager : IDisposable
    {
        void Enqueue(params ScheduledRunInfo[] schRunInfos);
    }
}
