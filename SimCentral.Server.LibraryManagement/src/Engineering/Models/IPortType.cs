using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// A port type or port declaration (<see cref="PortType"/>) as the library and the simulation
    /// builder see it.
    /// </summary>
    public interface IPortType : ILmModelBase, IPortDeclaration
    {
        LmModelBase.PortDeclarationConnectionsType PortDeclarationConnections { get; set; }

        IReadOnlyDictionary<long, ReferenceByType> ReferencedByList { get; }

        void AddReferencedBy(long objectId, ReferenceByType type);

        void RemoveReferencedBy(long objectId);
    }
}
