/*
 * Creates on first use, and caches, a search manager and a spec set manager as extensions on a
 * simulation. It also resolves the kernel model that sits behind several kinds of model wrapper.
 * Both manager getters first look for an extension that is already attached. They build and
 * register a new one only when none is found.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.RuleEngine;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Search;
using SimCentral.Server.SimulationBuilding.SpecSet;
using NewCode;

namespace SimCentral.Server.SimulationBuilding
{
    /// <summary> Extension methods for Model objects. </summary> 
    public static class ModelExtensionHelper
    {
        public static ISearchManager GetSearchManager(this IModelInstance @this)
        {
            // The cast throws InvalidCastException when TopObject is not an ISimulation.
            var simulation = (ISimulation)@this.TopObject;
            var searchManager = simulation.GetExtension<ISearchManager>();
            if (searchManager == null)
            {
                // The new manager is added to the simulation so that the lookup above can find it
                // on later calls; the 300 and 100 arguments are passed through as given.
                searchManager = new SearchManager(simulation, 300, 100);
                simulation.AddExtension(searchManager);
            }

            return searchManager;
        }
       
        public static ISpecSetManager GetSpecSetManager(this IModelInstance @this)
        {
            return ((ISimulation)@this.TopObject).GetSpecSetManager();
        }

        /// <summary>
        /// The IModelInstance overload reaches this method through its TopObject, so both overloads
        /// share one manager per simulation.
        /// </summary>
        public static ISpecSetManager GetSpecSetManager(this ISimulation @this)
        {
            var manager = @this.GetExtension<ISpecSetManager>();
            if (manager == null)
            {
                manager = new SimCentral.Server.SimulationBuilding.SpecSet.SpecSetManager(@this);
                @this.AddExtension(manager);
            }

            return manager;
        }

        /// <summary>
        /// Each wrapper kind is tested in order and unwrapped to its kernel model.
        /// </summary>
        public static NewCode.ModelKernel GetModelKernel(this IModelBase model)
        {
            if (model is NewCode.ModelKernel result)
                return result;
            else if (model is SimCentral.Server.SimulationBuilding.Interfaces.IConnectionModel connectionModle)
                return (NewCode.ModelKernel)connectionModle.ReferencedModelInstance;
            else if (model is Flowsheet flowsheetModle)
                return flowsheetModle.Model;
            else if (model is Connector connectorModle)
                return connectorModle.GetModelKernel();

            // A model that matches none of the types above is cast to Submodel and gives the first
            // entry of Arr.Element; any other type throws InvalidCastException here.
            return ((Submodel)model).Arr.Element[0];
        }
    }
}
