/*
 * Executes a direct-access Request against a SimSession and returns its Response asynchronously.
 */
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    public interface IDirectAccessManager
    {
        Task<Response> ExecuteRequest(Request request, SimSession simSession);
    }
}
