using System.Collections.Generic;

using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Utilities.ThermoData
{
    /// <summary>
    /// Carries an assay name and a cut set name together.
    /// </summary>
    public class AssayProcessingPayLoad
    {
        public string AssayName { get; set; }
        public string CutSetName { get; set; }
    }

    public interface IFluidTypeBinaryParameterInfo
    {
        // Gets the data for the binary parameters the user has requested to view and edit in the two component widget
        IList<PropertyColumnData> BipParameterHeaders { get; }

        // Gets the parameters of the binary components interaction parameters.
        /// <summary>
        /// Gets the element data related to the core's columns based on the type of elements at the row.
        /// Key: Component ID
        /// Value: Component Name
        /// </summary>
        IDictionary<string, FluidTypeBipParameterData> BipComponentsPairData { get; }
    }

    public class FluidTypeBinaryParameterInfo : IFluidTypeBinaryParameterInfo
    {
        // Gets the data for the binary parameters the user has requested to view and edit in the two component widget
        public IList<PropertyColumnData> BipParameterHeaders { get; }

        // Gets the parameters of the binary components interaction parameters.
        /// <summary>
        /// Gets the element data related to the core's columns based on the type of elements at the row.
        /// Key: Component ID
        /// Value: Component Name
        /// </summary>
        public IDictionary<string, FluidTypeBipParameterData> BipComponentsPairData { get; }

        /// <summary>
        /// Both arguments must be non-null. The references are stored as given, not copied.
        /// </summary>
        public FluidTypeBinaryParameterInfo(IList<PropertyColumnData> bipParameterHeaders, IDictionary<string, FluidTypeBipParameterData> bipComponentsPairData ) {

            bipParameterHeaders.ThrowIfNullArgument(nameof(bipParameterHeaders));
            bipComponentsPairData.ThrowIfNullArgument(nameof(bipComponentsPairData));
            BipComponentsPairData = bipComponentsPairData;
            BipParameterHeaders = bipParameterHeaders;
        }
    }

	/// <summary>
	/// Lists and indexes current list of binary pairs and related parameter data, each pair can have multiple methods
	/// </summary>
    public interface IFluidTypeBipData
	{
		// key: ComponentID1 + '#' + ComponentID2, Values contains BIPParameters for MethodNames grouped by bank
		IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> BinaryParameterInfoData { get; } 
	}

	/// <summary>
	/// Wraps a read-only map of pairs; null is rejected.
	/// </summary>
	public class FluidTypeBipData : IFluidTypeBipData
	{
		public FluidTypeBipData(IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> binaryParameterInfoData)
		{
			binaryParameterInfoData.ThrowIfNullArgument(nameof(binaryParameterInfoData));
			BinaryParameterInfoData = binaryParameterInfoData;
		}

		/// <summary>
		/// Keys have the form built by FluidTypeMethodDataUtils.CreateBipDataKey, such as "A#B".
		/// Order matters, so "B#A" is a different key.
		/// </summary>
		public IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> BinaryParameterInfoData { get; }
	}
}
