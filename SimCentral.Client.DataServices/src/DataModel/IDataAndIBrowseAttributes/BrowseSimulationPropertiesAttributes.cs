/*
 * Applies simulation-level properties from a parsed browse entity onto an ISimulation. Add and
 * update share one path, so a property is written only when the entity carries it, and absent
 * properties keep their current values; removal does nothing. After these explicit properties, the
 * parser is passed to the simulation's own ProcessEntity. That step casts the simulation to
 * IInternalSimulation, so an ISimulation that does not also implement that interface makes the
 * update throw InvalidCastException.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Helpers;
    using Interfaces;
    using IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using Newtonsoft.Json.Linq;

    internal class BrowseSimulationPropertiesAttributes : IBrowseSimulationPropertiesAttributes
    {
        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            AddOrUpdateObject(parent, entityParser);
        }

        private static void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            // Enum.Parse is case-sensitive and throws on a name that is not a
            // SolveSufficiencyEnabled member, so an unknown string aborts the update before the
            // later properties are applied.
            if (entityParser.TryGetPropertyValue("SolveSufficiencyMode", out string solveSufficiencyModeString))
            {
                CommonConstants.SolveSufficiencyEnabled solveSufficiencyMode = (CommonConstants.SolveSufficiencyEnabled)System.Enum.Parse(typeof(CommonConstants.SolveSufficiencyEnabled), solveSufficiencyModeString);
                simulation.SolveSufficiencyMode = solveSufficiencyMode;
            }

            // Both lookups always run, so either property alone is enough to enter the library
            // update below.
            bool IsAllLibraryReferencedUpdated = entityParser.TryGetPropertyValue("IsAllLibraryReferenced", out bool isAllLibraryReferenced);
            bool AssociatedLibraryNamesUpdated = entityParser.TryGetRawPropertyValue("AssociatedLibraryNames", out JArray associatedLibraryNames);

            if (IsAllLibraryReferencedUpdated || AssociatedLibraryNamesUpdated)
            {
                // The out value is used even when only AssociatedLibraryNames arrived and the
                // IsAllLibraryReferenced lookup failed.
                simulation.IsAllLibraryAvailable = isAllLibraryReferenced;
                // The library list is replaced only when not all libraries are referenced and a
                // list arrived; when IsAllLibraryReferenced is true, AvailableLibraries is left as
                // it was.
                if (!isAllLibraryReferenced && AssociatedLibraryNamesUpdated)
                {
                    UpdateAssociatedLibraries(simulation, associatedLibraryNames);
                }
            }

            UpdateHistorySnapshotVariablesOption(simulation, entityParser);
            ((IInternalSimulation)simulation).ProcessEntity(entityParser);
        }

        public void RemoveObject(ISimulation parent, EntityParser entityParser)
        {
        }

        private static void UpdateHistorySnapshotVariablesOption(ISimulation simulation, EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue("HistorySnapshotVariablesOption", out HistorySnapshotVariablesOption historySnapshotVariablesOption))
            {
                simulation.HistoryConfigurations.HistorySnapshotVariablesOption = historySnapshotVariablesOption;
            }
        }

        private static void UpdateAssociatedLibraries(ISimulation simulation, JArray associatedLibraryNames)
        {
            // Clearing before refilling makes the list exactly the received names; for example,
            // ["A","B"] arriving over ["A","C"] leaves ["A","B"].
            simulation.AvailableLibraries.Clear();
            UpdateAvailableLibraries(simulation, associatedLibraryNames);
            // Tells the client data model whether the changed simulation is the active one,
            // compared by reference rather than by name.
            ServerFactory.ClientDataModel.UpdateAssociatedLibraries(object.ReferenceEquals(simulation, ServerFactory.ClientDataModel.ActiveSimulation));
        }

        private static void UpdateAvailableLibraries(ISimulation simulation, JArray associatedLibraryNames)
        {
            // An empty array adds nothing, so AvailableLibraries stays empty after the Clear
            // above.
            if (associatedLibraryNames.HasValues)
            {
                foreach (string property in associatedLibraryNames.Values<string>())
                {
                    simulation.AvailableLibraries.Add(property);
                }
            }
        }
    }
}
