namespace SolutionEngine.Framework
{
    /// <summary>
    /// What the Opera optimizer is handed to read the equation system of an optimization.
    /// OperaHelper implements it; the optimizer is not part of this tree, so no member is called
    /// through the interface here.
    /// </summary>
    public interface IOperaHelper
    {
    }
}
