namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    /// <summary>
    /// Where an enumeration parameter's values come from in the underlying storage: the integer
    /// backing value or the string value (as the simulation's parameters name it).
    /// </summary>
    public enum ParameterDataSource
    {
        Integer,
        Enumeration,
    }
}
