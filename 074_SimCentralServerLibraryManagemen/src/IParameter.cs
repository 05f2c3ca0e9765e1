namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A parameter declared in a library model.
    /// </summary>
    public interface IParameter : ILmCommonForVariableParameter
    {
    }
}
