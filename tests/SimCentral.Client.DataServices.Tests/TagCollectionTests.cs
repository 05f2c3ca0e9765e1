using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API;
using Xunit;
using static SimCentral.Client.DataServices.Tests.ClientSession;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// A tag collection (038's model over the client data services) created through the client against the server
    /// program, the historian systems it can use listed (the OSI PI add-in the server ships), and a mapping in it given a
    /// simulation variable, whose value is typed in the mapping (one class with the other server jobs).
    /// </summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_tag_collection_created_through_the_client_lists_the_OSI_PI_system_and_maps_a_variable_whose_value_typed_in_the_mapping_is_the_servers()
        {
            // The AF SDK set up (its stand-in's store, empty), as the server's OSI PI add-in needs it; the server started
            // below inherits it.
            Environment.SetEnvironmentVariable("OSISOFT_AF_STORE", Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "afstore-" + Guid.NewGuid().ToString("N"))).FullName);
            WithNewSimulation((server, access, flowsheet) =>
            {
                flowsheet.RequestCreate(ValveAt(50));
                server.WaitFor(() => flowsheet.Submodels.FirstOrDefault());
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);

                // As the external data manager's add, then its editor's add of a mapping row (037).
                var tagCollections = flowsheet.Sim.GetSimulationTagCollections();
                Assert.True(tagCollections.CreateTagCollection().Wait(60000));
                var tagCollection = server.WaitFor(() => tagCollections.TagCollections.FirstOrDefault());
                using (new ScopedTagCollectionMonitoring(monitoring, tagCollection))
                {
                    // The historian systems it can use (037's editor asks): the OSI PI add-in the server ships.
                    Assert.True(tagCollection.GetSystems(new DummyDispatcherInvoke()).Wait(60000));
                    Assert.Contains(ExternalHistorianProviders.OsiPiAttributes, tagCollection.AvailableSystems);

                    Assert.True(tagCollection.CreateTagMapping().Wait(60000));
                    var mapping = server.WaitFor(() => tagCollection.TagMappings.FirstOrDefault());

                    // As the mapping row does when the user names the variable.
                    Assert.True(mapping.Update("VariablePrimaryKey", "Valve1.DP").Wait(60000));
                    server.WaitFor(() => mapping.VariablePrimaryKey == "Valve1.DP" ? mapping : null);

                    // The mapping's reference (its manager) learns the variable's type and the variable, by its id, with its
                    // type and units, by which the mapping row lists and converts the mapping's units (037).
                    var reference = (IDataReference)mapping;
                    server.WaitFor(() => reference.ReferencesType == "Variable" ? mapping : null);
                    var variable = server.WaitFor(() => reference.ReferenceObject);
                    Assert.Equal("DP", variable.Name);
                    Assert.True(variable.ObjectId > 0);
                    Assert.Equal("Pressure", variable.ServerObjectType);
                    Assert.Equal("kPa", variable.ServerObjectDisplayUnits);

                    // A value typed in the mapping's row (037's TagMappingViewModel, through 051's DataReferenceHelper) is the server's.
                    var edit = reference.UpdateReferenceObject(null, new Dictionary<string, double> { { "Value", 23.5 } }, new Dictionary<string, bool> { { "IsSetByUser", true } }, null);
                    Assert.True(edit.Wait(60000) && edit.Result);
                    ServerValue(server, access, flowsheet, "Valve1.DP", "[23.5]");
                }
            });
        }
    }
}
