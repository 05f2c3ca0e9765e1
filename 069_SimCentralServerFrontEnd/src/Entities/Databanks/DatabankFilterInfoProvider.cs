using SimCentral.Server.FrontEnd.IBrowseImplementation;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;

namespace SimCentral.Server.FrontEnd.Entities.Databanks
{
    /// <summary>
    /// Declares the provider type for databank filters; it adds no members of its own.
    /// </summary>
    public class DatabankFilterInfoProvider : IFilterInfoProvider
    {
    }
}
