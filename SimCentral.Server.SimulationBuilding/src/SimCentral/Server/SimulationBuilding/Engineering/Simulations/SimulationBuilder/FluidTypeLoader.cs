/*
 * Prepares models' equations in parallel and waits for that work to finish. Start resets a
 * countdown, and LoadFluidType queues one background task per model equation, each raising the
 * count. WaitForFluidTypeLoadedForAllModels releases the initial count and blocks until every
 * queued task has signalled.
 */
using System;
using System.Threading;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Tasks;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class FluidTypeLoader : IFluidTypeLoader
    {
        public void Start()
        {
            // Restores the initial count of one. Call this before loading again, since AddCount
            // throws once the count has reached zero.
            tasks.Reset();
        }

        public void LoadFluidType(ISimulation simulation, ModelBase model)
        {
            ExpandEquationForArrayElements(simulation, model);
            ModelCompileMethods.UpdateExternalDllInterface(model);
            ModelCompileMethods.CompileExternalForDirtyParameters(model);
        }

        public void CreateFluidType(ModelBase model)
        {
            model.CreateFluidTypes();
        }

        public void WaitForFluidTypeLoadedForAllModels()
        {
            // Drops the count held since construction or Start, so the wait can end once each task
            // has signalled.
            tasks.Signal();
            TaskHelper.WaitMax(tasks, 180000, 600000);
        }

        private void ExpandEquationForArrayElements(ISimulation simulation, ModelBase model)
        {
            if (model.EquationDictionary.Count == 0)
                return;

            foreach (Equation equation in model.EquationDictionary)
            {
                CreateSolnEquationForModelEquation(simulation, (EquationInstance)equation);
            }
        }

        private void CreateSolnEquationForModelEquation(ISimulation simulation, EquationInstance equation)
        {
            tasks.AddCount();
            simulation.SimManager.TrackedTaskFactory.StartNew(() =>
            {
                try
                {
                    equation.Initialize();
                    equation.RecordTotalizedEquation(false);
                    equation.Totalize();
                    equation.RealizeEquationArrayElementsForModel();
                    equation.CheckEquationInModelInstance();
                }
                catch (Exception e)
                {
                    // Failures are only logged; the Signal below still runs, so the wait is not
                    // held up.
                    LogUtilities.WriteLine(e);
                }
                tasks.Signal();
            });
        }

        private readonly CountdownEvent tasks = new CountdownEvent(1);
    }
}
