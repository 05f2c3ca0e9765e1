namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The phase system a thermodynamic method is for.
    /// </summary>
    public enum SysType
    {
        VaporLiquid,
        VaporLiquidLiquid,
        ElectrolyteSystem,
    }
}
