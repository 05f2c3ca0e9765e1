/*
 * Carries a point-name list and its sample rows as one pair; the readonly fields fix the
 * references, not the list contents.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
	public class SimSampleDataCollection
	{
		public readonly List<string> PointNames;
		public readonly List<List<double>> Samples;

		public SimSampleDataCollection()
		{
			// Both stay null here, so readers must check.
			PointNames = null;
			Samples = null;
		}

		public SimSampleDataCollection(List<string> pointNames, List<List<double>> flatDataSamples)
		{
			PointNames = pointNames;
			Samples = flatDataSamples;
		}
	}
}
