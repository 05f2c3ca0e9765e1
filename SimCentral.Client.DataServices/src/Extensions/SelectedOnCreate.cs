/*
 * Tracks, per simulation, which graphical objects are to be selected once created. EnableFor
 * attaches an empty set. IsRequiredIfEnabledFor records objects only while that set exists.
 * ReturnAndClearRequiredFlagFor reports each recorded object once and removes it. DisableFor
 * registers null, so later lookups find nothing and do nothing.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.Extensions
{
    public class SelectedOnCreate
    {
        public SelectedOnCreate() { }

        /// <summary>
        /// A HashSet, so adding the same object twice records it once.
        /// </summary>
        public ICollection<IGraphicalObject> Entries { get; } = new HashSet<IGraphicalObject>();

        public static bool ReturnAndClearRequiredFlagFor(IGraphicalObject simObject)
        {
            var instance = ((IDataExtension)simObject.Sim)?.GetExtension<SelectedOnCreate>();
            // Remove returns false when the object is absent, so a second call for the same object
            // returns false.
            return (instance != null) && instance.Entries.Remove(simObject);
        }

        public static bool IsRequiredFor(IGraphicalObject simObject)
        {
            var instance = simObject.Sim.GetExtension<SelectedOnCreate>();
            return (instance != null) && instance.Entries.Contains(simObject);
        }

        public static void DisableFor(ISimulation simulation)
        {
            simulation.AddExtension<SelectedOnCreate>(null);
        }

        public static void EnableFor(ISimulation simulation)
        {
            simulation.AddExtension(new SelectedOnCreate());
        }

        public static bool IsEnableFor(ISimulation simulation)
        {
            return simulation.GetExtension<SelectedOnCreate>() != null;
        }

        public static void IsRequiredIfEnabledFor(IGraphicalObject simObject)
        {
            var instance = simObject.Sim.GetExtension<SelectedOnCreate>();
            // When the extension is null, ?. skips the add, so nothing is recorded.
            instance?.Entries.Add(simObject);
        }
    }
}
