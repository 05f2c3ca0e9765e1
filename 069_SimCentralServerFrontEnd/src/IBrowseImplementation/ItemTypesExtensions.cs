namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using SimCentral.Server.Shared;

    /// <summary>
    /// How the browse service keys the entities of an item type.
    /// </summary>
    internal static class ItemTypesExtensions
    {
        /// <summary>
        /// Simulations are kept and found by name (the repository's key); other objects by their id.
        /// </summary>
        public static bool ShouldUseNameAsKey(this SimObject.ItemTypes itemType) => itemType == SimObject.ItemTypes.ISimulation;
    }
}
