/*
 * Tests a simulation's own units slates through the client's simulation object: adding, copying,
 * renaming, choosing one as current, giving it a unit, exporting it and deleting it. Each test
 * checks that the server and the client's copy agree. It reads the client's SlatesList, queries
 * the server for variable units, and exports the simulation to XML. The checks poll through Until,
 * because the client's list changes only after the server's answers reach it. Each expected string
 * is both the condition Until waits for and the value asserted, so a mismatch fails showing the
 * last string read, about two minutes later. WithServer, SpecifiedValve and Until are the class's
 * shared helpers.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Scripting.Interface;
using Xunit;

namespace SimCentral.Client.Auto.Tests
{
    /// <summary>
    /// A simulation's own units slates, edited through the client's simulation (ISimulationSlate).
    /// </summary>
    public partial class ServerJobTests
    {
        [Fact]
        public async Task A_slate_added_copied_renamed_made_current_given_a_unit_and_exported_with_it_is_then_deleted()
        {
            await WithServer(async sc =>
            {
                // A valve at 500 kPa inlet, 10 kg/s and a 100 kPa drop, so the simulation has a
                // Pressure variable whose units the slates set.
                var (sim, _, _) = await SpecifiedValve(sc, 500, 10, 100);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);

                // Listed with their units: the repository's default slate's and English's.
                await simulation.AddSlate();
                // The copy takes the repository's English slate as its source, so MySlate's
                // pressure unit reads psi. The added slate keeps the default's kPa.
                await simulation.CopySlate("MySlate", "Uom:English");
                // The listing pairs each slate the simulation owns with its pressure unit, in the
                // client list's order. A slate with no Pressure entry shows as "Name:" with
                // nothing after the colon.
                Assert.Equal("Default:kPa MySlate:psi", await SlatePressureUnits(simulation, "Default:kPa MySlate:psi"));

                // Only the slate's name changes here. The bar unit is given next, after the
                // renamed slate has been made current.
                await simulation.RenameSlate("MySlate", "Renamed", "c1");
                // The prefix sim + ":" picks a slate the simulation owns, where "Uom:" picks one
                // from the repository. The full name becomes sim + ":Renamed".
                await simulation.UpdateSlate(sim + ":", "Renamed");
                // The update answers true, and the client list then reads bar for the renamed
                // slate while Default keeps kPa.
                Assert.True(await simulation.UpdateSlateVariableType("Renamed", "Pressure", "bar"));
                Assert.Equal("Default:kPa Renamed:bar", await SlatePressureUnits(simulation, "Default:kPa Renamed:bar"));
                // The export is read from the file the server writes, so it shows the server's own
                // state rather than the client's copy.
                XElement exported = await Exported(sc, sim);
                // The root's namespace is reused for every lookup. A bare element name would match
                // nothing in a namespaced document.
                XNamespace ns = exported.Name.Namespace;
                // The Slate element holds the current slate's short name, without the owner
                // prefix.
                Assert.Equal("Renamed", exported.Element(ns + "Slate").Value);
                // Among the exported slates, the one whose Name attribute is Renamed has a
                // Pressure VariableType whose Unit is bar. Each Single fails if there is no match
                // or more than one.
                Assert.Equal("bar", exported.Element(ns + "Slates").Elements().Single(s => (string)s.Attribute("Name") == "Renamed")
                    .Descendants(ns + "VariableType").Single(v => v.Element(ns + "Type").Value == "Pressure").Element(ns + "Unit").Value);

                // The current slate deleted: the client's and the server's fall back to the repository's default.
                Assert.True(await simulation.DeleteSlate("Renamed"));
                // Once the slate is deleted, the simulation owns only Default, still in kPa.
                Assert.Equal("Default:kPa", await SlatePressureUnits(simulation, "Default:kPa"));
                // The client's current slate falls back to the repository's default, given with
                // the "Uom:" prefix.
                Assert.Equal("Uom:Default", simulation.CurrentSlateFullName);
                // The server's export also names Default, so both sides agree after the fallback.
                Assert.Equal("Default", (await Exported(sc, sim)).Element(ns + "Slate").Value);
            });
        }

        [Fact]
        public async Task A_simulation_slate_named_as_the_current_repository_slate_is_renamed_alone()
        {
            await WithServer(async sc =>
            {
                // The simulation is blank, with no models, because only the slate list is checked.
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);

                // The added slate is named after the repository's default slate, the current one.
                await simulation.AddSlate();
                // The rename goes through the simulation, so only the simulation's slate called
                // Default becomes Mine. The repository slate of that name is left alone.
                await simulation.RenameSlate("Default", "Mine", "c1");
                // Mine is the only slate the simulation owns, and it keeps the kPa it was created
                // with.
                Assert.Equal("Mine:kPa", await SlatePressureUnits(simulation, "Mine:kPa"));

                XElement exported = await Exported(sc, sim);
                // The export still names Default as current, because the repository slate stays
                // current and is not renamed.
                Assert.Equal("Default", exported.Element(exported.Name.Namespace + "Slate").Value);
            });
        }

        [Fact]
        public async Task A_unit_set_in_a_repository_slate_and_a_slate_copied_into_it_reach_every_simulation_using_it()
        {
            await WithServer(async sc =>
            {
                // Two simulations created one after the other, each later given a valve, so a
                // repository slate change can be seen reaching both.
                var sims = new[] { await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000), await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000) };
                foreach (string sim in sims)
                {
                    // Each simulation gets a Valve1, whose DP variable DpUnits reads.
                    await sc.GetService<IModelManager>().AddModel(sim, null, "Lib:process.Valve", 0, 0, 60000);
                }

                // The Units of Measure pane's new repository slate, used by both simulations.
                var slates = ServerFactory.ClientDataAccess.SlateDataAccess;
                // The repository slate is made through the client's data access, as the units pane
                // makes it. Its name, UomSlate1, is the one the next lines use.
                slates.CreateSlate();
                foreach (string sim in sims)
                {
                    // Both simulations switch to the repository slate, named with the "Uom:"
                    // prefix.
                    await ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim).UpdateSlate("Uom:", "UomSlate1");
                }

                // Setting Pressure in the repository slate changes what every simulation using it
                // shows, so both valves' DP reads bar.
                slates.UpdateSlate("UomSlate1", "Pressure", "bar");
                Assert.Equal("bar bar", await DpUnits(sc, sims, "bar bar"));
                // Copying English into UomSlate1 replaces its units, so the same DP reads psi in
                // both simulations.
                slates.CopyUomSlate("English", "UomSlate1");
                Assert.Equal("psi psi", await DpUnits(sc, sims, "psi psi"));
            });
        }

        [Fact]
        public async Task The_current_simulation_slate_renamed_is_the_clients_current_slate()
        {
            await WithServer(async sc =>
            {
                // A blank simulation, because only which slate is current is checked.
                string sim = await sc.GetService<ISimulationManager>().CreateSim("tester", null, 120000);
                var simulation = ServerFactory.ClientDataModel.OpenSims.Single(s => s.Name == sim);

                await simulation.AddSlate();
                // The simulation's own Default slate is made current, so the rename below changes
                // the current slate's name.
                await simulation.UpdateSlate(sim + ":", "Default");
                // Renaming the current slate must carry the current choice along with it.
                await simulation.RenameSlate("Default", "Renamed", "c1");

                // The full name combines the owner, a colon and the slate name.
                Assert.Equal(sim + ":Renamed", simulation.CurrentSlateFullName);
                // GetCurrentSlate is polled until it is non-null. The ?. lets a null after two
                // minutes fail as a mismatch rather than throw.
                Assert.Equal("Renamed", (await Until(() => Task.FromResult(simulation.GetCurrentSlate())))?.Name);
            });
        }

        /// <summary>Each simulation's Valve1.DP display units (the automation's Query), once they are the expected ones.</summary>
        private static Task<string> DpUnits(ISimCentral sc, string[] sims, string expected)
        {
            // The Query's child filter asks only for variables, with their name and units fields.
            var childTypes = new object[] { new Dictionary<string, object> { { "type", "variable" }, { "fields", new[] { "name", "units" } } } };
            // Both simulations are queried at once, and the DP units are joined in the order of
            // sims. Until retries until the joined string equals expected, and a query that throws
            // is retried until the deadline. The cast to ModelEntities assumes the Query answers
            // with that type, and Single fails if there is no DP or more than one.
            return Until(async () => string.Join(" ", (await Task.WhenAll(sims.Select(sim => sc.GetService<ISimulationManager>().Query("simulation", new[] { sim, "Valve1" }, childTypes, 60000))))
                .Select(e => ((ModelEntities)e).variable.Single(v => v.name == "DP").units)), units => units == expected);
        }

        /// <summary>
        /// The simulation's slates in the client's list of slates, each with its pressure unit, once they are the
        /// expected ones (or as they are after two minutes).
        /// </summary>
        private static Task<string> SlatePressureUnits(ISimulation simulation, string expected)
        {
            // Reads the client's list rather than the server's, so the wait also covers the browse
            // update reaching the client. TryGetValue leaves the unit null when a slate has no
            // Pressure entry, and the join writes that null as an empty string.
            return Until(() => Task.FromResult(string.Join(" ", ServerFactory.ClientDataModel.SlatesList.Where(s => s.Owner == simulation.Name)
                .Select(s => s.Name + ":" + (s.VariableTypes.TryGetValue("Pressure", out string unit) ? unit : null)))), units => units == expected);
        }

        /// <summary>The simulation as ExportSim writes it.</summary>
        private static async Task<XElement> Exported(ISimCentral sc, string sim)
        {
            // Each export goes to a new folder under the temp path, named by a fresh GUID, so
            // repeated exports within a test never read an older file.
            string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, "Slates.simx");
            // The export must succeed before the file is loaded. A false answer fails here rather
            // than at a missing or stale file.
            Assert.True(await sc.GetService<ISimulationManager>().ExportSim(sim, file, 60000));
            return XDocument.Load(file).Root;
        }
    }
}
