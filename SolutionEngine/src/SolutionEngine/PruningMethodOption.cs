namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// Whether an optimization run prunes the blocks not connected to its objective.
    /// </summary>
    public enum PruningMethodOption
    {
        None = 0,
        Prune = 1
    }
}
