/*
 * Turns a unit of work whose first dirty item carries an "AssociatedLibraryNames" string into
 * UowReferencedLibrariesData, then applies it to the named simulation. TryParseSimulationMessage
 * must run first, because ProcessSimulationMessage casts its argument to
 * UowReferencedLibrariesData. That method also looks up the simulation by the name taken from the
 * dirty item. Processing replaces the simulation's library list with the comma-split names and
 * returns the task from AssociateLibraryNames.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Saving;
    using JetBrains.Annotations;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public class UowReferencedLibrariesParser : IUowSimulationMessageParser
    {
        public UpdateUoWProcessor.MessageType MessageType => UpdateUoWProcessor.MessageType.ProcessSimulationReferencedLibrary;

        public bool TryParseSimulationMessage(UnitOfWorkMsg work, out BaseSimulationData result)
        {
            // Only the first dirty item is read; if Strings is null or lacks the key, the message
            // is not parsed here.
            if (work.DirtyItems != null
                && (work.DirtyItems[0].Strings != null)
                && work.DirtyItems[0].Strings.TryGetValue("AssociatedLibraryNames", out var referencedLibraries))
            {
                // The dirty item's Name becomes the simulation name, which
                // ProcessSimulationMessage uses to find the simulation.
                var formatResult = new UowReferencedLibrariesData()
                                       {
                                           SimulationName = work.DirtyItems[0].Name,
                                           ReferencedLibraryNames = referencedLibraries,
                                       };
                result = formatResult;
                return true;
            }

            result = null;
            return false;
        }

        [MustUseReturnValue]
        public Task<Saved> ProcessSimulationMessage(IUpdateUoWProcessor processor, BaseSimulationData parsedResult)
        {
            var uowReferencedLibrariesData = (UowReferencedLibrariesData)parsedResult;
            var simulationName = parsedResult.SimulationName;
            var sim = processor.FindSimulation(simulationName);
            AssertUtilities.IsNotNull(sim);

            // Clearing first makes this a replacement rather than a merge; a null or empty names
            // string leaves the simulation with no associated libraries.
            sim.AssociatedLibraryNames.Clear();

            if (!string.IsNullOrEmpty(uowReferencedLibrariesData.ReferencedLibraryNames))
            {
                // Entries are neither trimmed nor filtered, so "LibA,LibB" adds LibA and LibB,
                // "LibA, LibB" adds " LibB" with its leading space, and "LibA,,LibB" adds an empty
                // name.
                var referencedModels = uowReferencedLibrariesData.ReferencedLibraryNames.Split(new[]
                    {
                        ',', 
                    });
                var names = referencedModels;
                foreach (var n in names)
                {
                    sim.AssociatedLibraryNames.Add(n);
                }
            }

            // The returned task comes from AssociateLibraryNames, which runs only after the list
            // has been rebuilt.
            return sim.AssociateLibraryNames();
        }
    }
}
