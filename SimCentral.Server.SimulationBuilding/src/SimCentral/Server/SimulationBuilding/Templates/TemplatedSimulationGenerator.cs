/*
 * Creates a new simulation, optionally shaped by a template. CreateSimulation looks up the
 * template, builds the simulation instance and stamps it with the creator, UTC times and product
 * version. It then copies the template's library names onto the simulation and has the connection
 * model loader load models using the template's ConnectionModel file name. When no template is
 * found, no libraries are associated and a null file name is passed on.
 */
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Templates
{
    [Export(typeof (ITemplatedSimulationGenerator))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TemplatedSimulationGenerator : ITemplatedSimulationGenerator
    {
        private readonly ISimulationManager simManager;
        private readonly IUomManager uomManager;
        private readonly ISimulationTemplateManager simulationTemplateManager;
        private readonly IConnectionModelLoader connectionModelLoader;

        [ImportingConstructor]
        public TemplatedSimulationGenerator(ISimulationManager simManager, IUomManager uomManager, ISimulationTemplateManager simulationTemplateManager, IConnectionModelLoader connectionModelLoader)
        {
           // Each dependency is checked before any is stored, so a missing one fails construction
           // instead of failing a later call.
           simManager.ThrowIfNullArgument("simManager");
            uomManager.ThrowIfNullArgument("uomManager");
            simulationTemplateManager.ThrowIfNullArgument("simulationTemplateManager");
            connectionModelLoader.ThrowIfNullArgument("connectionModelLoader");
            this.simManager = simManager;
            this.uomManager = uomManager;
            this.simulationTemplateManager = simulationTemplateManager;
            this.connectionModelLoader = connectionModelLoader;
        }

        #region ITemplatedSimulationGenerator Members
        public ISimulationInternal CreateSimulation(string creator, string templateId, string name)
        {
            ISimulationTemplate template = null;
            // A null id skips the lookup, and an id that no template has also comes back as null,
            // so both cases build an untemplated simulation; an empty string is not skipped and
            // reaches the assertion in GetTemplate.
            if (templateId != null)
            {
                template = simulationTemplateManager.GetTemplate(templateId);
            }
            ISimulation simulation = NewCode.Simulation.CreateInstance(name, simManager, uomManager);
            ((ISimulationInternal)simulation).GlobalsContainer.IsReadyToBeSynced = true;
            simulation.Creator = creator;
            simulation.Created = DateTime.UtcNow;
            ((ISimulationInternal)simulation).Modified = DateTime.UtcNow;
            simulation.Version = VersionUtilities.ProductVersion;

            ((ISimulationInternal)simulation).IsAllLibraryReferenced = template == null || template.Libraries.Count == 0;
           
            // The flag set just above is true when there is no template or its library list is
            // empty; for example, a template with two libraries gives false and adds two
            // associated names here.
            AssociateLibraries(template, simulation);

            string connectionFileName = template?.ConnectionModel;
            connectionModelLoader.LoadConnectionModelsFromLibraries(simulation, connectionFileName);

            return simulation;
        }

        /// <summary>
        /// Appends in the template's list order and does not clear names already on the simulation.
        /// </summary>
        private static void AssociateLibraries(ISimulationTemplate template, ISimulationInternal simulation)
        {
            if (template != null)
            {
                foreach (var lib in template.Libraries)
                {
                    simulation.AssociatedLibraryNames.Add(lib);
                }
            }
        }
        #endregion
    }
}
