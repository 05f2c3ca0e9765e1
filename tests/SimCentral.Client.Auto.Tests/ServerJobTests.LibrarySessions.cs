using System.Linq;
using System.Threading.Tasks;
using ILibrary = SimCentral.Client.DataServices.Interfaces.ILibrary;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A library made through the client data model, as the library pane makes it, in later sessions.
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_library_and_its_model_type_made_in_one_session_are_listed_by_a_later_session()
        {
            string made = null;
            await WithServer(
                async sc => made = (await LibraryModel()).Name,
                // A new session, once the library's maker has disconnected.
                async sc => Assert.Equal(made, (await Until(async () => ((ILibrary)await sc.GetService<ILibraryManager>().GetLib("Mine")).Models.FirstOrDefault()))?.Name));
        }
    }
}
