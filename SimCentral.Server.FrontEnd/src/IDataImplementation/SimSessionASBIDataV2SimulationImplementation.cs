/*
 * Builds an item registry that serves simulations. The registry is backed by a registered-item
 * factory, and its one data source looks simulations up through the simulation manager taken from
 * the dependency container.
 */
using Ixvoto.Utilities.DependencyContainer;
using System;
using IDataFramework.Factory;
using IDataFramework.Implementation;
using IDataFramework.Interfaces;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Managers;
 
 
namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    [CLSCompliant(false)]
    public class SimSessionASBIDataV2SimulationImplementation : ISimSessionASBIDataV2SimulationImplementationFactory
    {
        private readonly IDataSourceV2 simlationItemSource;
 
        private readonly ItemRegistryV2 itemRegistryField;
 
        public SimSessionASBIDataV2SimulationImplementation()
        {
            var factory = new RegisteredItemFactoryV2();
            this.itemRegistryField = new ItemRegistryV2(factory);
            // Resolved during construction, so the container must already hold this service when
            // an instance is created.
            var simulationManager = DependencyContainer.ServiceProvider.Instance.GetService<ISimulationManager>();
            // Both arguments are the FindSimulation method group; each binds to the overload that
            // matches its parameter's delegate type.
            this.simlationItemSource = new SimulationSourceV2(simulationManager.FindSimulation, simulationManager.FindSimulation);
            this.itemRegistryField.AddDataSource(this.simlationItemSource);
        }
 
        public IItemRegistryV2 SimulationItemRegistry => this.itemRegistryField;
    }
}
