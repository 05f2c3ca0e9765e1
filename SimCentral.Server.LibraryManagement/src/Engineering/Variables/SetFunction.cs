namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    /// <summary>
    /// The reserved functions a formula's set may name (First(), Last()), by the ids the parser
    /// gives them (Lexer.GetFunctionId), as SetInfo.FunctionsUsedInSet holds them.
    /// </summary>
    public enum SetFunction
    {
        sFirst = 0,
        sLast = 2,
    }
}
