namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    /// <summary>
    /// The JSON property names of a history buffer (CircularBuffer) as it is persisted.
    /// </summary>
    internal static class Constants
    {
        public const string BufferSize = "BufferSize";
        public const string Buffer = "Buffer";
        public const string LatestIndex = "LatestIndex";
        public const string BufferFull = "BufferFull";
        public const string OverFlowedItem = "OverFlowedItem";
    }
}
