namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// A parameter type of a thermodynamic method (eNRTL, ...); the names are the thermo server's
    /// (<c>IThermoData.GetMethodParameterTypes</c>).
    /// </summary>
    public enum MethodParameterType
    {
    }
}
