namespace SimCentral.Server.Migration.Parser
{
   /// <summary>
   /// How a PPDX property maps to a library property: its name, property code and unit class.
   /// </summary>
   internal class FixedPropertyInfo
   {
      /// <summary>
      /// The library's property codes (the PPDX import's numbering).
      /// </summary>
      internal enum PropertyCode
      {
         VaporPressure = 0,
         IdealEnthalpy = 1,
         LiquidEnthalpy = 2,
         LatentHeat = 3,
         LiquidDensity = 4,
         LiquidThermal = 5,
         VaporThermal = 6,
         LiquidViscosity = 7,
         VaporViscosity = 8,
         SurfaceTension = 9,
         SolidEnthalpy = 11,
         SolidDensity = 12,
         IdealGasCp = 13,
         LiquidCp = 14,
         SolidCp = 15,
         None = 999
      }

      internal FixedPropertyInfo(string propName, PropertyCode propCode, string uomClass)
      {
         this.PropName = propName;
         this.PropCode = propCode;
         this.UomClass = uomClass;
      }

      internal string PropName { get; }

      internal PropertyCode PropCode { get; }

      internal string UomClass { get; }
   }
}
