/*
 * Exercises the simulation manager end to end on a simulation made from the default template,
 * using the helpers inherited from Session (NewSimulation, BuildFeedValveProduct, Specify,
 * Manager, SessionId). Most tests build the feed, valve and product chain F1 → V1 → P1, fix some
 * variables and then read solved values, save and reopen, take snapshots or run case studies.
 * Culture-sensitive tests switch the thread culture to de-DE and restore it in a finally block, so
 * later tests on the same thread keep their own culture. The two private helpers build a data
 * history with named points and the property collections that the case study manager's Update
 * takes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Ixvoto.Utilities.Saving;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.Solver.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    public class SimulationJobsTests : Session
    {
        [Fact]
        public void SimulationIsCreatedFromTemplate()
        {
            var simulation = NewSimulation();

            Assert.Equal("ada", simulation.Creator);
            // The template ties the simulation to a single library, so the library list and the
            // one connection model both come from "process".
            Assert.Equal(new[] { "process" }, ((ISimulationInternal)simulation).AssociatedLibraryNames.ToArray());
            // The manager registers the new simulation under its name, so a lookup returns the
            // same instance rather than a copy.
            Assert.Same(simulation, Manager.FindSimulation(simulation.Name));
            Assert.Equal("process.Stream", simulation.ConnectionModels.Single().ConfiguredModel);
        }

        [Fact]
        public void FetchingTheSimulationBringsItsItemsAndItsMainFlowsheet()
        {
            var simulation = NewSimulation();
            var items = new List<ItemMsg>();

            // The "Sim:" prefix plus the simulation name addresses the simulation itself, and the
            // fetch appends the simulation's own item first and then its children, including the
            // main flowsheet.
            Manager.FetchSimulation(new PrimaryKey("Sim:" + simulation.Name), items, new UnitOfWorkMsg());

            Assert.Equal(simulation.Name, items[0].Name);
            Assert.Contains(items, i => i.Name == "Main" && i.ObjectId == ((ISimulationInternal)simulation).MainIFlowsheet.ObjectId);
        }

        [Fact]
        public void FetchingAModelBringsItsPortsAndVariablesUnderTheClientsItemTypes()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            var items = new List<ItemMsg>();

            // Here a NameKey reaches down through Main to the valve V1, so only the valve's
            // children come back.
            Manager.FetchSimulation(new NameKey("Sim:" + simulation.Name + ".Main.V1"), items, new UnitOfWorkMsg());

            // The client's model takes its children by these names (Variable, not an alias of it).
            Assert.Equal(new[] { "DP=Variable", "In=Port", "Out=Port" }, items.Select(i => i.Name + "=" + i.ItemType).OrderBy(n => n));
        }

        [Fact]
        public void SavedTrendLoadsAgainWithItsVariable()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            // The series is created with the full path including the simulation and flowsheet
            // names.
            Trend.AddTrend(((ISimulationInternal)simulation).MainIFlowsheet, "T1").CreateTrendTimeSeries(simulation.Name + ".Main.V1.DP", null);
            var name = simulation.Name;

            Manager.SaveSimulation(simulation).Wait();
            Assert.True(Manager.CloseSimulation(SessionId, simulation));
            var loaded = (ISimulationInternal)Manager.OpenSimulation(SessionId, name);

            var series = ((NewCode.Flowsheet)loaded.MainIFlowsheet).Trends.Single().TrendTimeSeriesCollection.Single();
            // After the save and reopen, the cached reference is relative to the flowsheet,
            // "V1.DP", and it still resolves to a variable.
            Assert.Equal("V1.DP", series.CachedReferenceName);
            Assert.Equal(SimObject.ItemTypes.Variable, series.ReferencesType);
        }

        [Fact]
        public void SynchronousSaveThatWritesTheSimulationReportsItSaved()
        {
            var simulation = NewSimulation();
            ((SimManager)Manager).UseAsyncSave = false;

            // With asynchronous saving turned off, the returned task carries the outcome of the
            // write, and Result reads it.
            Assert.Equal(Saved.Yes, Manager.SaveSimulation(simulation).Result);
        }

        [Fact]
        public void RenamingAFlowsheetVariableRenamesItAsAProfilesXVariable()
        {
            var simulation = NewSimulation();
            var flowsheet = (NewCode.Flowsheet)((ISimulationInternal)simulation).MainIFlowsheet;
            var length = flowsheet.AddVariable("L1", "Length");
            var item = Profile.AddProfile(flowsheet, "Pr1").AddProfileItem();
            item.AddXVariableItem("L1");

            // The profile item holds "L1" as its X variable, and renaming the flowsheet variable
            // must carry the new name into that reference.
            flowsheet.RenameFlowsheetVarParam(length, "L2");

            Assert.Equal("L2", item.XAxisVariableItem.CachedReferenceName);
        }

        [Fact]
        public void FeedValveAndProductFromTheLibraryAreConnected()
        {
            var simulation = NewSimulation();

            var streams = BuildFeedValveProduct(simulation);

            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            Assert.Equal(new[] { "F1", "P1", "V1" }, flowsheet.GetModels().Select(m => m.Name).OrderBy(n => n).ToArray());
            // Each stream runs from an outlet to the next model's inlet, written as model.port
            // relative to the flowsheet.
            Assert.Equal(new[] { "F1.Out>V1.In", "V1.Out>P1.In" }, streams.Select(s => s.FromPortRelativePath + ">" + s.ToPortRelativePath));
        }

        [Fact]
        public void FixedVariablesAreSolvedForTheProduct()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);

            // The specs given are feed pressure 500, feed flow 10 and valve drop 100, which leave
            // the product inlet fully determined.
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100));

            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            // The valve subtracts its drop and passes the flow through: P1.In.P = 500 − 100 = 400
            // and P1.In.W = 10.
            Assert.Equal(new[] { 400.0, 10.0 }, flowsheet.GetVariableValue(new[] { "P1.In.P", "P1.In.W" }));
        }

        [Fact]
        public void VariablesOfTheConvergedBlocksReadSolved()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);

            Specify(simulation, ("F1.Out.P", 600), ("F1.Out.W", 10), ("V1.DP", 50));

            // With 600 and a drop of 50, the valve outlet is computed and is marked Solved, as
            // opposed to specified or unsolved.
            Assert.Equal(SolvedStatusReason.Solved, ((ISimulationInternal)simulation).MainIFlowsheet.FindVariable("V1.Out.P").SolvedStatus);
        }

        [Fact]
        public void SavedSimulationLoadsAgainWithItsValues()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100));
            var name = simulation.Name;

            Manager.SaveSimulation(simulation).Wait();
            Assert.True(Manager.CloseSimulation(SessionId, simulation));
            var loaded = Manager.OpenSimulation(SessionId, name);

            Assert.NotSame(simulation, loaded);
            var flowsheet = ((ISimulationInternal)loaded).MainIFlowsheet;
            // Reopening must bring back both the specified inputs (500, 100) and the solved
            // outputs (400, 10), and V1.DP must stay a spec.
            Assert.Equal(new[] { 500.0, 100.0, 400.0, 10.0 }, flowsheet.GetVariableValue(new[] { "F1.Out.P", "V1.DP", "P1.In.P", "P1.In.W" }));
            Assert.True(flowsheet.FindVariable("V1.DP").IsSpecified);
        }

        [Fact]
        public void RevertingToASnapshotPutsItsValuesBack()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100));
            var internalSimulation = (ISimulationInternal)simulation;

            // The client's snapshot units of work: a new snapshot, later a revert to it.
            var snapshot = (Snapshot)internalSimulation.CreateSnapshot(new UnitOfWorkMsg { NewItems = new[] { new ItemMsg { ItemType = "Snapshot", Name = "Before" } } }, false);
            Specify(simulation, ("V1.DP", 250));
            // Raising the drop to 250 gives 500 − 250 = 250 at the product inlet, so that the
            // revert has something to undo.
            Assert.Equal(new[] { 250.0 }, internalSimulation.MainIFlowsheet.GetVariableValue(new[] { "P1.In.P" }));
            // The revert is sent as a dirty item named after the snapshot, with its IsRevert flag
            // set to true.
            var revert = new ItemMsg { Name = "Before", Bools = new Dictionary<string, bool> { ["IsRevert"] = true } };
            snapshot.UpdateFromUnitOfWorkDirtyItems(ref revert).Wait();

            // After the revert the snapshot's values are back: DP 100 and P1.In.P = 500 − 100 =
            // 400.
            Assert.Equal(new[] { 100.0, 400.0 }, internalSimulation.MainIFlowsheet.GetVariableValue(new[] { "V1.DP", "P1.In.P" }));
        }

        [Fact]
        public void OverSpecifiedFlowsheetIsReported()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);

            // P1.In.P is already fixed at 500 − 100 = 400 by the first three specs, so also
            // specifying it as 300 gives one spec too many.
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100), ("P1.In.P", 300));

            Assert.True(simulation.MainFlowsheet.NumberOfOverSpecifications > 0);
        }

        [Fact]
        public void OutletToOutletConnectionIsRefused()
        {
            var simulation = NewSimulation();
            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:process.Feed", new GraphicalProperties(), SessionId, "F1");
            flowsheet.AddModelInstance("Lib:process.Valve", new GraphicalProperties(), SessionId, "V1");
            string name = null;

            // The connection from an outlet to another outlet is asked for with F1.Out as the
            // source and V1.Out as the target.
            var stream = Manager.ConnectTwoModels(SessionId, simulation.Name, "F1.Out", "V1.Out", ref name, "Lib:process.Stream", null, true);

            Assert.Equal("F1.Out", stream.FromPortRelativePath);
            // The stream is still returned, with its source end attached and no model on its
            // target end.
            Assert.Null(stream.ToPortModel);
        }

        [Fact]
        public void CopiedModelIsPastedAsANewModel()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            var valve = flowsheet.GetModels().Single(m => m.Name == "V1");

            // Copy takes full primary-key names and returns what Paste needs to recreate the
            // models.
            var copied = flowsheet.Copy(new[] { ((ISimObject)valve).PrimaryKey.FullName });
            var pasted = flowsheet.Paste(SessionId, copied, new GraphicalProperties());

            var model = (IModelBase)pasted.Single();
            Assert.NotEqual("V1", model.Name);
            Assert.Equal(((IModelInstance)valve).ModelTypePrimaryKey.FullName, ((IModelInstance)model).ModelTypePrimaryKey.FullName);
            // The flowsheet now holds F1, V1, P1 and the pasted valve, which has a new name but
            // V1's model type.
            Assert.Equal(4, flowsheet.GetModels().Count());
        }

        [Fact]
        public void CaseStudyRunsACaseForEachStep()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100));
            var manager = ((ISimulationInternal)simulation).CaseStudyManager;

            // The client's case study edits: a new study, V1.DP varied from 100 to 300 in two steps, P1.In.P observed, then run.
            manager.Add();
            var study = manager.CaseStudies.Single();
            manager.AddCaseStudyVariableParameterData(study.ObjectId, simulation.Name + ".Main.V1.DP");
            manager.AddCaseStudyVariableParameterData(study.ObjectId, simulation.Name + ".Main.P1.In.P");
            // Two steps between 100 and 300 give three cases for V1.DP: 100, 200 and 300.
            manager.Update(study.ObjectId, study.VariableParameters[0].ObjectId, Properties(("IsManipulated", true), ("Minimum", 100.0), ("Maximum", 300.0), ("Steps", 2)));
            manager.Update(study.ObjectId, Properties(("RunState", "Run")));

            // VariableParameters[1] is P1.In.P, added second; each case gives 500 − DP, so 400,
            // 300 and 200.
            Assert.Equal(new double?[] { 400, 300, 200 }, study.CaseStudySamples.Select(c => c.VariableParamsKeyValues[study.VariableParameters[1]]));
        }

        [Fact]
        public void ChangingOnlyAPlotSettingKeepsTheCaseStudyRun()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            Specify(simulation, ("F1.Out.P", 500), ("F1.Out.W", 10), ("V1.DP", 100));
            var manager = ((ISimulationInternal)simulation).CaseStudyManager;
            manager.Add();
            var study = manager.CaseStudies.Single();
            manager.AddCaseStudyVariableParameterData(study.ObjectId, simulation.Name + ".Main.V1.DP");
            manager.AddCaseStudyVariableParameterData(study.ObjectId, simulation.Name + ".Main.P1.In.P");
            manager.Update(study.ObjectId, study.VariableParameters[0].ObjectId, Properties(("IsManipulated", true), ("Minimum", 100.0), ("Maximum", 300.0), ("Steps", 2)));
            manager.Update(study.ObjectId, Properties(("RunState", "Run")));

            // The client's plot pane edit: P1.In.P moved to the left axis.
            manager.Update(study.ObjectId, study.VariableParameters[1].ObjectId, Properties(("AxisType", "Left")));

            // Because the edit changes only how results are plotted, the earlier run's converged
            // state is kept.
            Assert.Equal(CaseStudyRunState.RunAllConverged, study.RunState);
        }

        [Fact]
        public void SavedCaseStudyLoadsAgain()
        {
            var simulation = NewSimulation();
            ((ISimulationInternal)simulation).CaseStudyManager.Add();
            var name = simulation.Name;

            Manager.SaveSimulation(simulation).Wait();
            Assert.True(Manager.CloseSimulation(SessionId, simulation));
            var loaded = (ISimulationInternal)Manager.OpenSimulation(SessionId, name);

            Assert.Single(loaded.CaseStudyManager.CaseStudies);
        }

        [Fact]
        public void ANameMadeOnlyOfDigitsGetsAUniqueName()
        {
            var flowsheet = (NewCode.Flowsheet)((ISimulationInternal)NewSimulation()).MainIFlowsheet;

            // A name made only of digits is not used as a numbered base; "12" comes back as "1".
            Assert.Equal("1", flowsheet.GetUniqueNameFromExistingName("12"));
        }

        [Fact]
        public void ASubFlowsheetsNameFindsNoShapeAndNoVariableReference()
        {
            var flowsheet = (NewCode.Flowsheet)((ISimulationInternal)NewSimulation()).MainIFlowsheet;
            flowsheet.AddSubFlowsheet("FS1", (GraphicalProperties)null);

            // Adding a sub-flowsheet named FS1 must not make that name match a shape or a variable
            // reference on the parent flowsheet.
            Assert.Null(flowsheet.FindShape("FS1"));
            Assert.Null(flowsheet.FindVariableReference("FS1"));
        }

        [Fact]
        public void RenamingAStreamRenamesItsPortElementWrittenInOtherCase()
        {
            // The port element is written "s1" while the rename is from "S1". The element still
            // matches, and the result uses the new name, "S2".
            Assert.True(ReferenceHelper.GetNewNameAfterRename("M1.In[s1].P", "S1", "S2", true, out var renamed));
            Assert.Equal("M1.In[S2].P", renamed);
        }

        [Fact]
        public void SavedHistoryKeepsDecimalPointsUnderACommaCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the decimal separator is a comma, which would clash with the comma that
            // separates the columns.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // One row, whose first value is the time column "t", followed by a value for each
                // named point.
                var samples = new SimSampleDataCollection(new List<string> { "V1.DP", "P1.In.P" }, new List<List<double>> { new List<double> { 0.5, 100.25, 400 } });

                var history = HistoryImportExportMethods.AssembleHistoryXmlMsg(samples, XNamespace.None);

                // The text is split on CR and LF with empty entries dropped, so the check holds
                // with either line ending.
                Assert.Equal(new[] { "t,V1.DP,P1.In.P", "0.5,100.25,400" }, history.Value.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            finally
            {
                // Restoring the culture in finally keeps a failed assertion from leaving de-DE on
                // the thread.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ImportedHistoryFillsTheColumnsOfThePointsLeftAfterARemoval()
        {
            var history = HistoryOfPoints("V1.DP", "P1.In.P", "P1.In.W");

            // After the removal two points are left, and the imported data set below names only
            // their columns.
            history.RemovePoint("V1.DP");
            history.SampleFromDataSet(DataSetType.Fast, new[] { 1.0 }, new List<List<double>> { new List<double> { 1, 400, 10 } }, new List<string> { "P1.In.P", "P1.In.W" });

            // The stored row must be time 1, then 400 and 10 in the remaining points' order, with
            // nothing shifted into the removed point's place.
            Assert.Equal(new[] { 1.0, 400, 10 }, history.GetSamplesDataSetWise()[DataSetType.Fast].Single());
        }

        [Fact]
        public void ImportedHistoryFillsTheColumnOfAPointWhoseModelWasRenamed()
        {
            var history = HistoryOfPoints("V1.DP", "P1.In.P");

            // Renaming model V1 to V2 changes the point "V1.DP" to "V2.DP", so the import's
            // "V2.DP" column must find it.
            history.UpdatePointNamesOnModelRename("V1", "V2");
            history.SampleFromDataSet(DataSetType.Fast, new[] { 1.0 }, new List<List<double>> { new List<double> { 1, 100, 400 } }, new List<string> { "V2.DP", "P1.In.P" });

            Assert.Equal(new[] { 1.0, 100, 400 }, history.GetSamplesDataSetWise()[DataSetType.Fast].Single());
        }

        [Fact]
        public void SavedParameterValueLoadsAgainOnAServerWithACommaDecimalCulture()
        {
            var simulation = NewSimulation();
            var flowsheet = simulation.MainFlowsheet;
            flowsheet.AddParameter("K1", "Real").UpdateInstanceValue(2.5, false, true, null, (ISimulationInternal)simulation, (IModelInstance)flowsheet);
            var name = simulation.Name;
            Manager.SaveSimulation(simulation).Wait();
            Assert.True(Manager.CloseSimulation(SessionId, simulation));
            var culture = Thread.CurrentThread.CurrentCulture;

            // The file holds "2.5"; a German server reads "." as a thousands separator.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var loaded = (ISimulationInternal)Manager.OpenSimulation(SessionId, name);

                // The value saved as 2.5 must load as 2.5 and not as 25 under the thread's German
                // culture.
                Assert.Equal(2.5, loaded.MainIFlowsheet.FindParameter("K1").InstanceValue);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CopiedSlateKeepsTheNewNameTheOwnerAndTheUnits()
        {
            var simulation = NewSimulation();
            var slate = simulation.FindSlate(simulation.CreateSlate(null));
            slate.SetVariable("Temperature", "C");

            // CopyItem takes the owner and the name for the copy.
            var copy = (Slate)slate.CopyItem(simulation, "Copy");

            Assert.Equal("Copy", copy.Name);
            Assert.Same(simulation, copy.Owner);
            // Units are keyed by variable name, and the copy keeps the "C" set on "Temperature".
            Assert.Equal("C", copy.VariableTypes["Temperature"]);
        }

        [Fact]
        public void NewLibraryDefaultOfAnEnumerationReachesTheSolver()
        {
            var flowsheet = (ISimObject)((ISimulationInternal)NewSimulation()).MainIFlowsheet;
            // For a parameter of type "Enumeration", State is a ParameterStateEnumeration that
            // carries the value handed to the solver.
            var state = (ParameterStateEnumeration)new Parameter(flowsheet, "E1") { ParameterType = "Enumeration" }.State;

            state.DefaultValue = "Open";

            // With no instance value set, changing the default must update the solver's
            // enumeration value right away.
            Assert.Equal("Open", state.SolverParameter.ParameterEnumValue);
        }

        [Fact]
        public void ClearedEnumerationGivesTheSolverItsDefault()
        {
            var flowsheet = (ISimObject)((ISimulationInternal)NewSimulation()).MainIFlowsheet;
            var state = (ParameterStateEnumeration)new Parameter(flowsheet, "E1") { ParameterType = "Enumeration" }.State;
            state.DefaultValue = "Open";
            state.InstanceValue = "Closed";

            // Setting the instance value to an empty string clears it, so the solver falls back to
            // the default "Open" and does not keep "Closed".
            state.InstanceValue = string.Empty;

            Assert.Equal("Open", state.SolverParameter.ParameterEnumValue);
        }

        [Fact]
        public void ProfileWithAnEmptyLineOnTheRightAxisIsExportedToExcel()
        {
            var simulation = NewSimulation();
            BuildFeedValveProduct(simulation);
            var profile = Profile.AddProfile(((ISimulationInternal)simulation).MainIFlowsheet, "Pr1");
            profile.AddProfileItem().AddVariableItem("V1.DP");
            // This second item has no variable but is put on the right axis, so the export must
            // handle an empty line there.
            profile.AddProfileItem().Axis = "R";

            // The using block disposes the generated stream after its length is checked.
            using (var stream = profile.GenerateExcelFile())
            {
                Assert.True(stream.Length > 0);
            }
        }

        /// <summary>The history of a new simulation with the default configurations, holding a point for each name.</summary>
        private static IDataHistory HistoryOfPoints(params string[] names)
        {
            // Loading the default history configuration gives the simulation a DataHistory that
            // accepts points.
            var simulation = NewSimulation();
            HistoryLoader.AddDefaultHistoryConfiguration(simulation);
            var history = ((ISimulationInternal)simulation).DataHistory;
            // Each name becomes one point, in the given order and indexed from 0, so later column
            // lists can refer to them by name.
            history.AddPoints(names.Select((name, i) => (IPoint)new NewPoint(null, i, 0, name, i + 1, i + 1)));
            return history;
        }

        private static PropertyCollection Properties(params (string name, object value)[] values)
        {
            var properties = new PropertyCollection();
            foreach (var (name, value) in values)
            {
                // Each tuple becomes a Property whose Value wraps the raw object, which is the
                // form the case study manager's Update reads.
                properties.Add(new Property { Name = name, Value = new Value { Item = value } });
            }

            return properties;
        }
    }
}
