namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Whether a variable's specification in a simulation mode may be changed: freely, never, or
    /// once; the names of the library file's Lock attribute and of the simulation's checks.
    /// </summary>
    public enum VariableSpecificationLockOptions
    {
        None,
        AlwaysNotEditable,
        NotEditableOnce,
        ChangeSpecification,
        Free,
        Initial,

        Editable = None,
        Always = AlwaysNotEditable,
    }
}
