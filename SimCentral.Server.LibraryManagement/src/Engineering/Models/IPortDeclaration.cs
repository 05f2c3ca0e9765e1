using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// A port declared in a model type, as the library visitors see it.
    /// </summary>
    public interface IPortDeclaration : ISimObject
    {
    }
}
