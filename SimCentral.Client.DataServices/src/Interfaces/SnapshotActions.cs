namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// What the server does with a snapshot. The server sends the flags by name (its own enum's
    /// names, which these are), so the client parses them as they are.
    /// </summary>
    [System.Flags]
    public enum SnapshotActions
    {
        Default = 0,
        TakeSnapshot = 1,
        UndoSnapshot = 2,
        CauseSolverUpdate = 4,
        RefreshPopUpBlocks = 8,
        RefreshUtilities = 16,
        RefreshUtilitiesInPID = 32,
        SaveCacheValuesBackToModels = 64,
        AutoDelete = 128,
        AutoSwitch = 256,
        ComputeAnalytics = 512,
        IgnoreAtomicOperations = 1024,
        SnapshotBuilder = 2048,
        All = TakeSnapshot | UndoSnapshot | CauseSolverUpdate | RefreshPopUpBlocks | RefreshUtilities | RefreshUtilitiesInPID
            | SaveCacheValuesBackToModels | AutoDelete | AutoSwitch | ComputeAnalytics | IgnoreAtomicOperations | SnapshotBuilder
    }
}
