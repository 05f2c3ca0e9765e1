/*
 * Exposes an object's collected model errors through one read-only property.
 */
using Ixvoto.Utilities.Errors;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public interface IErrors
    {
        ModelErrorCollection ErrorList { get;  }
    }
}
