using System;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Delegate to include status parameter out transaction
    /// </summary>
    public delegate Sim.ArchestrAResult GetStatusAction<T1, T2, T3>(out T1 value1, T2 value2, T3 value3);
}
