using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A library object that simulations use (a fluid, curve or model type): it keeps the uses and
    /// tells them of its changes (<see cref="SimulationReferenceSupport"/>).
    /// </summary>
    public interface ISimulationReferenceSupport
    {
        void UpdateReference(SimulationReferenceSupport.PropagationReason reason, SimulationReferenceSupport.PropagationTarget targetType, long objectId = -1);

        void AddReferencedBy(long simId, long modelInstanceId, short paramIndex);

        void RemoveReferencedBy(long simId, long modelInstanceId, short paramIndex = -1);
    }
}
