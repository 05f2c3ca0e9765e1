namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// The direction of a port type: material or information flows in (Input), out (Output), both
    /// ways, or is decided when connected (Auto).
    /// </summary>
    public enum LmModelDirectionType
    {
        None,
        Input,
        Inbound = Input,
        Inlet = Input,
        Output,
        Outbound = Output,
        Both,
        Auto,
        In = Input,
    }
}
