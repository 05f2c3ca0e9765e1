/*
 * Each test connects a fresh client to a server that the whole class shares through its fixture.
 * The test builds a simulation with a fluid feed model, then creates a tag collection and a tag
 * mapping through direct access. It finds their object keys by browsing and points the mapping at
 * a parameter. A second browse then reads the mapping's reference object, and the test checks the
 * parameter type it carries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using Newtonsoft.Json.Linq;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>
    /// A parameter a tag mapping refers to, as the client's reference manager (039's ReferenceManager) reads it from the
    /// mapping's browsed ReferenceObject.
    /// </summary>
    public class ParameterReferenceSerializerTests : IClassFixture<LicensedServer>, IDisposable
    {
        private readonly LicensedServer fixture;
        private readonly SimSessionClient client;

        public ParameterReferenceSerializerTests(LicensedServer fixture)
        {
            this.fixture = fixture;
            client = fixture.Server.Connect();
            client.Ping("{}");
        }

        /// <summary>
        /// Only the client channel is dropped after each test; the server lives on in the fixture.
        /// </summary>
        public void Dispose() => client.Abort();

        /// <summary>039's browse monitor of an object: its entities.</summary>
        private List<EntityParser> Browse(SimulationMsg simulation, long objectKey, string dataType)
        {
            // The filter is made from the simulation's name, the data type and the object key. The
            // key is written in the invariant culture, so it never carries culture-specific
            // formatting.
            using (var browse = new BrowseHierarchiesProxyWrapper(fixture.Server.IBrowseAddress))
            using (var monitor = new Monitor(browse, SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter.FilterExtensions.Make(simulation.Name, dataType, objectKey.ToString(CultureInfo.InvariantCulture)), Guid.NewGuid(), null) { BrowseWaitTime = 500 })
            {
                var entities = monitor.BrowseAsync().Result;
                // A null result fails the test with the server's log as its message.
                Assert.True(entities != null, fixture.Server.Log());
                // Each browsed entity gets its own parser, and the caller reads properties from
                // it.
                return entities.Select(e => { var parser = new EntityParser(); parser.Parse(e); return parser; }).ToList();
            }
        }

        /// <summary>
        /// The parameter's type is the reference object's ServerObjectType, by which the client's data reference helper
        /// (051's DataReferenceHelper) sends a value typed for it.
        /// </summary>
        [Fact]
        public void A_tag_mapping_of_a_parameter_gives_the_client_the_parameters_type()
        {
            var simulation = client.CreateSimulation(fixture.Server);
            Assert.Equal(StatusMsg.State.Success, client.Finish(client.AddModel(simulation, "Lib:process.FluidFeed", "F1"), fixture.Server).Status);
            // This is a JSON argument fragment of the form "Sim1","TC". It is reused as the first
            // two parameters of each tag collection call.
            var collectionArguments = "\"" + simulation.Name + "\",\"TC\"";
            client.DirectAccess("ITagCollectionManager", "CreateTagCollection", collectionArguments);
            client.DirectAccess("ITagCollectionManager", "CreateTagMapping", collectionArguments);
            // Single fails the test unless exactly one entity of the hierarchy is a tag
            // collection.
            var collectionKey = Browse(simulation, simulation.ObjectId, "SimulationHierarchy").Single(e => e.GetPropertyValue<string>("ItemType") == "TagCollection").GetPropertyValue<long>("ObjectKey");
            // The new collection is expected to hold exactly one entity, the mapping.
            var mappingKey = Browse(simulation, collectionKey, "TagCollectionManager").Single().GetPropertyValue<long>("ObjectKey");

            // The appended key and variable make a parameter list such as
            // "Sim1","TC",42,"F1.Fluid".
            client.DirectAccess("ITagCollectionManager", "UpdateVariableByPrimaryKey", collectionArguments + "," + mappingKey + ",\"F1.Fluid\"");

            // The collection is browsed again, so the entity reflects the update. The
            // null-conditional indexing turns a missing reference object into a failed assertion
            // rather than an exception.
            var parameter = Browse(simulation, collectionKey, "TagCollectionManager").Single().GetRawPropertyValue<JObject>("ReferenceObject");
            Assert.Equal("Fluid Type", (string)parameter?["ServerObjectType"]);
        }
    }
}
