/*
 * Keeps override entries keyed by correlation property, equation number and component name, with
 * names compared ignoring case. GetOrAdd creates entries and clears the latest mark on entries for
 * the same property and component with other equations. GetLatest reads the latest entry back, and
 * the indexer finds an exact entry. The copy constructor builds independent entries, so edits to
 * the copy leave the source alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class TemperatureDependentOverriddenDataCollection : OverriddenThermoDataCollection<TemperatureDependentOverriddenData>
    {
        public TemperatureDependentOverriddenDataCollection() { }
        /// <summary>
        /// Copies each entry field by field into a new object, including its coefficient dictionary
        /// and status array.
        /// </summary>
        public TemperatureDependentOverriddenDataCollection(TemperatureDependentOverriddenDataCollection source)
        {
            foreach (var prop in source.OverriddenProprs)
            {
                var newProp = new TemperatureDependentOverriddenData(prop.Property, prop.Equation, prop.CompName)
                {
                    TempUnit = prop.TempUnit,
                    TUStatus = prop.TUStatus,
                    Equation = prop.Equation,
                    EqStatus = prop.EqStatus,
                    PropUnit = prop.PropUnit,
                    PUStatus = prop.PUStatus,
                    Log = prop.Log,
                    LogStatus = prop.LogStatus,
                    Basis = prop.Basis,
                    PBStatus = prop.PBStatus,
                    TC = prop.TC,
                    TcStatus = prop.TcStatus,
                    TMin = prop.TMin,
                    TminStatus = prop.TminStatus,
                    TMax = prop.TMax,
                    TmaxStatus = prop.TmaxStatus,
                    IsLatest = prop.IsLatest
                };
                foreach (var coeff in prop.Coeffs)
                {
                    newProp.Coeffs[coeff.Key] = coeff.Value;
                }

                Array.Copy(prop.CoeffStatus, newProp.CoeffStatus, prop.CoeffStatus.Length);
                OverriddenProprs.Add(newProp);
            }
        }

        /// <summary>
        /// Returns null when nothing matches; a null equation number matches only entries whose
        /// equation is also null.
        /// </summary>
        public TemperatureDependentOverriddenData this[CorrProperty property, int? eqNum, string compName]
        {
            get { return OverriddenProprs.FirstOrDefault(i => i.Property == property && i.Equation == eqNum && i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// Uses only ready entries of the given components. A property appears once per matching
        /// entry, so it can repeat across components.
        /// </summary>
        public List<CorrProperty> GetOverriddenProperties(List<string> systemComps)
        {
            return GetOverriddenPropertiesForComps(systemComps).Select(i => i.Property).ToList();
        }

        /// <summary>
        /// With property P and entry (P, 4, "A") latest, GetOrAdd(P, 5, "A") adds a new entry,
        /// marks it latest and clears IsLatest on the equation-4 entry, which then stops being
        /// ready though its data stays. A new entry has no flags set, so it is not ready until
        /// SetOverriddenStatus sets one.
        /// </summary>
        public TemperatureDependentOverriddenData GetOrAdd(CorrProperty property, int? eqNum, string compName)
        {
            TemperatureDependentOverriddenData data = OverriddenProprs.FirstOrDefault(i => i.Property == property && i.Equation == eqNum && i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase));
            if (data == null)
            {
                data = new TemperatureDependentOverriddenData(property, eqNum, compName);
                OverriddenProprs.Add(data);
            }

            if (!data.IsLatest)
            {
                data.IsLatest = true;
                foreach (var latest in OverriddenProprs.Where(i => i.Property == property && eqNum != i.Equation &&
                                                                   compName.Equals(i.CompName, StringComparison.OrdinalIgnoreCase)))
                {
                    latest.IsLatest = false;
                }
            }

            return data;
        }

        /// <summary>
        /// Returns the latest entry regardless of its status flags, or null if no matching entry is
        /// marked latest.
        /// </summary>
        public TemperatureDependentOverriddenData GetLatest(CorrProperty property, string compName)
        {
            return OverriddenProprs.FirstOrDefault(i => i.Property == property && i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase) && i.IsLatest);
        }
    }
}
