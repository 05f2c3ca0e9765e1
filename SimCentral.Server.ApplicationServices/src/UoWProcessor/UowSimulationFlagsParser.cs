/*
 * Reads the run-speed and extended-manual-mode flags from the first dirty item of a unit of work
 * and applies them to the named simulation. TryParseSimulationMessage copies only the known keys
 * it finds into UowSimulationFlagsData and succeeds only if at least one is present.
 * ProcessSimulationMessage must receive that object, since it casts to it. Each flag that is
 * present is logged as a user command and then set on the simulation.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Saving;
    using JetBrains.Annotations;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Managers;

    public class UowSimulationFlagsParser : IUowSimulationMessageParser
    {
        public UpdateUoWProcessor.MessageType MessageType
        {
            get { return UpdateUoWProcessor.MessageType.ProcessSimulationFlags; }
        }

        public bool TryParseSimulationMessage(UnitOfWorkMsg work, out BaseSimulationData result)
        {
            if (work.DirtyItems != null && (work.DirtyItems[0].Bools != null))
            {
                // Only these two keys are copied; any other booleans on the dirty item are
                // ignored.
                var propertyNames = new[]
                                        {
                                            "IsFastTime",
                                            "IsExtendedManualMode",
                                        };
                var formatResult = new UowSimulationFlagsData()
                {
                    SimulationName = work.DirtyItems[0].Name
                };

                foreach (var propertyName in propertyNames)
                {
                    if (work.DirtyItems[0].Bools.TryGetValue(propertyName, out var f))
                    {
                        formatResult.FlagsDictionary.Add(propertyName, f);
                    }
                }

                // An item with Bools but neither key yields no result, so the message is not
                // treated as a flags update.
                if (formatResult.FlagsDictionary.Count > 0)
                {
                    result = formatResult;
                    return true;
                }
            }

            result = null;
            return false;
        }

        [MustUseReturnValue]
        public Task<Saved> ProcessSimulationMessage(IUpdateUoWProcessor processor, BaseSimulationData parsedResult)
        {
            var simulationName = parsedResult.SimulationName;
            var sim = processor.FindSimulation(simulationName);

            // Example: Bools {IsFastTime: true} logs "simulation run speed set to fast" and calls
            // UpdateFastTime(true). With no manual-mode flag, the method then returns without
            // saving.
            if (((UowSimulationFlagsData)parsedResult).FlagsDictionary.TryGetValue("IsFastTime", out var f))
            {
                SimManager.LogUserCommand((ISimulation)sim, "simulation run speed set to " + (f ? "fast" : "real"), false);
                sim.UpdateFastTime(f);
            }

            if (((UowSimulationFlagsData)parsedResult).FlagsDictionary.TryGetValue("IsExtendedManualMode", out var extendedManualMode))
            {
                SimManager.LogUserCommand((ISimulation)sim, "simulation extended manual mode is set to " + (extendedManualMode ? "true" : "false"), false);
                sim.UpdateIsExtendedManualMode(extendedManualMode);

                // Save runs only when the manual-mode flag is present, after any fast-time update
                // above, and its task is returned.
                return sim.Save(true);
            }

            // A fast-time-only change returns an already completed task holding default(Saved)
            // instead of saving.
            return Task.FromResult(default(Saved));
        }
    }
}
