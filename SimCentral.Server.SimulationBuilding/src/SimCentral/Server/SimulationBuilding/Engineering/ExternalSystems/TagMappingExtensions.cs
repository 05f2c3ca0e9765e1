/*
 * Null-safe readers for a tag mapping's tag data and mapped variable, used by the export and by
 * callers. Each returns a fixed default when the tag, its value-quality-timestamp record or the
 * variable reference is missing: an empty string, NaN, Uncertain quality or Unknown data type.
 */
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Globalization;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems
{
	public static class TagMappingExtensions
	{
		public static bool GetIsTagValid(this ITagMapping @this)
		{
			if (@this.Tag == null)
			{
				return false;
			}
			return @this.Tag.IsTagValid;
		}

		public static string GetTagName(this ITagMapping @this)
		{
			if (@this.Tag == null)
			{
				return string.Empty;
			}
			return @this.Tag.Name;
		}

		public static string GetTagFullName(this ITagMapping tagMapping)
		{
			return tagMapping.Tag?.FullName ?? string.Empty;
		}

		public static string GetPIPointName(this ITagMapping tagMapping)
		{
			return tagMapping.Tag?.PIPointName ?? string.Empty;
		}

		public static string GetTagUOM(this ITagMapping @this)
		{
			if (@this.Tag == null)
			{
				return string.Empty;
			}
			return @this.Tag.UOM;
		}

		public static string GetPIPointUOM(this ITagMapping tagMapping)
		{
			if (tagMapping.Tag == null)
			{
				return string.Empty;
			}
			return tagMapping.Tag.PIPointUOM;
		}

		public static TagDataType GetTagDataType(this ITagMapping @this)
		{
			return @this.Tag?.TagDataType ?? TagDataType.Unknown;
		}

		/// <summary>
		/// This does not assume VQT is set whenever Tag is set. A tag with a null VQT returns NaN here,
		/// as the quality and timestamp getters also handle that case.
		/// </summary>
		public static double GetTagValue(this ITagMapping @this)
		{
			// A record that exists but has no value also gives NaN.
			if (@this.Tag == null || @this.Tag.VQT == null || !@this.Tag.VQT.Value.HasValue)
			{
				return double.NaN;
			}
			return @this.Tag.VQT.Value.Value;
		}

		public static Quality GetTagQuality(this ITagMapping @this)
		{
			if (@this.Tag == null || @this.Tag.VQT == null)
			{
				return Quality.Uncertain;
			}
			return @this.Tag.VQT.Quality;
		}

		public static string GetTagTimeStamp(this ITagMapping @this)
		{
			if (@this.Tag == null || @this.Tag.VQT == null)
			{
				return string.Empty;
			}
			// Formatted with the invariant culture, so the text is the same whatever the server's
			// culture.
			return @this.Tag.VQT.TimeStamp.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Returns the variable's value converted to the mapping's unit, or to the display unit
		/// when the mapping has none; an unresolved reference gives NaN.
		/// </summary>
		public static double GetVariableValue(this ITagMapping @this)
		{
			if (@this.VariableReference == null)
			{
				return double.NaN;
			}
            var varParam = @this.GetVariableParam(out string indexName);
            if (varParam != null)
            {
                return ExtensionMethods.GetVariableParameterValue(varParam, indexName, @this.VarUOM, out _, out _);
            }
            return double.NaN;
        }

		/// <summary>
		/// Builds "Sim:" followed by the simulation name, main flowsheet name and cached reference
		/// name joined by dots; with no variable reference it returns an empty string.
		/// </summary>
		public static string GetVariablePrimaryKey(this ITagMapping @this)
		{
			var variablePrimaryKey = string.Empty;
			if (@this.VariableReference != null)
			{
                var sim = @this.TopObject as Engineering.Simulations.ISimulation;
                variablePrimaryKey = $"Sim:{string.Join(".", sim.Name, sim.MainFlowsheet.Name, @this.VariableReference.CachedReferenceName)}";
			}
			return variablePrimaryKey;
		}
	}
}
