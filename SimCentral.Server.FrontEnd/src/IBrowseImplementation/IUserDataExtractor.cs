/*
 * Extracts a string of user data from a simulation object.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    public interface IUserDataExtractor
    {
        string Extract(ISimObject simObject);
    }
}
