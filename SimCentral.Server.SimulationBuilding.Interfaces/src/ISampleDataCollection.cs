/*
 * Holds sample data as lists of doubles, together with named points and a lookup of a sample's
 * index by name.
 */
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   public interface ISampleDataCollection
   {
      IEnumerable<string> PointNames { get; }

      bool IsDataPresent();

      List<List<double>> GetSampleData();

      int FindSampleIndex(string sampleName);
   }
}
