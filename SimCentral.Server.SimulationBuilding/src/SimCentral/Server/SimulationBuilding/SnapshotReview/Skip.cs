namespace SimCentral.Server.SimulationBuilding.SnapshotReview
{
    /// <summary>
    /// A disabled module in the snapshot.
    /// </summary>
    internal record Skip
    {
        /// <summary>The module name.</summary>
        public string Name { get; init; }

        /// <summary>The skip/disable condition text, if present.</summary>
        public string Condition { get; init; }
    }
}
