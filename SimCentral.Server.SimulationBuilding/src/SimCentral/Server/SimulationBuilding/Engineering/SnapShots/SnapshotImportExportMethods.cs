/*
 * Builds the XML element that stores one snapshot. Caller-supplied children come first, then the
 * definition fields, the tag collections with their CSV column layout, the snapshot CSV as CDATA,
 * and finally any sample history. In Dynamics mode the persistence snapshot takes the simulation's
 * live history. Other snapshots take the history stored under their ObjectId.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static SimCentral.Server.SimulationBuilding.Engineering.Historian.HistoryImportExportMethods;
using static SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationImportExportMethods;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public static class SnapshotImportExportMethods
    {
        /// <summary>
        /// Element and attribute names equal the constant names through nameof; Solved is written
        /// with the Yes and No strings.
        /// </summary>
        private const string Name = nameof(Name);
        private const string Version = nameof(Version);
        private const string Description = nameof(Description);
        private const string Hidden = nameof(Hidden);
        private const string IsAutoSnapshot = nameof(IsAutoSnapshot);
        private const string Date = nameof(Date);
        private const string Solved = nameof(Solved);
        private const string Mode = nameof(Mode);
        private const string Yes = "Yes";
        private const string No = "No";
        private const string Data = nameof(Data);
        private const string Action = nameof(Action);
        private const string OpenSpecSet = nameof(OpenSpecSet);
        private const string StartDateTime = nameof(StartDateTime);
        private const string Span = nameof(Span);

        public static XElement AssembleSnapshotXmlMsg(XNamespace ns, SnapshotMetadata snapshot, SimDataForSnapshot simDataForSnapshot, params XElement[] elements)
        {
            // The element name comes from the snapshot's item type, and the caller's elements come
            // before all generated children.
            var snapshotElement = new XElement(ns + snapshot.ItemTypeString, elements);

            AssembleSnapshotDefinitionData(ns, snapshot, snapshotElement);

            AssembleSnapshotTagCollections(ns, snapshot, snapshotElement);

            AssembleSnapshotData(ns, snapshot, snapshotElement);

            // The early return means the persistence snapshot never also gets an entry from the
            // sample dictionary.
            if (simDataForSnapshot.SimulationModeMode == SimulationMode.Dynamics && snapshot.Name == simDataForSnapshot.PersistenceSnapshotName)
            {
                var historyElement = AssembleHistoryXmlMsg(simDataForSnapshot.DataHistoryData, ns);
                snapshotElement.Add(historyElement);
                return snapshotElement;
            }

            // A snapshot with no entry in the dictionary is written without a history element.
            if (simDataForSnapshot.SampleDataCollectionDictionary.TryGetValue(snapshot.ObjectId, out var sampleDataCollection))
            {
                var sampleDataCollectionElement = AssembleHistoryXmlMsg(sampleDataCollection, ns);
                snapshotElement.Add(sampleDataCollectionElement);
            }

            return snapshotElement;
        }

        private static void AssembleSnapshotTagCollections(XNamespace ns, SnapshotMetadata snapshot, XElement element)
        {
            // The container, with its column header, is added only when at least one tag
            // collection has CSV data; collections with empty data are left out entirely.
            var tagCollectionsElement = AssembleSnapshotTagCollectionRecords(ns);

            int count = 0;

            foreach (var tagCollection in snapshot.TagCollection.Where(t => !string.IsNullOrEmpty(t.CData)))
            {
                var tagCollectionElement = AddAssembleTagCollectionXmlMsg(ns, tagCollection);
                tagCollectionsElement.Add(tagCollectionElement);
                count++;
            }

            if (count > 0)
            {
                element.Add(tagCollectionsElement);
            }
        }

        private static XElement AddAssembleTagCollectionXmlMsg(XNamespace ns, ISnapshotTagCollection snapshotTagCollection)
        {
            var element = new XElement(ns + "TagCollection");

            // A blank name is omitted; StartDateTime is always written.
            if (!string.IsNullOrWhiteSpace(snapshotTagCollection.Name))
            {
                element.Add(new XElement(ns + Name, snapshotTagCollection.Name));
            }

            element.Add(new XElement(ns + StartDateTime, snapshotTagCollection.StartDateTime));

            // Span goes through ToInvariantString and is written only when that text is not blank.
            var span = snapshotTagCollection.Span.ToInvariantString();
            if (!string.IsNullOrWhiteSpace(span))
            {
                element.Add(new XElement(ns + Span, span));
            }

            if (!string.IsNullOrWhiteSpace(snapshotTagCollection.CData))
            {
                AddData(ns, element, snapshotTagCollection.CData);
            }

            return element;
        }

        internal static void AssembleSnapshotDefinitionData(XNamespace ns, SnapshotMetadata snapshot, XElement element)
        {
            AssembleSnapshotAttributes(snapshot, element);

            // Name is always written, even when empty, while Version and Description are dropped
            // when blank.
            element.Add(new XElement(ns + Name, snapshot.Name));

            if (!string.IsNullOrWhiteSpace(snapshot.Version))
            {
                element.Add(new XElement(ns + Version, snapshot.Version));
            }

            if (!string.IsNullOrWhiteSpace(snapshot.Description))
            {
                element.Add(new XElement(ns + Description, snapshot.Description));
            }

            var elementIsSolved = new XElement(ns + Solved, snapshot.IsSolved ? Yes : No);

            element.Add(elementIsSolved);

            element.Add(new XElement(ns + Mode, snapshot.SimulationMode));

            // default(int) is 0, so OpenSpecSet is written only when it is zero or more; negative
            // values are left out.
            if (snapshot.OpenSpecSet >= default(int))
            {
                element.Add(new XElement(ns + OpenSpecSet, snapshot.OpenSpecSet));
            }

            // HasFlag(All) holds only when every bit of All is set, so Action is written only for
            // a partial set of actions.
            if (!snapshot.SnapshotActions.HasFlag(SnapshotActions.All))
            {
                element.Add(new XElement(ns + Action, snapshot.SnapshotActions));
            }

            element.Add(new XElement(ns + Date, snapshot.CreatedDate));
        }

        private static void AssembleSnapshotAttributes(SnapshotMetadata snapshot, XElement element)
        {
            // Hidden is written only when true, while IsAutoSnapshot is always written.
            if (snapshot.Hidden)
            {
                element.SetAttributeValue(Hidden, snapshot.Hidden);
            }

            element.SetAttributeValue(IsAutoSnapshot, snapshot.IsAutoSnapshot);
        }

        internal static void AssembleSnapshotData(XNamespace ns, SnapshotMetadata snapshot, XElement element)
        {
            // Without a temp file the Data element is still written, holding empty CDATA.
            var snapshotCsvData = string.IsNullOrEmpty(snapshot.TempFileName) ? string.Empty : snapshot.SnapshotCsvData;

            AddData(ns, element, snapshotCsvData);
        }

        private static void AddData(XNamespace ns, XElement element, string str)
        {
            element.Add(new XElement(ns + Data, new XCData(str)));
        }

        private static XElement AssembleSnapshotTagCollectionRecords(XNamespace ns)
        {
            // Positions are 1-based.
            XElement createColumnNameElement(string name, int position)
            {
                return new XElement(ns + "Column",
                    new XAttribute("position", position),
                    name);
            }

            // The eight columns follow the order in which
            // SnapshotTagCollection.AddTagCollectionData reads fields 0 to 7 of each CSV row.
            return new XElement(ns + "TagCollections",
                    new XElement(ns + "Format",
                        new XAttribute("data", "CSV"),
                        createColumnNameElement("TagName", 1),
                        createColumnNameElement("SimVariable", 2),
                        createColumnNameElement("TagValue", 3),
                        createColumnNameElement("Quality", 4),
                        createColumnNameElement("ScreenedValue", 5),
                        createColumnNameElement("LastGoodValue", 6),
                        createColumnNameElement("MinValue", 7),
                        createColumnNameElement("MaxValue", 8)
                        ));
        }

        /// <summary>
        /// Per-simulation inputs for the history part. DataHistoryData is read only for the
        /// Dynamics persistence snapshot, and the dictionary is keyed by snapshot ObjectId.
        /// </summary>
        public struct SimDataForSnapshot
        {
            public SimulationMode SimulationModeMode;
            public string PersistenceSnapshotName;
            public SimSampleDataCollection DataHistoryData;
            public IReadOnlyDictionary<long, SimSampleDataCollection> SampleDataCollectionDictionary;
        }
    }
}
