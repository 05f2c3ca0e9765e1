/*
 * Builds an XML export of a simulation. AssembleSimulationXmlMsgWithReadLock takes the simulation
 * read lock and, while holding it, builds the core element: metadata, slate, mode, solve setting,
 * snapshot name, library references and libraries, main flowsheet, open spec sets and slates.
 * Under the same lock it copies scenarios, snapshot metadata, optimization sets, tag collections,
 * snapshot sample data and case studies into plain info objects. After the lock is released those
 * copies become child sections, which are left out when their collection is empty. Finally, every
 * ISimulationSerializer found in the composition container appends its own data.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Engineering.Optimization;
    using Engineering.Scenarios;
    using Engineering.ExternalSystems;
    using Engineering.CaseStudy;
    using Engineering.Models;
    using Engineering.Visitors;
    using Shared;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Tasks;
    using Ixvoto.Utilities.Utilities;
    using Interfaces;
    using LibraryManagement.Engineering;
    using ExternalSystems = Engineering.ExternalSystems;
    using Engineering.Historian;
    using Engineering.Snapshots;
    using CaseStudy = Engineering.CaseStudy;
    using Ixvoto.Utilities.DependencyContainer;
    using System.ComponentModel.Composition.Hosting;
    using NextGenServices.Contract.ISimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// Helper methods used for Import and Export
    /// </summary>
    public class SimulationImportExportMethods
    {
        /// <summary>
        /// Element name for the simulation's persistence snapshot name; used for the core element
        /// and not for the Snapshots section.
        /// </summary>
        private const string SnapshotElementName = "Snapshot";

        /// <summary>
        /// Every member is static, and the private constructor stops instances from being created.
        /// </summary>
        private SimulationImportExportMethods()
        {
        }

        /// <summary>
        /// Assembles the simulation XML message.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="ns">The XML namespace to be used for the simulation element and any subelements.</param>
        /// <param name="elements">The additional XML elements to append.  These may be child elements that are themselves already defined with their own namespace.</param>
        /// <returns>an XML representation of the flowsheet.</returns>
        public static XElement AssembleSimulationXmlMsg(ISimulation simulation, XNamespace ns, params XElement[] elements)
        {
            // Forwards with needsReadLock set to false; the called method still enters the
            // simulation read lock before building.
            return SimulationImportExportMethods.AssembleSimulationXmlMsgWithReadLock(simulation, ns, false, elements);
        }

        /// <summary>
        /// Assembles the simulation XML message with a read lock.
        /// </summary>
        /// <param name="simulation">The simulation.</param>
        /// <param name="ns">The XML namespace to be used for the simulation element and any subelements.</param>
        /// <param name="needsReadLock">Indication whether a read lock shall be acquired.</param>
        /// <param name="elements">The additional XML elements to append.  These may be child elements that are themselves already defined with their own namespace.</param>
        /// <returns>an XML representation of the flowsheet.</returns>
        public static XElement AssembleSimulationXmlMsgWithReadLock(ISimulation simulation, XNamespace ns, bool needsReadLock, params XElement[] elements)
        {
            // if using the using syntax, lockAcquired is not available in the
            // ExitRead.
            XElement simulationExportMsg;
            // These copies are declared before the try block so they stay in scope after the
            // finally block has released the lock.
            List<ScenarioImportExportMethods.ScenarioInfo> scenarioInfosCopy;
            ICollection<SnapshotMetadata> snapshotsMetadatasCopy;
            List<OptimizationSetImportExport.OptimizationSetInfo> optimizationSetInfosCopy;
            List<TagCollectionImportExport.TagCollectionInfo> tagCollectionsInfosCopy;
            SnapshotImportExportMethods.SimDataForSnapshot simDataForSnapshotCopy;
            List<CaseStudyImportExport.CaseStudyInfo> caseStudyInfosCopy;

            // EnterRead reports a timeout by returning false instead of throwing. The result is
            // kept so the finally block can hand it to ExitRead.
            bool lockAcquired = SimulationLockEnterRead(simulation, TaskHelper.DefaultTimeoutMs);
            try
            {
                // The check sits inside the try block, so the finally block still runs and
                // ExitRead is told the lock was not taken.
                if (!lockAcquired)
                {
                    throw new TimeoutException("unable to acquire simulation read lock for assembling simulation xml.");
                }

                // The core element reads live simulation state, so it is built while the read lock
                // is held.
                simulationExportMsg = AssembleSimulationXmlMsgUsingSimulation(ns, simulation, elements);
                // Each collection is turned into plain info objects here, so the XML for those
                // sections can be built after the lock is released.
                SimItemsCopy(simulation, out scenarioInfosCopy, out snapshotsMetadatasCopy, out optimizationSetInfosCopy, out tagCollectionsInfosCopy, out simDataForSnapshotCopy, out caseStudyInfosCopy); //Coping vars out of the critical section
            }
            finally
            {
                // Passing lockAcquired tells ExitRead whether entry succeeded, including the
                // timeout path above.
                SimulationLockExitRead(simulation, lockAcquired);
            }

            // Sections are appended in this order: snapshots, scenarios, optimization sets, case
            // studies, tag collections, and then extension data. This order fixes their position
            // in the output element.
            AssembleSnapshots(ns, snapshotsMetadatasCopy, simDataForSnapshotCopy, simulationExportMsg);
            AssembleScenarios(ns, scenarioInfosCopy, simulationExportMsg);
            AssembleOptimizationSets(ns, optimizationSetInfosCopy, simulationExportMsg);
            AssembleCaseStudies(ns, caseStudyInfosCopy, simulationExportMsg);
            AssembleTagCollections(ns, tagCollectionsInfosCopy, simulationExportMsg);
            // Extension serializers run outside the read lock and receive the live simulation, not
            // a copy.
            AssembleDataForSimulationExtensions(simulation, ns, simulationExportMsg);

            return simulationExportMsg;
        }

        /// <summary>
        /// Looks up all ISimulationSerializer exports in the CompositionContainer from
        /// ServiceProvider.Instance. If the provider or the container is missing, the
        /// null-conditional chain yields null and nothing is appended. Otherwise each serializer
        /// appends to element in the order the container enumerates them.
        /// </summary>
        private static void AssembleDataForSimulationExtensions(ISimulation simulation, XNamespace ns, XElement element)
        {
            var serializers = ServiceProvider.Instance?.GetService<CompositionContainer>()?.GetExportedValues<ISimulationSerializer>();
            if (serializers == null)
            {
                return;
            }

            foreach (var serializer in serializers)
            {
                serializer.Assemble(simulation, ns, element);
            }
        }

        /// <summary>
        /// The cast to ISimulationInternal throws InvalidCastException if the simulation does not
        /// implement that interface; the same holds for the exit call below.
        /// </summary>
        private static bool SimulationLockEnterRead(ISimulation simulation, int timeout)
        {
            return ((ISimulationInternal)simulation).SimulationLock.EnterRead(timeout);
        }

        private static void SimulationLockExitRead(ISimulation simulation, bool lockAcquired)
        {
            ((ISimulationInternal)simulation).SimulationLock.ExitRead(lockAcquired);
        }

        /// <summary>
        /// Called only while the caller holds the simulation read lock. Each out value is a list or
        /// object detached from the live collections, so later XML building does not enumerate
        /// them.
        /// </summary>
        private static void SimItemsCopy(ISimulation simulation,
            out List<ScenarioImportExportMethods.ScenarioInfo> scenarioInfosCopy,
            out ICollection<SnapshotMetadata> snapshotsMetadatasCopy,
            out List<OptimizationSetImportExport.OptimizationSetInfo> optimizationSetInfosCopy,
            out List<TagCollectionImportExport.TagCollectionInfo> tagCollectionsInfosCopy,
            out SnapshotImportExportMethods.SimDataForSnapshot simDataForSnapshotCopy,
            out List<CaseStudyImportExport.CaseStudyInfo> caseStudyInfosCopy)
        {
            // Scenarios are reached through the ISimulationScenario view of the same simulation
            // object.
            scenarioInfosCopy = CopyScenarioInfos(((ISimulationScenario)simulation).Scenarios);
            // Snapshot reading also takes the MainSimSync monitor, on top of the read lock already
            // held.
            lock (((ISimulationInternal)simulation).SimulationLock.MainSimSync)
            {
                // CopySnapshotsMetadatas is lazy. ToList forces every snapshot, including its CSV
                // temp-file read, to be processed inside this monitor rather than later outside
                // the locks.
                snapshotsMetadatasCopy = CopySnapshotsMetadatas(simulation.Snapshots).ToList();
            }

            // The optimization, external data and case study managers may be null; the matching
            // Copy methods then return empty lists, so the later Count checks add no section.
            optimizationSetInfosCopy = CopyOptimizationSetInfos(((ISimulationInternal)simulation).OptimizationSetManager);
            tagCollectionsInfosCopy = CopyTagCollectionInfos(((ISimulationInternal)simulation).ExternalDataManager);
            simDataForSnapshotCopy = CreateSimDataForSnapshotCopy(simulation);
            caseStudyInfosCopy = CopyCaseStudyInfos(((ISimulationInternal)simulation).CaseStudyManager);
        }

        /// <summary>
        /// Bundles what snapshot export needs besides metadata: per-snapshot sample data keyed by
        /// object id, the dynamic data history, the current mode and the persistence snapshot name.
        /// </summary>
        private static SnapshotImportExportMethods.SimDataForSnapshot CreateSimDataForSnapshotCopy(ISimulation simulation)
        {
            return new SnapshotImportExportMethods.SimDataForSnapshot
            {
                SampleDataCollectionDictionary = CopySampleDataDictionaryFromSnapshots(simulation),
                DataHistoryData = CopySimulationDataHistoryData(simulation),
                SimulationModeMode = ((ISimulationInternal)simulation).CurrentSimulationMode,
                PersistenceSnapshotName = simulation.PersistenceSnapshotName
            };
        }

        /// <summary>
        /// Assembles the Xml message using simulation.
        /// </summary>
        /// <param name="ns">The NS.</param>
        /// <param name="simulation">The simulation.</param>
        /// <param name="elements">The elements.</param>
        /// <returns>assmebles XML messsage</returns>
        private static XElement AssembleSimulationXmlMsgUsingSimulation(XNamespace ns, ISimulation simulation, params XElement[] elements)
        {
            // AssembleXmlMsgVisitor creates the root simulation element, receiving the caller's
            // extra elements. Everything below is appended after what it produces.
            XElement simulationExportMsg = AssembleXmlMsgVisitor.AssembleXmlMsg(simulation, ns, elements);

            // Metadata elements come first, directly after the visitor output.
            AssembleSimulationMetadata(simulation, ns, simulationExportMsg);
            // Slate is written only when the current slate name is non-empty and not the literal
            // "No Slate". For example, a slate named "A" produces a Slate element, while "No
            // Slate" or an empty name produces nothing, not even SlateOwner.
            if ((!string.IsNullOrEmpty(((ISimulationInternal)simulation).CurrentSlateName)) && (((ISimulationInternal)simulation).CurrentSlateName != "No Slate"))
            {
                simulationExportMsg.Add(new XElement(ns + "Slate", ((ISimulationInternal)simulation).CurrentSlateName));
                // SlateOwner is omitted when the owner name equals the Uom namespace prefix by
                // ordinal, case-sensitive comparison; any other owner name is written.
                if (!((ISimulationSlate)simulation).CurrentSlateOwnerName.Equals(Shared.NamespaceKey.NamespacePrefix.Uom, StringComparison.Ordinal))
                {
                    simulationExportMsg.Add(new XElement(ns + "SlateOwner", ((ISimulationSlate)simulation).CurrentSlateOwnerName));
                }
            }

            // The mode element always appears and holds the text form of CurrentSimulationMode.
            simulationExportMsg.Add(new XElement(ns + "Mode", ((ISimulationInternal)simulation).CurrentSimulationMode));

            // Solve sufficiency On writes "Automatic" and Off writes "Manual". Any other value
            // leaves the Solve element out entirely.
            if (((ISimulationInternal)simulation).SolveSufficiencyMode == SolveSufficiencyEnabled.On)
            {
                simulationExportMsg.Add(new XElement(ns + "Solve", "Automatic"));
            }
            else if (((ISimulationInternal)simulation).SolveSufficiencyMode == SolveSufficiencyEnabled.Off)
            {
                simulationExportMsg.Add(new XElement(ns + "Solve", "Manual"));
            }

            // AnalyzerDisabled is an empty marker element. Its presence alone signals extended
            // manual mode.
            if (simulation.IsExtendedManualMode)
            {
                simulationExportMsg.Add(new XElement(ns + "AnalyzerDisabled"));
            }

            simulationExportMsg.Add(new XElement(ns + SimulationImportExportMethods.SnapshotElementName, simulation.PersistenceSnapshotName));

            // Library references are appended before the full library definitions and before the
            // main flowsheet, which sets their order in the output.
            AssembleReferencedLibrary(simulation, simulationExportMsg);
            ExportLibraryList(ns, simulation, simulationExportMsg);
            // The main flowsheet is serialized by ModelImportExportMethods with no extra child
            // elements.
            XElement mainFlowsheetElement = ModelImportExportMethods.AssembleSimulationXmlMsg(simulation.MainFlowsheet, ns, Array.Empty<XElement>());
            simulationExportMsg.Add(mainFlowsheetElement);

            ExportOpenSpecSetList(ns, simulation, simulationExportMsg);

            // Slates are serialized last, after the open spec sets.
            simulationExportMsg.Add(Repository.SlateSerialization.ToXElement(((ISimulationSlate)simulation).Slates, ns));
            return simulationExportMsg;
        }

        /// <summary>
        /// Writes one OpenSpecSet per entry of the spec set manager's open sets, with the entry
        /// value as text and the key as the Mode attribute. An entry with key K and value V becomes
        /// an OpenSpecSet element with Mode="K" and text V. When no sets are open, the OpenSpecSets
        /// wrapper is not added at all.
        /// </summary>
        private static void ExportOpenSpecSetList(XNamespace ns, ISimulation simulation, XContainer element)
        {
            var specSetManager = simulation.MainFlowsheet.GetSpecSetManager();
            var openSpecificationSets = specSetManager.GetOpenSpecificationSets();
            if (openSpecificationSets.Any())
            {
                var openSpecElement = new XElement(ns + "OpenSpecSets");
                foreach (var item in openSpecificationSets)
                {
                    var specElement = new XElement(ns + "OpenSpecSet", item.Value);
                    specElement.Add(new XAttribute("Mode", item.Key));
                    openSpecElement.Add(specElement);
                }

                element.Add(openSpecElement);
            }
        }

        /// <summary>
        /// Appends one element per library, in the order of simulation.Libraries. The foreach casts
        /// each item to Library, so an item of another type throws InvalidCastException.
        /// </summary>
        private static void ExportLibraryList(XNamespace ns, ISimulation simulation, XElement element)
        {
            foreach (Library library in simulation.Libraries)
            {
                XElement libraryImportMsg = AssembleXmlMsgVisitor.AssembleXmlMsg(library, ns, Array.Empty<XElement>());
                element.Add(libraryImportMsg);
            }
        }

        /// <summary>
        /// First build a copy of the simulation data samples
        /// </summary>
        /// <param name="simulation"></param>
        /// <returns></returns>
        internal static SimSampleDataCollection CopySimulationDataHistoryData(ISimulation simulation)
        {
            // History is exported only in Dynamics mode. In any other mode, or when IsDataPresent
            // is false, an empty SimSampleDataCollection is returned.
            IDataHistory simulationDataSamples = ((ISimulationInternal)simulation).CurrentSimulationMode == SimulationMode.Dynamics ? ((ISimulationInternal)simulation).DataHistory : null;
            if ((simulationDataSamples != null) && (simulationDataSamples.IsDataPresent()))
            {
                // Pairs a list of the point names with the result of CloneSampleData.
                return new SimSampleDataCollection(simulationDataSamples.PointNames.ToList(), simulationDataSamples.CloneSampleData());
            }

            return new SimSampleDataCollection();
        }

        internal static Dictionary<long, SimSampleDataCollection> CopySampleDataDictionaryFromSnapshots(ISimulation simulation)
        {
            // Maps each snapshot's ObjectId to its sample data. ToDictionary throws
            // ArgumentException if two snapshots share an ObjectId.
            return simulation.Snapshots.ToDictionary(
                snapshot => snapshot.ObjectId,
                snapshot => SimSampleDataCollection(simulation.SimulationDynamic.GetSampleDataCollection(snapshot.ObjectId))
                );
        }

        /// <summary>
        /// When no sample data collection exists for a snapshot, both constructor arguments are
        /// null rather than empty.
        /// </summary>
        private static SimSampleDataCollection SimSampleDataCollection(ISampleDataCollection sampleDataCollection)
        {
            return new SimSampleDataCollection(sampleDataCollection?.PointNames.ToList(), sampleDataCollection?.CloneSampleData());
        }

        /// <summary>
        /// SoftwareVersion (in the informational namespace) and Version are written only when
        /// simulation.Version is non-empty. Creator is written only when non-empty. Created and
        /// Modified are always written.
        /// </summary>
        private static void AssembleSimulationMetadata(ISimulation simulation, XNamespace ns, XElement element)
        {
            if (!string.IsNullOrEmpty(simulation.Version))
            {
                XNamespace informationalNamespace = ExportUtilities.InformationalNamespace(ns);
                XElement softwareVersion = new XElement(informationalNamespace + "SoftwareVersion", VersionUtilities.ProductVersion);
                element.Add(softwareVersion);

                XElement fileVersion = new XElement(ns + "Version", simulation.Version);
                element.Add(fileVersion);
            }

            if (!string.IsNullOrEmpty(simulation.Creator))
            {
                XElement creator = new XElement(ns + "Creator", simulation.Creator);
                element.Add(creator);
            }

            XElement created = new XElement(ns + "Created", simulation.Created);
            element.Add(created);

            XElement modified = new XElement(ns + "Modified", ((ISimulationInternal)simulation).Modified);
            element.Add(modified);
        }

        /// <summary>
        /// Writes a References element only when not all libraries are referenced. It holds one
        /// Library element with a Name child per associated library name, for example
        /// References/Library/Name = X. The namespace is taken from the simulation element itself,
        /// not passed in.
        /// </summary>
        private static void AssembleReferencedLibrary(ISimulationInternal simulation, XElement simulationElement)
        {
            XNamespace ns = simulationElement.Name.Namespace;

            if (!simulation.IsAllLibraryReferenced)
            {
                string libraryRefElementName = "References";
                string libaryRefXmlElementName = "Library";
                XElement referencesElement = new XElement(ns + libraryRefElementName);

                string nameElementName = "Name";
                foreach (var libraryName in simulation.AssociatedLibraryNames)
                {
                    XElement libraryRefElement = new XElement(ns + libaryRefXmlElementName);

                    XElement nameElement = new XElement(ns + nameElementName, libraryName);
                    libraryRefElement.Add(nameElement);

                    referencesElement.Add(libraryRefElement);
                }

                simulationElement.Add(referencesElement);
            }
        }

        /// <summary>
        /// The counter counts metadata entries, not added elements. So the Snapshots element, with
        /// its Format header, is appended whenever there is at least one metadata entry, even if
        /// every snapshot message came back null.
        /// </summary>
        internal static void AssembleSnapshots(XNamespace ns, ICollection<SnapshotMetadata> snapshotsMetadatas, SnapshotImportExportMethods.SimDataForSnapshot simDataForSnapshot, XElement element)
        {
            XElement gridDefinitionElement = AssembleSnapshotRecords(ns);
            int counter = 0;
            foreach (var metadata in snapshotsMetadatas)
            {
                AddAssembleSnapshotXmlMsg(ns, simDataForSnapshot, gridDefinitionElement, metadata);
                counter++;
            }

            if (counter > 0)
            {
                element.Add(gridDefinitionElement);
            }
        }

        /// <summary>
        /// A null result from AssembleSnapshotXmlMsg means that snapshot is skipped without error.
        /// </summary>
        private static void AddAssembleSnapshotXmlMsg(XNamespace ns, SnapshotImportExportMethods.SimDataForSnapshot simDataForSnapshot, XElement xmlElement, SnapshotMetadata snapshotMetadata)
        {
            XElement snapshotExportMsg = SnapshotImportExportMethods.AssembleSnapshotXmlMsg(ns, snapshotMetadata, simDataForSnapshot);
            if (snapshotExportMsg != null)
            {
                xmlElement.Add(snapshotExportMsg);
            }
        }

        /// <summary>
        /// Returns a deferred query: nothing is read until it is enumerated, which is why the
        /// caller materializes it under the lock.
        /// </summary>
        internal static IEnumerable<SnapshotMetadata> CopySnapshotsMetadatas(IEnumerable<Snapshots.Snapshot> snapshots)
        {
            return snapshots.Select(MakeSnapshotMetadata);
        }

        /// <summary>
        /// Copies the snapshot's fields into a value-type record. When TempFileName is set, the
        /// whole file is read into SnapshotCsvData, and File.ReadAllText throws if the file is
        /// missing or unreadable. When it is null or empty, SnapshotCsvData is the empty string.
        /// </summary>
        internal static SnapshotMetadata MakeSnapshotMetadata(Snapshots.Snapshot snapshot)
        {
            return new SnapshotMetadata
            {
                ItemTypeString = snapshot.ItemTypeString,
                Name = snapshot.Name,
                ObjectId = snapshot.ObjectId,
                Hidden = snapshot.Hidden,
                IsAutoSnapshot = snapshot.IsAutoSnapshot,
                Version = snapshot.Version,
                Description = snapshot.Description,
                IsSolved = snapshot.IsSolved,
                SimulationMode = snapshot.SimulationMode,
                OpenSpecSet = snapshot.OpenSpecSet,
                CreatedDate = snapshot.CreatedDate,
                SnapshotActions = snapshot.SnapshotActions,
                TempFileName = snapshot.TempFileName,
                SnapshotCsvData = string.IsNullOrEmpty(snapshot.TempFileName) ? string.Empty : File.ReadAllText(snapshot.TempFileName),
                TagCollection = snapshot.TagCollections
            };
        }

        /// <summary>
        /// Builds the Snapshots wrapper whose Format child declares CSV data with seven named
        /// columns at positions 1 to 7, from Name to SpecSet.
        /// </summary>
        internal static XElement AssembleSnapshotRecords(XNamespace ns)
        {
            // Local helper that makes a Column element with a position attribute and the column
            // name as text.
            XElement createColumnNameElement(string name, int position) { return new XElement(ns + "Column", new XAttribute("position", position), name); }

            return new XElement(ns + "Snapshots",
               new XElement(ns + "Format",
                    new XAttribute("data", "CSV"),
                    createColumnNameElement("Name", 1),
                    createColumnNameElement("Value", 2),
                    createColumnNameElement("IsParameter", 3),
                    createColumnNameElement("IsSpecified", 4),
                    createColumnNameElement("IsSetByUser", 5),
                    createColumnNameElement("IsSpecifiedOverridden", 6),
                    createColumnNameElement("SpecSet", 7)));
        }

        /// <summary>
        /// The Scenarios element is always built but attached only when the info list is non-empty.
        /// A non-empty list whose messages were all null still adds an empty Scenarios element.
        /// </summary>
        internal static void AssembleScenarios(XNamespace ns, List<ScenarioImportExportMethods.ScenarioInfo> scenarioInfos, XElement element)
        {
            XElement scenarioElement = new XElement(ns + "Scenarios");
            AddScenarioElements(ns, scenarioInfos, scenarioElement);

            if (scenarioInfos.Count > 0)
            {
                element.Add(scenarioElement);
            }
        }

        internal static List<ScenarioImportExportMethods.ScenarioInfo> CopyScenarioInfos(IEnumerable<Scenarios.Scenario> scenarios)
        {
            return scenarios.Select(CreateScenarioInfo).ToList();
        }

        /// <summary>
        /// Keeps only each command's ScenarioCommandData and materializes the list, so it does not
        /// depend on the scenario's live command collection later.
        /// </summary>
        private static ScenarioImportExportMethods.ScenarioInfo CreateScenarioInfo(Scenarios.Scenario scenario)
        {
            return new ScenarioImportExportMethods.ScenarioInfo
            {
                Name = scenario.Name,
                Description = scenario.Description,
                ScenarioCommandDataList = scenario.Commands.Select(data => data.ScenarioCommandData).ToList(),
                ItemTypeString = scenario.ItemTypeString
            };
        }

        private static void AddScenarioElements(XNamespace ns, IEnumerable<ScenarioImportExportMethods.ScenarioInfo> scenarioInfos, XElement xmlElement)
        {
            foreach (ScenarioImportExportMethods.ScenarioInfo scenarioInfo in scenarioInfos)
            {
                var scenarioExportMsg = ScenarioImportExportMethods.AssembleSceanarioXmlMsg(ns, scenarioInfo, Array.Empty<XElement>());
                if (scenarioExportMsg != null)
                {
                    xmlElement.Add(scenarioExportMsg);
                }
            }
        }

        /// <summary>
        /// Same pattern as scenarios: attached only when the info list has at least one entry.
        /// </summary>
        internal static void AssembleOptimizationSets(XNamespace ns, List<OptimizationSetImportExport.OptimizationSetInfo> optimizationSetInfos, XElement element)
        {
            var optimizationSetElement = new XElement(ns + "OptimizationSets");
            AddOptimizationSetElements(ns, optimizationSetInfos, optimizationSetElement);

            if (optimizationSetInfos.Count > 0)
            {
                element.Add(optimizationSetElement);
            }
        }

        /// <summary>
        /// Tag collections are nested as ExternalData/TagCollections. The ExternalData wrapper is
        /// added only when there is at least one tag collection info.
        /// </summary>
        internal static void AssembleTagCollections(XNamespace ns, List<TagCollectionImportExport.TagCollectionInfo> tagCollectionsInfo, XElement element)
        {
            XElement tagCollectionsElement = new XElement(ns + "TagCollections");
            AddTagCollectionElements(ns, tagCollectionsInfo, tagCollectionsElement);

            XElement tagCollectionElement = new XElement(ns + "ExternalData");
            tagCollectionElement.Add(tagCollectionsElement);

            if (tagCollectionsInfo.Count > 0)
            {
                element.Add(tagCollectionElement);
            }
        }

        /// <summary>
        /// A null manager yields an empty list, so no OptimizationSets section is written.
        /// </summary>
        internal static List<OptimizationSetImportExport.OptimizationSetInfo> CopyOptimizationSetInfos(IOptimizationSetManager optimizationSetManager)
        {
            if (optimizationSetManager != null)
            {
                return optimizationSetManager.OptimizationSets.Select(CreateOptimizationSetInfo).ToList();
            }

            return new List<OptimizationSetImportExport.OptimizationSetInfo>();
        }

        internal static List<TagCollectionImportExport.TagCollectionInfo> CopyTagCollectionInfos(IExternalDataManager externalDataManager)
        {
            if (externalDataManager != null)
            {
                // Provider, start time and span are stored as strings in the info object. Tag
                // mappings are converted through GetTagMappingInfo.
                return externalDataManager.TagCollections.Select(
                    tagCollection => new TagCollectionImportExport.TagCollectionInfo
                    {
                        ItemTypeString = tagCollection.ItemTypeString,
                        Name = tagCollection.Name,
                        Description = tagCollection.Description,
                        Provider = tagCollection.Provider.ToString(),
                        Server = tagCollection.Server,
                        StartDateTime = tagCollection.StartDateTime.ToInvariantString(),
                        TimeSpan = tagCollection.Span.ToInvariantString(),
                        AlwaysUseCurrentDateTime = tagCollection.AlwaysUseCurrentDateTime,
                        TagMappings = tagCollection.TagMappings.Select(GetTagMappingInfo).ToList(),
                        AFRoot = tagCollection.AFRoot
                    }).ToList();
            }

            return new List<TagCollectionImportExport.TagCollectionInfo>();
        }

        /// <summary>
        /// Builds VarName by splitting CachedReferenceName on '.', appending each part followed by
        /// '.', then dropping the final character. For example, "Pump1.Outlet.T" gives
        /// "Pump1.Outlet.T." and then "Pump1.Outlet.T". An empty name gives "." and then "". A null
        /// reference leaves VarName empty.
        /// </summary>
        private static TagCollectionImportExport.TagMappingInfo GetTagMappingInfo(KeyValuePair<long, ITagMapping> tagMapping)
        {
            var reference = tagMapping.Value.VariableReference;
            string singleString = string.Empty;
            if (reference != null)
            {
                // The pooled builder is returned to the pool by ToStringAndFree, so it must not be
                // used after that call.
                var builder = PooledStringBuilder.GetInstance();
                var values = reference.CachedReferenceName.Split('.');
                for (int index = 0; index < values.Length; index++)
                {
                    builder.Builder.Append(reference.CachedReferenceName.Split('.')[index]);
                    builder.Builder.Append('.');
                }
                singleString = builder.ToStringAndFree();
                singleString = singleString.Substring(0, singleString.Length - 1);
            }

            return new TagCollectionImportExport.TagMappingInfo
            {
                TagName = tagMapping.Value.Tag != null ? tagMapping.Value.Tag.Name : string.Empty,
                TagFullName = tagMapping.Value.Tag != null ? tagMapping.Value.Tag.FullName : string.Empty,
                IsIncluded = tagMapping.Value.IsIncluded,
                UOM = tagMapping.Value.Tag != null ? tagMapping.Value.Tag.UOM : string.Empty,
                VarName = singleString,
                VarUOM = tagMapping.Value.VarUOM,
                TagScreenedValue = Convert.ToString(tagMapping.Value.TagScreenedValue, CultureInfo.InvariantCulture),
                TagLastGoodValue = Convert.ToString(tagMapping.Value.TagLastGoodValue, CultureInfo.InvariantCulture),
                TagMinimumValue = Convert.ToString(tagMapping.Value.TagMinimumValue, CultureInfo.InvariantCulture),
                TagMaximumValue = Convert.ToString(tagMapping.Value.TagMaximumValue, CultureInfo.InvariantCulture),
                TagMinOutOfRange = tagMapping.Value.TagMinOutOfRange,
                TagMaxOutOfRange = tagMapping.Value.TagMaxOutOfRange,
                TagIfBadQuality = tagMapping.Value.TagIfBadQuality
            };
        }

        /// <summary>
        /// Materializes the optimization variables with ToList, so the info object holds its own
        /// list rather than the live enumeration.
        /// </summary>
        private static OptimizationSetImportExport.OptimizationSetInfo CreateOptimizationSetInfo(IOptimizationSet optimizationSet)
        {
            return new OptimizationSetImportExport.OptimizationSetInfo
            {
                Name = optimizationSet.Name,
                Description = optimizationSet.Description,
                ObjectiveGoal = optimizationSet.ObjectiveGoal,
                ObjectiveFunction = optimizationSet.ObjectiveFunction,
                VariableDatas = optimizationSet.OptimizationVariables.ToList(),
                ItemTypeString = optimizationSet.ItemTypeString
            };
        }

        private static void AddOptimizationSetElements(XNamespace ns, IEnumerable<OptimizationSetImportExport.OptimizationSetInfo> optimizationSetInfos, XElement xmlElement)
        {
            foreach (OptimizationSetImportExport.OptimizationSetInfo optimizationSetInfo in optimizationSetInfos)
            {
                XElement optimizationSetExportMsg = OptimizationSetImportExport.AssembleOptimizationSetXmlMsg(ns, optimizationSetInfo, Array.Empty<XElement>());
                if (optimizationSetExportMsg != null)
                {
                    xmlElement.Add(optimizationSetExportMsg);
                }
            }
        }

        private static void AddTagCollectionElements(XNamespace ns, IEnumerable<TagCollectionImportExport.TagCollectionInfo> tagCollectionInfos, XElement xmlElement)
        {
            foreach (TagCollectionImportExport.TagCollectionInfo tagCollectionInfo in tagCollectionInfos)
            {
                var tagCollectionExportMsg = TagCollectionImportExport.AssembleTagCollectionXmlMsg(ns, tagCollectionInfo, Array.Empty<XElement>());
                if (tagCollectionExportMsg != null)
                {
                    xmlElement.Add(tagCollectionExportMsg);
                }
            }
        }

        /// <summary>
        /// Attached only when at least one case study info exists, following the same pattern as
        /// the other sections.
        /// </summary>
        internal static void AssembleCaseStudies(XNamespace ns, List<CaseStudyImportExport.CaseStudyInfo> caseStudyInfos, XElement element)
        {
            var caseStudyElement = new XElement(ns + "CaseStudies");
            AddCaseStudyElements(ns, caseStudyInfos, caseStudyElement);

            if (caseStudyInfos.Count > 0)
            {
                element.Add(caseStudyElement);
            }
        }

        /// <summary>
        /// A null manager yields an empty list, so no CaseStudies section is written.
        /// </summary>
        internal static List<CaseStudyImportExport.CaseStudyInfo> CopyCaseStudyInfos(ICaseStudyManager caseStudyManager)
        {
            if (caseStudyManager == null)
            {
                return new List<CaseStudyImportExport.CaseStudyInfo>();
            }
            return caseStudyManager.CaseStudies.Select(CreateCaseStudyInfo).ToList();
        }

        /// <summary>
        /// VariableParameters and CaseStudySamples are materialized into lists, so later XML
        /// building does not enumerate the live case study.
        /// </summary>
        private static CaseStudyImportExport.CaseStudyInfo CreateCaseStudyInfo(ICaseStudy caseStudy)
        {
            return new CaseStudyImportExport.CaseStudyInfo
            {
                Name = caseStudy.Name,
                Description = caseStudy.Description,
                ItemTypeString = caseStudy.ItemTypeString,
                Snapshot = caseStudy.Snapshot,
                ChartTitle = caseStudy.ChartTitle,
                AxisScalingMode = caseStudy.AxisScalingMode,
                CaseStudyVariableParameterDatas = caseStudy.VariableParameters.ToList(),
                results = caseStudy.CaseStudySamples.ToList()
            };
        }

        private static void AddCaseStudyElements(XNamespace ns, IEnumerable<CaseStudyImportExport.CaseStudyInfo> caseStudyInfos, XElement xmlElement)
        {
            foreach (var caseStudyInfo in caseStudyInfos)
            {
                var caseStudyExportMsg = CaseStudyImportExport.AssembleCaseStudyXmlMsg(ns, caseStudyInfo, Array.Empty<XElement>());
                if (caseStudyExportMsg != null)
                {
                    xmlElement.Add(caseStudyExportMsg);
                }
            }
        }

        /// <summary>
        /// Value-type record of one snapshot, filled under the simulation lock and consumed by
        /// SnapshotImportExportMethods after it is released. TagCollection holds a reference to the
        /// snapshot's list, not a separate copy.
        /// </summary>
        public struct SnapshotMetadata
        {
            public string ItemTypeString;
            public string Name;
            public long ObjectId;
            public bool Hidden;
            public bool IsAutoSnapshot;
            public string Version;
            public string Description;
            public bool IsSolved;
            public NextGenServices.Contract.ISimSessionService.Messages.SimulationMode SimulationMode;
            public int OpenSpecSet;
            public DateTime CreatedDate;
            public Interfaces.SnapshotActions SnapshotActions;
            public string TempFileName;
            /// <summary>
            /// Full text of the snapshot's temp file, or the empty string when the snapshot has no
            /// temp file name.
            /// </summary>
            public string SnapshotCsvData;
            public IList<ISnapshotTagCollection> TagCollection;
        }
    }
}
