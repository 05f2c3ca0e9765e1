/*
 * Hands a Task to an implementation through a single Queue method.
 */
using System.Threading.Tasks;

namespace SimCentral.Server.FrontEnd.Commands.Utilities
{
    public interface ITaskStarter
    {
        void Queue(Task task);
    }
}
