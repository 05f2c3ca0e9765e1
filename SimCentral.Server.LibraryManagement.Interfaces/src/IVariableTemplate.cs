namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A variable declared in a model type, as the library visitors see it.
    /// </summary>
    public interface IVariableTemplate : IVariable, ISimObjectInConditionExpressions
    {
    }
}
