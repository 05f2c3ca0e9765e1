/*
 * Plain container for processed assay results: volume, molar and weight compositions, molecular
 * weight, specific gravity and normal boiling point lists for cut-set and light-end components,
 * component names, and simulated boiling points with their fractions.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System.Collections.Generic;

	public class AssayProcessedData
	{
		/// <summary>
		/// Every list starts empty rather than null, so callers can add items or read Count at
		/// once; nothing here keeps the lists the same length or their indices aligned.
		/// </summary>
		public IList<double> VolumeComposition { get; set; } = new List<double>();

		public IList<double> MolarComposition { get; set; } = new List<double>();

		public IList<double> WeightComposition { get; set; } = new List<double>();

		public IList<double> MolecularWeightsOfCutSet { get; set; } = new List<double>();

		public IList<double> SpecificGravityOfCutSet { get; set; } = new List<double>();

		public IList<double> NormalBoilingPointOfCutSet { get; set; } = new List<double>();

		public IList<double> MolecularWeightsOfLightEnds { get; set; } = new List<double>();

		public IList<double> SpecificGravityOfLightEnds { get; set; } = new List<double>();

		public IList<double> NormalBoilingPointOfLightEnds { get; set; } = new List<double>();

		public IList<string> AssayComponentNames { get; set; } = new List<string>();

		public IList<double> SimulatedNormalBoilingPoints { get; set; } = new List<double>();

		public IList<double> SimulatedFractions { get; set; } = new List<double>();
	}
}
