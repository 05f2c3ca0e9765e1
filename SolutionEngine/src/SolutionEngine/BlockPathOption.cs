namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Which neighbours of a block a block path shows.
    /// </summary>
    public enum BlockPathOption
    {
        ShowPredecessors,
        ShowSuccessors,
        ShowPredecessorsAndSuccessors
    }
}
