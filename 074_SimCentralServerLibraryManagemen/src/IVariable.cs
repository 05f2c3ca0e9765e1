namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A variable declared in a library model.
    /// </summary>
    public interface IVariable : ILmCommonForVariableParameter
    {
    }
}
