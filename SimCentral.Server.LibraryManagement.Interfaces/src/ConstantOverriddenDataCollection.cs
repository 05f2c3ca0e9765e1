/*
 * Collection of per-component constant property overrides, with lookup by property and component
 * name ignoring case, a lookup-or-create method and a deep-copy constructor.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using SimCentral.Thermo.External.Interfaces;

	public class ConstantOverriddenDataCollection : OverriddenThermoDataCollection<ConstantOverriddenData>
	{
		public ConstantOverriddenDataCollection()
		{
		}

		public ConstantOverriddenDataCollection(ConstantOverriddenDataCollection source)
		{
			foreach (var p in source.OverriddenProprs)
			{
				// The ConstantOverriddenData constructor copies the index/value pairs into its own
				// dictionary, so edits to the copy leave the source untouched.
				var newProp = new ConstantOverriddenData(p.Property, p.CompName, p.Data);
				this.OverriddenProprs.Add(newProp);
			}
		}

		public ConstantOverriddenData this[ConstantPropertyType property, string compName]
		{
			get
			{
				// Returns null when nothing matches; GetOrAdd creates the entry instead.
				return this.OverriddenProprs.FirstOrDefault(i => i.Property == property && i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase));
			}
		}

		public List<ConstantPropertyType> GetOverriddenProperties(List<string> systemComps)
		{
			return this.GetOverriddenPropertiesForComps(systemComps).Select(i => i.Property).ToList();
		}

		public ConstantOverriddenData GetOrAdd(ConstantPropertyType property, string compName)
		{
			var result = this.OverriddenProprs.FirstOrDefault(i => i.Property == property && i.CompName.Equals(compName, StringComparison.OrdinalIgnoreCase));

			if (result == null)
			{
				// A new entry has no data, so its IsReady stays false until values go into Data.
				result = new ConstantOverriddenData(property, compName);
				this.OverriddenProprs.Add(result);
			}

			return result;
		}
	}
}
