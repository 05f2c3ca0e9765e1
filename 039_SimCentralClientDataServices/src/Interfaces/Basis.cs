namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>The basis of a diagram's compositions (the int the server sends).</summary>
    public enum Basis
    {
        Mole,
        Mass,
        MoleBasis = Mole,
        MassBasis = Mass
    }
}
