/*
 * Contract for sending a migration file's text, under a name and tied to a library, to the server
 * asynchronously.
 */
using System.Threading.Tasks;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Migration.Interfaces
{
    public interface IMigrationUOWSender
    {
        Task SendMigrationDataToServer(string fluidName, string ppdxData, ILibrary library);
    }
}
