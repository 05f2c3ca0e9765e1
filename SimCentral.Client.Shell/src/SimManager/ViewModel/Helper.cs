/*
 * Attaches an editor factory to a simulation through the simulation's extensions, reads it back,
 * and disposes it. AssignEditorFactory stores both the export lifetime context and the factory it
 * wraps. GetEditorFactory returns the stored factory. DisposeEditorFactory disposes the lifetime
 * context and sets the factory extension to null.
 */
using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.Shared.Interfaces;

using Ixvoto.Utilities.DependencyContainer;
using System;

namespace SimCentral.Client.Shell.SimManager.ViewModel
{
    /// <summary>
    /// Helper methods for working with dependency injection on the ISimulation instances 
    /// </summary>
    public  static class Helper
    {
        public static SimCentral.Client.Shared.Interfaces.ISimulationEditorFactory AssignEditorFactory(this ExportFactory<SimCentral.Client.Shared.Interfaces.ISimulationEditorFactory> exportFactory, ISimulation simulation)
        {
            // Throws while the simulation already holds a lifetime context, which keeps one
            // factory per simulation.
            if(simulation.GetExtension<ExportLifetimeContext<ISimulationEditorFactory>>() != null)
            {
                throw new InvalidOperationException("Factory should only be define once");
            }
            var createNew = exportFactory.CreateExport();

            // Both are stored: the lifetime context so that DisposeEditorFactory can release it,
            // and the value so that GetEditorFactory can return it.
            simulation.AddExtension(createNew);
            simulation.AddExtension(createNew.Value);
            return createNew.Value;
        }

        public static ISimulationEditorFactory GetEditorFactory(this ISimulation simulation)
        {
            var factory = simulation.GetExtension<ISimulationEditorFactory>();
            return factory;
        }

        public static void DisposeEditorFactory(this ISimulation simulation)
        {
            simulation.GetExtension<ExportLifetimeContext<ISimulationEditorFactory>>().Dispose();
            simulation.AddExtension<ISimulationEditorFactory>(null);
        }
     }
}
