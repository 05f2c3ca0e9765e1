/*
 * Declares loading and saving of help content for a model in a library; saving sends the content
 * bytes with a unit-of-work message.
 */
using System.Collections.Generic;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataAccess
{
    public interface IHelpDataAccess
    {
        void LoadHelp(string libraryName, string modelName);

        void SaveHelp(string libraryName, string modelName, IEnumerable<byte> content, Messages.UnitOfWorkMsg uow);
    }
}
