/*
 * Numbers the properties the importer handles: the first group takes 0 to 15, the second 101 to
 * 118, and None is 999.
 */
namespace PPDXImport
{
    enum propertyCode
    {
        VaporPressure,
        IdealEnthalpy,
        LiquidEnthalpy,
        LatentHeat,
        LiquidDensity,
        LiquidThermal,
        VaporThermal,
        LiquidViscosity,
        VaporViscosity,
        SurfaceTension,
        Expansion,
        SolidEnthalpy,
        SolidDensity,
        IdealGasCp,
        LiquidCp,
        SolidCp,

        /// <summary>
        /// Setting 101 here keeps the second group apart from the first, so TC becomes 102.
        /// </summary>
        MW = 101,
        TC,
        PC,
        VC,
        ZC,
        ACENTRIC,
        NBP,
        NMP,
        HVAPNBP,
        HFUSIONNMP,
        HFORMATION,
        GFORMATION,
        PARACHOR,
        DIPOLE,
        RADIUS,
        MVOL25C,
        VDWA,
        VDWV,

        None = 999
    };
}
