/*
 * Pairs historian point names with sample rows, either taken from a data history or supplied
 * directly, and wraps itself in a PointDataContainer. Lists are kept by reference, so
 * GetSampleData and the internal accessors return the very lists the constructor received.
 */
using System.Collections.Generic;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
	public class SampleDataCollection : ISampleDataCollection
	{
		public PointDataContainer PointData;
		private readonly List<string> pointNames;
		private readonly List<List<double>> samples;

		public SampleDataCollection(IDataHistory dataHistory)
		{
			var temp = GetSimSampleDataCollection(dataHistory);

			pointNames = temp.PointNames;
			samples = temp.Samples;

			// Created last, so the container gets an instance whose lists are already set.
			PointData = new PointDataContainer(this);
		}

		public SampleDataCollection(List<string> pointNames, List<List<double>> flatDataSamples)
		{
			this.pointNames = pointNames;
			samples = flatDataSamples;

			PointData = new PointDataContainer(this);
		}

		public static SimSampleDataCollection GetSimSampleDataCollection(IDataHistory dataHistory)
		{
			var dict = dataHistory.GetSamplesDataSetWise();

			var allSamples = new List<List<double>>();

			// Rows are appended dynamic, then threshold, then static; with 2 dynamic and 1 static
			// row, indices 0–1 are dynamic and 2 is static.
			allSamples.AddRange(dict[DataSetType.DynamicDataSet]);
			allSamples.AddRange(dict[DataSetType.ThresholdDataSet]);
			allSamples.AddRange(dict[DataSetType.StaticDataSet]);

			return new SimSampleDataCollection
			(
				new List<string>(dataHistory.PointNames),
				allSamples
			);
		}

		public IEnumerable<string> PointNames => pointNames;

		internal List<string> PointNamesData => pointNames;

		/// <summary>
		/// Judged by names alone; an empty samples list still reports true.
		/// </summary>
		public bool IsDataPresent() => pointNames.Count > 0;

		public List<List<double>> GetSampleData() => samples;

		internal List<List<double>> SampleDataData => samples;

		/// <summary>
		/// Ordinal, case-sensitive match; returns the first index on duplicates and -1 when absent.
		/// </summary>
		public int FindSampleIndex(string sampleName) => pointNames.FindIndex(p => string.CompareOrdinal(p, sampleName) == 0);
	}
}
