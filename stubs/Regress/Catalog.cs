// Stand-in for the regression engine's catalog of data-set types and variables (Regress
// library, GetDataSetupFixedArr), which RGAccessWrapper (ZaldeLinTools) hands to TDM: the two data
// types TDM's data-set control names (Equil, equilibrium data; TDepProp, temperature-dependent
// property data) and their variables, with the variable ids TDM's CalcOption.e_DSVARS uses and
// the unit classes of the units-of-measure server.
namespace Regress
{
    /// <summary>A data-set variable: id, per-component (1) or not, name, unit class, description, basis (1 if it has one).</summary>
    public class VarInfo
    {
        public int Id, IsNComp, HasBasis;
        public string Name, Dim, Desc;
        public double LowBound = -1.5e35, UpBound = -1.5e35;
    }

    /// <summary>A data-set type: id, whether iso conditions apply (1), components needed, its variables' ids, name and description.</summary>
    public class DataTypeInfo
    {
        public int Id, AllowIso, ReqNCmp;
        public int[] ReqVar;
        public string Name, Desc;
    }

    public static class Catalog
    {
        public static readonly VarInfo[] Variables =
        {
            new VarInfo { Id = 0, Name = "P", Dim = "pres", Desc = "Pressure" },
            new VarInfo { Id = 1, Name = "T", Dim = "temp", Desc = "Temperature" },
            new VarInfo { Id = 2, Name = "X", Dim = "frac", Desc = "Liquid Composition", IsNComp = 1, HasBasis = 1, LowBound = 0.0, UpBound = 1.0 },
            new VarInfo { Id = 3, Name = "XX", Dim = "frac", Desc = "Second Liquid Composition", IsNComp = 1, HasBasis = 1, LowBound = 0.0, UpBound = 1.0 },
            new VarInfo { Id = 4, Name = "Y", Dim = "frac", Desc = "Vapor Composition", IsNComp = 1, HasBasis = 1, LowBound = 0.0, UpBound = 1.0 },
            new VarInfo { Id = 13, Name = "VapPres", Dim = "pres", Desc = "Vapor Pressure" },
            new VarInfo { Id = 17, Name = "LatHeat", Dim = "enth", Desc = "Latent Heat" },
            new VarInfo { Id = 18, Name = "SatLiqDens", Dim = "dens", Desc = "Sat Liquid Density" },
            new VarInfo { Id = 20, Name = "LiqVisc", Dim = "visc", Desc = "Sat Liquid Viscosity" },
            new VarInfo { Id = 24, Name = "SurfTens", Dim = "surf", Desc = "Surface Tension" }
        };

        public static readonly DataTypeInfo[] DataTypes =
        {
            new DataTypeInfo { Id = 1, Name = "Equil", Desc = "Equilibrium", AllowIso = 1, ReqNCmp = 2, ReqVar = new[] { 0, 1, 2, 3, 4 } },
            new DataTypeInfo { Id = 2, Name = "TDepProp", Desc = "Temp Dependent", AllowIso = 0, ReqNCmp = 1, ReqVar = new[] { 1, 13, 17, 18, 20, 24 } }
        };
    }
}
