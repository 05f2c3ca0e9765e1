/*
 * Caches sample history per snapshot id, holding each entry in one of two forms: the raw point
 * names and sample rows, or a built SampleDataCollection. Every add stores the raw form and drops
 * any built one. GetSampleDataCollection builds the collection on first request and swaps it into
 * the entry, so later requests for that id return the same object. ActOnHistory decides between
 * storing and removing from whether the history holds data.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public class HistorySampleDataCollections
    {
        private readonly Dictionary<long, SamplesContainer> data = new Dictionary<long, SamplesContainer>();

        public ISampleDataCollection GetSampleDataCollection(long snapShotId)
        {
            // Returns null both for an unknown id and for an entry that holds neither form.
            if (!data.TryGetValue(snapShotId, out var container))
            {
                return null;
            }

            if (container.SampleDataCollection != null)
            {
                return container.SampleDataCollection;
            }

            if (container.PointsSamples == null)
            {
                return null;
            }

            var result = new SampleDataCollection(container.PointsSamples.PointNames, container.PointsSamples.Samples);
            // Replaces the raw form with the built one; the raw lists are not kept in the entry.
            data[snapShotId] = new SamplesContainer(null, result);
            return result;

        }

        public bool ContainsSnapshot(long snapShotId)
        {
            return data.ContainsKey(snapShotId);
        }

        internal void RemoveHistory(long snapShotId)
        {
            data.Remove(snapShotId);
        }

        internal void ActOnHistory(long snapShotId, IDataHistory dataHistory)
        {
            if (dataHistory.IsDataPresent())
            {
                AddHistory(snapShotId, dataHistory);
                return;
            }

            RemoveHistory(snapShotId);
        }

        internal void RemapHistory(long oldSnapshotId, long newSnapshotId)
        {
            // Dictionary.Add throws if newSnapshotId already has an entry, and the old entry then
            // stays in place; an unknown old id does nothing.
            if (data.TryGetValue(oldSnapshotId, out var container))
            {
                data.Add(newSnapshotId, container);
                data.Remove(oldSnapshotId);
            }
        }

        internal void AddSampleDataCollectionData(long snapShotId, List<string> pointNames, List<List<double>> samples)
        {
            data[snapShotId] = new SamplesContainer(new SimSampleDataCollection(pointNames, samples), null);
        }

        internal void AddHistory(long snapShotId, IDataHistory dataHistory)
        {
            // Goes through SampleDataCollection.GetSimSampleDataCollection so any IDataHistory can
            // be stored in the same raw form that AddSampleDataCollectionData uses.
            SimSampleDataCollection simDataHistory = SampleDataCollection.GetSimSampleDataCollection(dataHistory);
            data[snapShotId] = new SamplesContainer(new SimSampleDataCollection(simDataHistory.PointNames, simDataHistory.Samples), null);
        }
    }
}
