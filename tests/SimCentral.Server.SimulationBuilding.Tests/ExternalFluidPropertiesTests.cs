/*
 * Checks that ExternalFluidProperties does not keep serving a component property value cached
 * before the fluid's revision changed. The test writes a ThermoTypes layout that names TestThermo
 * in this test assembly, so the thermo type resolves to a mocked equation set. Every property read
 * from that set returns the static TestThermo.Value. Read rewrites a formula through
 * PopulateFluidPropertiesData, and the test changes Value and the mocked fluid's Revision between
 * reads. Dispose clears ThermoTypeManager as well as the container and folder, because loaded
 * thermo types are static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Moq;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimSci.SimCentral.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>The thermo plug-in of the test's thermo type: every property of every component reads Value.</summary>
    public static class TestThermo
    {
        /// <summary>
        /// Static and shared by every equation set the class creates, so changing it changes what
        /// the next uncached read returns.
        /// </summary>
        public static double Value;

        /// <summary>
        /// dumpFile is not used.
        /// </summary>
        public static IExternalClass InitializeClass(string dumpFile)
        {
            var set = new Mock<IExternalEquationSetType>();
            // Each property request writes Value into the first output slot and reports success.
            set.Setup(s => s.GetPropertyValues(It.IsAny<string>(), It.IsAny<double[]>()))
                .Callback<string, double[]>((_, values) => values[0] = Value).Returns(Severity.Ok);
            var type = set.Object;
            // The out parameter is matched against the captured set, so CreateEquationSetType
            // hands back that mock.
            return Mock.Of<IExternalClass>(c => c.CreateEquationSetType(It.IsAny<string>(), It.IsAny<string[]>(), out type) == Severity.Ok);
        }
    }

    /// <summary>
    /// The repository and message bus that the thermo types need, without a simulation manager: its folder
    /// watcher, started by a thermo type reload, throws when the manager and then the container dispose it.
    /// </summary>
    public class ExternalFluidPropertiesTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "scfluid-" + Guid.NewGuid().ToString("N"));

        public ExternalFluidPropertiesTests()
        {
            Environment.SetEnvironmentVariable("SIMCENTRAL_TEST_REPOSITORY", root);
            // Only the message-bus and repository assemblies are composed, so no simulation
            // manager is created.
            MefBootstrap.TryInitialize(new[] { typeof(IMessageBus).Assembly, typeof(RepositoryEnvironment).Assembly });
        }

        public void Dispose()
        {
            MefBootstrap.DisposeContainer();
            ThermoTypeManager.Clear();
            Directory.Delete(root, true);
        }

        [Fact]
        public void ComponentValueCachedBeforeTheFluidChangedIsReadAgain()
        {
            // The layout file names this assembly's file and TestThermo's full name as the
            // external class for thermo type TestThermo.
            var folder = Path.Combine(ServiceProvider.Instance.GetService<IRepositoryEnvironment>().ModelTypesDirectory, "ThermoTypes");
            Directory.CreateDirectory(folder);
            new XElement("Layout", new XElement("ExternalDllLinkage",
                new XElement("Dll", Path.GetFileName(typeof(TestThermo).Assembly.Location)), new XElement("Class", typeof(TestThermo).FullName)))
                .Save(Path.Combine(folder, "TestThermo.xml"));
            // Cleared after the layout is written, so the manager reads it fresh instead of
            // keeping thermo types from earlier tests.
            ThermoTypeManager.Clear();
            var components = new List<IFluidComponent> { Mock.Of<IFluidComponent>(c => c.Name == "Water") };
            var fluid = new Mock<IFluidType>().SetupProperty(f => f.Revision, 1);
            fluid.Setup(f => f.Name).Returns("F1");
            fluid.Setup(f => f.ThermoType).Returns("TestThermo");
            // The lambda returns a fresh enumerator on each call, so the component list can be
            // walked more than once.
            fluid.Setup(f => f.FluidComponentDictionary.GetEnumerator()).Returns(() => components.GetEnumerator());
            fluid.Setup(f => f.FluidComponentDictionary.Count).Returns(1);
            // Accept sets the visitor's element, so assembling the fluid's XML yields a Fluid
            // element instead of nothing.
            fluid.Setup(f => f.Accept(It.IsAny<ISimObjectBaseVisitor>())).Callback<ISimObjectBaseVisitor>(v => ((AssembleXmlMsgVisitor)v).element = new XElement("Fluid"));
            var properties = new ExternalFluidProperties(Mock.Of<ISimulation>(s => s.FluidProperties == new object()));
            // Builds a formula such as P.Tc["Water"], asks for that property of Water on fluid F1
            // reached through port P of model M1, and returns the formula after substitution.
            string Read(string property)
            {
                var formula = property + "[\"Water\"]";
                var missing = new HashSet<string>();
                var requested = new Dictionary<IFluidType, Dictionary<string, string>> { [fluid.Object] = new Dictionary<string, string> { [property + "[Water]"] = "Water" } };
                properties.PopulateFluidPropertiesData("M1", requested, new Dictionary<string, string> { ["P"] = "F1" }, ref formula, ref missing);
                return formula;
            }

            // The first read caches Tc as 1. The fluid's revision then moves to 2 and Value to 2,
            // and a different property is read.
            TestThermo.Value = 1;
            Read("P.Tc");
            (fluid.Object.Revision, TestThermo.Value) = (2, 2);
            Read("P.Mw");

            // Reading Tc again gives 2, not the cached 1, because the revision change invalidated
            // the cache.
            Assert.Equal("2", Read("P.Tc"));
        }
    }
}
