/*
 * Static lookup tables for correlated properties. ValidProps maps a correlated property key to the
 * property it defines and, for heat capacities, to the enthalpy property obtained by integrating
 * it; ValidCorrels holds the accepted correlation names. Both tables are static and stay empty
 * until Init runs, so Init must be called before any lookup. Calling Init again does not throw:
 * dictionary entries are overwritten through the indexer, and HashSet.Add ignores duplicates.
 */
namespace SimCentral.Server.Migration.Parser
{
   using System.Collections.Generic;

   /// <summary>
   /// Correlation properties map
   /// </summary>
   public class CorrelationInfo
   {
      /// <summary>
      /// Shared by every caller and filled only by Init; nothing here locks it.
      /// </summary>
      internal static Dictionary<string, CorrelationInfo> ValidProps = new Dictionary<string, CorrelationInfo>();
      internal static HashSet<string> ValidCorrels = new HashSet<string>();

      internal FixedPropertyInfo Property { get; }
      /// <summary>
      /// Holds the integrated counterpart; the three-argument constructor sets an empty placeholder
      /// with PropertyCode.None rather than null, so it can be read without a null check.
      /// </summary>
      internal FixedPropertyInfo Integrated { get; }

      /// <summary>
      /// Initializes a new instance of the <see cref="CorrelationInfo"/> class.
      /// </summary>
      /// <param name="propName">Name of the property.</param>
      /// <param name="propCode">The property code.</param>
      /// <param name="uomClass">The UOM class.</param>
      internal CorrelationInfo(string propName, FixedPropertyInfo.PropertyCode propCode, string uomClass)
      {
         Property = new FixedPropertyInfo(propName, propCode, uomClass);
         Integrated = new FixedPropertyInfo("", FixedPropertyInfo.PropertyCode.None, "");
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="CorrelationInfo"/> class.
      /// </summary>
      /// <param name="propName">Name of the property.</param>
      /// <param name="propCode">The property code.</param>
      /// <param name="uomClass">The UOM class.</param>
      /// <param name="integratedName">Name of the integrated property.</param>
      /// <param name="integratedCode">The integrated code.</param>
      internal CorrelationInfo(string propName, FixedPropertyInfo.PropertyCode propCode, string uomClass, string integratedName, FixedPropertyInfo.PropertyCode integratedCode)
      {
         Property = new FixedPropertyInfo(propName, propCode, uomClass);
         // The integrated property always gets the "Enthalpy" UOM class, whatever uomClass the
         // base property uses.
         Integrated = new FixedPropertyInfo(integratedName, integratedCode, "Enthalpy");
      }

      /// <summary>
      /// Initializes this instance.
      /// </summary>
      internal static void Init()
      {
         // CAPE-OPEN properties per correlated property key
         ValidProps["PVL"] = new CorrelationInfo("VaporPressure", FixedPropertyInfo.PropertyCode.VaporPressure, "Pressure");
         ValidProps["HLV"] = new CorrelationInfo("LatentHeat", FixedPropertyInfo.PropertyCode.LatentHeat, "Enthalpy");
         // Only CPIG, CP-L and CP-S use the five-argument form, pairing a heat capacity with an
         // enthalpy property; every other key has the empty integrated placeholder.
         ValidProps["CPIG"] = new CorrelationInfo("IdealGasCp", FixedPropertyInfo.PropertyCode.IdealGasCp, "Cp", "IdealEnthapy", FixedPropertyInfo.PropertyCode.IdealEnthalpy);
         ValidProps["CP-L"] = new CorrelationInfo("LiquidCp", FixedPropertyInfo.PropertyCode.LiquidCp, "Cp", "LiquidEnthalpy", FixedPropertyInfo.PropertyCode.LiquidEnthalpy);
         ValidProps["CP-S"] = new CorrelationInfo("SolidCp", FixedPropertyInfo.PropertyCode.SolidCp, "Cp", "SolidEnthalpy", FixedPropertyInfo.PropertyCode.SolidEnthalpy);
         ValidProps["DEN-L"] = new CorrelationInfo("LiquidDensity", FixedPropertyInfo.PropertyCode.LiquidDensity, "Density");
         ValidProps["DEN-S"] = new CorrelationInfo("SolidDensity", FixedPropertyInfo.PropertyCode.SolidDensity, "Density");
         ValidProps["VIS-V"] = new CorrelationInfo("VaporViscosity", FixedPropertyInfo.PropertyCode.VaporViscosity, "Viscosity");
         ValidProps["VIS-L"] = new CorrelationInfo("LiquidViscosity", FixedPropertyInfo.PropertyCode.LiquidViscosity, "Viscosity");
         ValidProps["K-V"] = new CorrelationInfo("VaporThermal", FixedPropertyInfo.PropertyCode.VaporThermal, "Conductivity");
         ValidProps["K-L"] = new CorrelationInfo("LiquidThermal", FixedPropertyInfo.PropertyCode.LiquidThermal, "Conductivity");
         ValidProps["SFTN"] = new CorrelationInfo("SurfaceTension", FixedPropertyInfo.PropertyCode.SurfaceTension, "Surface");
         ValidProps["H-L"] = new CorrelationInfo("LiquidEnthalpy", FixedPropertyInfo.PropertyCode.LiquidEnthalpy, "Enthalpy");
         ValidProps["H-S"] = new CorrelationInfo("SolidEnthalpy", FixedPropertyInfo.PropertyCode.SolidEnthalpy, "Enthalpy");

         // Names are stored in upper case, and the set uses the default case-sensitive comparer,
         // so a lookup matches only an exact-case name.
         ValidCorrels.Add("POLYNOM");
         ValidCorrels.Add("EPOLYNOM");
         ValidCorrels.Add("ANTOINE");
         ValidCorrels.Add("EXANTOINE");
         ValidCorrels.Add("WATSON");
         ValidCorrels.Add("WAGNER");
         ValidCorrels.Add("SUTHERLAND");
         ValidCorrels.Add("KIRCHHOFF");
         ValidCorrels.Add("RACKETT");
         ValidCorrels.Add("CPL1");
         ValidCorrels.Add("CPL2");
         ValidCorrels.Add("VIS1");
         ValidCorrels.Add("ALYLEE");
         ValidCorrels.Add("KIR1");
         ValidCorrels.Add("DIP4");
         ValidCorrels.Add("DIP5");
         ValidCorrels.Add("VIR2");
         ValidCorrels.Add("D104");
      }
   }
}
