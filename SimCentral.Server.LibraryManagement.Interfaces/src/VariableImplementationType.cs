namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// How a library variable is made: declared in a model type (a template), static, a
    /// calculated input (a derivative), or linked to a fluid type's variable.
    /// </summary>
    public enum VariableImplementationType
    {
        VariableTemplate,
        Static,
        CalcInput,
        UseLinkVariable,
    }
}
