using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.SimulationBuilding.Managers;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// A factory for creating and loading the next generation simulations.
    /// </summary>
    public abstract class SimulationFactory : ISimulationFactory, ISimulationFactoryForTest
    {
        // Private
        protected readonly ISimulationManager simulationManager;
        protected readonly IUomManager uomManager;

        // Constructors
        protected SimulationFactory(ISimulationManager simulationManager, IUomManager uomManager)
        {
            this.simulationManager = simulationManager;
            this.uomManager = uomManager;
        }

        // Test Passthrough
        // Intention is to test desktop session code (Ngt::CreateSsnWithDefaultSim) w/o injecting a desktop dependency.
        // Makes it a bit easier to work with hard to test code.
        public ISimulation CallerSuppliedSimForTest(System.Func<ISimulationManager, IUomManager, ISimulation> action)
        {
            return action(simulationManager, uomManager);
        }

        // public
        public ISimulation CreateSimulationFromXml(int sessionId, XElement element)
        {
            // The simulation name is read from the XML before loading so the instance exists
            // before the lock is taken.
            ISimulation sim = NewCode.Simulation.CreateInstance(GetSimulationName(element), simulationManager, uomManager);

            // Holding MainSimSync across registration and load keeps other threads from seeing a
            // half-loaded simulation.
            lock (sim.MainSimSync)  // can't let anyone else in until the load is complete.
            {
                ISimulationManager simManager = ServiceProvider.Instance.GetService<ISimulationManager>();
                // The session is registered before the load so the loader can find it.
                simManager.AddSessionToSimulationSession(sessionId, sim);

                try
                {
                    LoadSimulation(sessionId, sim, element);
                }
                catch
                {
                    var failed = simManager.Simulations.FirstOrDefault(a => a.Item1 == sim);
                    if (failed != null)
                    {
                        simManager.Simulations.Remove(failed);
                        failed.Item2.Clear();
                    }

                    throw;
                }

                if (!simManager.Simulations.Any(a => a.Item1 == sim))
                {
                    // something went wrong during load, and the simulation has been removed
                    return null;
                }
                
                return sim;
            }
        }

        public static string GetSimulationName(XElement element)
        {
            // Name lookup is namespace-qualified; an element without this Name child throws on
            // reading Value.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            return element.Element(ns + "Name").Value;
        }

        // abstract
        public abstract void LoadSimulation(int sessionId, ISimulation simulation, XElement element);
    }
}
