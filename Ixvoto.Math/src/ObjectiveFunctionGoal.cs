namespace Ixvoto.Math
{
    /// <summary>
    /// Whether an optimization drives its objective down or up.
    /// </summary>
    public enum ObjectiveFunctionGoal
    {
        Minimize,
        Maximize
    }
}
