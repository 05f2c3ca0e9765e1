namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System.CodeDom.Compiler;
    using System.Xml.Linq;

    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Logging.Measure;

    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.Shared;

    public class SimulationLoader : SimulationFactory
    {
        private readonly ISimulationLibraryLoader simulationLibraryLoader;
        private readonly ISimulationMetadataReader simulationMetadataReader;
        private readonly ISimulationTreeBuilder simulationTreeBuilder;
        private readonly ISlatesLoader slatesLoader;
        private readonly ISnapshotsLoader snapshotsLoader;
        private readonly ILoader historyLoader;
        private readonly IScenarioLoader scenariosLoader;
        private readonly IConnectionModelLoader connectionModelLoader;
        private readonly IOptimizationSetLoader optimizationSetsLoader;
        private readonly ICaseStudyLoader caseStudysLoader;
        private readonly ITagCollectionLoader tagCollectionLoader;

        private readonly System.Collections.Generic.IEnumerable<ISimulationSerializer> simulationSerializers;
        private readonly ILoader specSetLoader;

        [GeneratedCode("Exclude from Code Metrics Calculation - Method Class Coupling is 12.  Justification: Cannot simplify without removing readonly field modifiers", "0.0.0.0")]
        public SimulationLoader(
            ISimulationMetadataReader simulationMetadataReader,
            ISimulationLibraryLoader simulationLibraryLoader, 
            ISimulationTreeBuilder simulationTreeBuilder,
            ISlatesLoader slatesLoader,
            ISnapshotsLoader snapshotsLoader,
            ILoader historyLoader,
            IScenarioLoader scenariosLoader,
            IConnectionModelLoader connectionModelLoader,
            IOptimizationSetLoader optimizationSetsLoader,
            ITagCollectionLoader tagCollectionLoader,
            ISimulationManager simulationManager,
            IUomManager uomManager,
            ILoader specSetLoader,
            ICaseStudyLoader caseStudyLoader)
            : base(simulationManager, uomManager)
        {
            this.simulationMetadataReader = simulationMetadataReader;
            this.simulationLibraryLoader = simulationLibraryLoader;
            this.simulationTreeBuilder = simulationTreeBuilder;
            this.slatesLoader = slatesLoader;
            this.snapshotsLoader = snapshotsLoader;
            this.historyLoader = historyLoader;
            this.scenariosLoader = scenariosLoader;
            this.connectionModelLoader = connectionModelLoader;
            this.optimizationSetsLoader = optimizationSetsLoader;
            this.tagCollectionLoader = tagCollectionLoader;
            this.caseStudysLoader = caseStudyLoader;
            System.IServiceProvider container = Ixvoto.Utilities.DependencyContainer.ServiceProvider.Instance;
            var composition = container?.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>();
            var exports = composition?.GetExportedValues<ISimulationSerializer>();
            this.simulationSerializers = exports;
            this.simulationSerializers = exports;
            this.specSetLoader = specSetLoader;
        }

        public IConnectionModelLoader ConnectionModelLoader => connectionModelLoader;

        public override void LoadSimulation(int sessionId, ISimulation simulation, XElement element)
        {
            using (new CompilingActivity(simulation))
            {
                this.LoadSimulationActual(sessionId, simulation, element);
            }
        }

        private void LoadSimulationActual(int sessionId, ISimulation simulation, XElement element)
        {
            LoadFromXmlVisitor.LoadFrom(simulation, element);
            this.LoadSimulationMetadata(simulation, element);
            this.simulationLibraryLoader.LoadLibrary(simulation, element);
            this.slatesLoader.LoadSlates(simulation, element);
            this.simulationTreeBuilder.BuildSimulationTree(sessionId, simulation, element);
            this.specSetLoader.Load(simulation, element);
            this.LoadSimActualRest(simulation, element);
            this.simulationMetadataReader.LoadSimulationSlateName(simulation, element);
            if (this.snapshotsLoader.GetSnapshotElement(element) != null)
            {
                this.SetDefaultSnapshot(simulation, element);
            }

            if (this.simulationSerializers != null)
            {
                foreach (var s in this.simulationSerializers)
                {
                    using var block = LogUtilities.DiagParsing.IsDiagnosticFlagsOn
                        ? LogUtilities.DiagParsing.Measure.Block(simulation.Name, "LoadSimulation." + s.GetType().Name)
                        : null;
                    s.Load(simulation, element);
                }
            }
        }

        private void LoadSimActualRest(ISimulation simulation, XElement element)
        {
            this.historyLoader.Load(simulation, element);
            this.snapshotsLoader.Load(simulation, element);
            this.scenariosLoader.LoadScenarios(simulation, element);
            this.optimizationSetsLoader.LoadOptimizationSets(simulation, element);
            this.tagCollectionLoader.LoadTagCollections(simulation, element);
            this.caseStudysLoader.LoadCaseStudies(simulation, element);
            this.connectionModelLoader.Load(simulation, element);
        }

        private void SetDefaultSnapshot(ISimulation simulation, XElement element)
        {
            this.snapshotsLoader.SetDefaultSnapshot(simulation, element);
        }
        
        private void LoadSimulationMetadata(ISimulation simulation, XElement element)
        {
            using var measureBlock = LogUtilities.DiagParsing.Measure.Block(simulation.Name, "LoadSimulationMetadata");
            this.simulationMetadataReader.LoadSimulationMode(simulation, element);
            this.simulationMetadataReader.LoadSimulationSolveOnSufficientMode(simulation, element);
            this.simulationMetadataReader.LoadSimulationExtendedManualMode(simulation, element);
            this.simulationMetadataReader.LoadSimulationAuthors(simulation, element);
            this.simulationMetadataReader.LoadSimulationVersion(simulation, element);
        }
    }
}
