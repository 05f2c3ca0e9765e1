using System;
using System.IO;
using System.Linq;
using SimCentral.Client.DataServices.DataModel;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A library model edited in the model editor against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_library_models_port_renamed_in_the_model_editor_grid_is_renamed_in_the_servers_library()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var process = ServerFactory.ClientDataModel.LibraryManager.Libraries.Single(l => l.Name == "process");
                server.WaitFor(() => process.Models.Count > 0 ? process : null);
                var valve = process.Models.Single(m => m.Name == "Valve");
                var port = server.WaitFor(() => valve.PortDeclarations.FirstOrDefault(p => p.Name == "In"), 180);

                // The model editor grid's rename of a port (051's SimObjectGridEventHelper), with the editor's id.
                Assert.True(port.UpdateValueOnServer("SubmodelName", "Inlet", Guid.NewGuid().ToString()).Wait(60000));

                // The server's library takes it, saves it and sends it back to the client's valve.
                server.WaitFor(() => port.SubmodelName == "Inlet" ? port : null, 180);
                var saved = Path.Combine(server.Repository, "Libs", "process.libx");
                server.WaitFor(() => File.ReadAllText(saved).Contains(">Inlet<") ? saved : null);
            });
        }
    }
}
