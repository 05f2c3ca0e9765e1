namespace Ixvoto.Utilities.Saving
{
    /// <summary>
    /// Outcome of a save. Default: nothing needed saving; DidSave: saved; Incomplete: the save
    /// failed or did not finish. The other names are the ones callers use for the same three
    /// outcomes.
    /// </summary>
    public enum Saved
    {
        Default,
        DidSave,
        Incomplete,

        No = Default,
        None = Default,
        Not = Default,
        NotSaved = Default,
        False = Default,
        NoFile = Default,
        NotNecessary = Default,
        NotRequired = Default,
        Already = Default,
        AlreadyUpToDate = Default,
        Ignored = Default,
        JustDoItSyncLaterWithAnyIssues = Default,

        Yes = DidSave,
        Done = DidSave,
        Ok = DidSave,
        Success = DidSave,
        Succeeded = DidSave,
        SaveSuccessful = DidSave,
        SolvedSuccessfully = DidSave,

        Failed = Incomplete,
        SaveHasError = Incomplete
    }
}
