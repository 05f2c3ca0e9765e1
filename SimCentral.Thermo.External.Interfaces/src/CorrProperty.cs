namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// A temperature-dependent property of a component (a correlation) or a property the thermo
    /// server calculates. The correlation properties carry the numbers the thermo data editor shows
    /// for them (1 to 12, 16, 17).
    /// </summary>
    public enum CorrProperty
    {
        VaporPressure = 1,
        LatentHeat = 2,
        IdealGasHeatCapacity = 3,
        LiquidHeatCapacity = 4,
        SolidHeatCapacity = 5,
        LiquidDensity = 6,
        SolidDensity = 7,
        VaporViscosity = 8,
        LiquidViscosity = 9,
        VaporThermalConductivity = 10,
        LiquidThermalConductivity = 11,
        SurfaceTension = 12,
        DielectricCorrelation = 16,
        CharacteristicVolume = 17,

        // Other names of the correlation properties.
        ViscLiqProp = LiquidViscosity,
        ViscVapProp = VaporViscosity,
        SurfaceTProp = SurfaceTension,

        // Calculated properties, each with its own internal unit.
        ThermalConductivity = 100,
        ThermalConductivity2,
        EntropyIg,
        EntropyMix,
        EntropyGen,
        HeatOfFormation,
        Pressure,
        MolarDensity,
        MolarDensity2,
        Viscosity,
        Viscosity2,
        Zfactor,
        AqVolume,
        SpecificEnthalpyVapor,
        SpecificEnthalpyLiquid,
        SpecificEnthalpyMixed,
    }
}
