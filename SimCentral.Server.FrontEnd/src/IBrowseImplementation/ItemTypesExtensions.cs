namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using SimCentral.Server.Shared;

    /// <summary>
    /// How the browse service keys the entities of an item type.
    /// </summary>
    internal static class ItemTypesExtensions
    {
        /// <summary>
        /// Slates by name, as the simulation's slate hierarchy keys them; other objects, the simulation
        /// too, by their id (a simulation filter's key, by which its changes find the simulation's own entity).
        /// </summary>
        public static bool ShouldUseNameAsKey(this SimObject.ItemTypes itemType) => itemType is SimObject.ItemTypes.Slate or SimObject.ItemTypes.UomSlate or SimObject.ItemTypes.SimulationSlate;
    }
}
