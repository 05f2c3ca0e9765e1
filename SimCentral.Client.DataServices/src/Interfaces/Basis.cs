namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>The basis of a diagram's compositions, numbered as the server's (the int the editors send and the server sends back).</summary>
    public enum Basis
    {
        Mass,
        Mole,
        MoleBasis = Mole,
        MassBasis = Mass
    }
}
