using SimCentral.Thermo.External.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Holds user overrides of component thermo data. Component names are matched ignoring case
    /// throughout, so "Water" and "WATER" refer to the same entries.
    /// </summary>
    public class OverriddenThermoDataCollection<T> where T : ThermoDependentOverriddenData
    {
        protected readonly IList<T> OverriddenProprs = new List<T>();

        /// <summary>
        /// Determines if any property is overridden 
        /// </summary>
        public bool Any => OverriddenProprs.Any(i => i.IsReady);

        /// <summary>
        /// Get all components that have atleast 1 property overridden
        /// </summary>
        public IEnumerable<string> GetAllOverriddenComponents()
        {
            // A set, so a component with several ready overrides is listed once; entries that are
            // not ready are skipped.
            HashSet<string> compNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var prop in OverriddenProprs.Where( i => i.IsReady) )
                compNames.Add(prop.CompName);
            return compNames;
        }

        /// <summary>
        /// Get Overridden data for a component 
        /// </summary>
        public IEnumerable<T> GetOverriddenDataForComponent(string compName)
        {
            // Includes entries that are not ready, unlike GetAllOverriddenComponents.
            return OverriddenProprs.Where(i => i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Renames Component Name in the Overridden Properties
        /// </summary>
        public void RenameComponent(string oldName, string newName)
        {
            // Setting the name does not remove the entry from the underlying list, so changing it
            // while the lazy query is being enumerated does not break the iteration.
            foreach (var prop in GetOverriddenDataForComponent(oldName))
                prop.CompName = newName;
        }

        /// <summary>
        /// Removes Overridden data for a component
        /// </summary>
        public void RemoveComponent(string compName)
        {
            // Removes one match per pass rather than removing while enumerating, which would
            // invalidate the enumerator; each pass rescans the list, so the cost is quadratic in
            // the number of matches.
            while (OverriddenProprs.Any(i => i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase)))
            {
                var prop = OverriddenProprs.First(i => i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase));
                OverriddenProprs.Remove(prop);
            }
        }

        public IEnumerable<T> GetOverriddenPropertiesForComps(IReadOnlyList<string> systemComps)
        {
            // Only ready overrides whose component is in systemComps; an empty systemComps yields
            // nothing.
            return OverriddenProprs.Where(_ => _.IsReady && systemComps.Any(__ => __.Equals(_.CompName, StringComparison.OrdinalIgnoreCase)));
        }
    }
}
