/*
 * Checks, without a server, that what the server sends lands in the client model. The tests cover
 * keyed unmarshaling, item messages into parameters, equations and curve types, JSON browse
 * entities into flowsheets, simulations and connectors, primary-key matching, error and export
 * outcomes, mode mapping, and runtime item names. Most tests build bare client objects (often with
 * a null parent or a lone Simulation and Flowsheet), feed them one message or entity, and assert
 * the state that results. Browse attribute classes that are not public are made by reflection,
 * found by name in their interface's assembly and namespace.
 */
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Errors;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// The rule the client's jobs rest on: what the server sends (an item message of the
    /// session service, a runtime item name) lands in the client model under the names the
    /// model declares with <see cref="MarshalKeyAttribute"/>.
    /// </summary>
    public class ServerMessageIntoClientModelTests
    {
        /// <summary>
        /// Three cases: Unit is keyed by its own name, Count is keyed as "Size", and NotKeyed has
        /// no attribute at all.
        /// </summary>
        public sealed class Probe
        {
            [MarshalKey]
            public string Unit { get; set; }

            [MarshalKey("Size")]
            public int Count { get; set; }

            public string NotKeyed { get; set; }
        }

        [Fact]
        public void KeyedPropertiesTakeTheValuesOfTheirKeysAndNothingElse()
        {
            var probe = new Probe { NotKeyed = "kept" };
            var marshaler = new Marshaler(typeof(Probe));

            // NotKeyed is offered "changed" but must stay "kept", because only properties with the
            // attribute are filled.
            marshaler.UnmarshalKeyedProperties(new Dictionary<string, string> { ["Unit"] = "kPa", ["NotKeyed"] = "changed" }, probe);
            // Ints go in their own call; "Size" lands in Count, not in any property named Size.
            marshaler.UnmarshalKeyedProperties(new Dictionary<string, int> { ["Size"] = 3 }, probe);

            Assert.Equal("kPa", probe.Unit);
            Assert.Equal(3, probe.Count);
            Assert.Equal("kept", probe.NotKeyed);
        }

        [Fact]
        public void AParameterItemFromTheServerFillsTheClientParameter()
        {
            var parameter = new Parameter(null, "P1");
            var item = new ItemMsg { Name = "P1", ObjectId = 17, ItemType = "Parameter" };
            // CompList is given as one comma-separated string: "H2O,CO2" must turn into IsCompList
            // true and the two components in order.
            item.AddStrings(new Dictionary<string, string> { ["DisplayUnits"] = "kPa", ["ServerParameterType"] = "Pressure", ["CompList"] = "H2O,CO2" });
            item.AddBools(new Dictionary<string, bool> { ["IsSetByUser"] = true, ["IsScalar"] = false });
            item.AddInts(new Dictionary<string, int> { ["ArraySize"] = 2 });

            parameter.ProcessDirtyItemMsg(item);

            Assert.Equal("kPa", parameter.DisplayUnits);
            Assert.Equal("Pressure", parameter.ServerParameterType);
            Assert.True(parameter.IsSetByUser);
            Assert.False(parameter.IsScalar);
            Assert.Equal(2, parameter.ArraySize);
            Assert.True(parameter.IsCompList);
            Assert.Equal(new[] { "H2O", "CO2" }, parameter.GetComponents);
        }

        [Fact]
        public void ANewHeatCurveFromTheBrowseTakesItsFluidsComponentsOnce()
        {
            var flowsheet = new Flowsheet(new Simulation("Sim1", 7, null), "Main");
            var entity = new EntityParser();
            entity.Parse("{ \"ItemType\": \"HeatCurve\", \"ObjectKey\": 5, \"Name\": \"HC1\", \"FluidComponents\": [ \"METHANE\", \"ETHANE\" ] }");

            new BrowseHeatCurveAttributes().AddObject(flowsheet, entity);

            // Single() and the exact two-element list prove the components were added once and the
            // heat curve only once.
            Assert.Equal(new[] { "METHANE", "ETHANE" }, flowsheet.GetHeatCurves().Single().FluidComponents);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AConnectorIsOneConnectorWhicheverOfTheUnitOfWorkAndTheBrowseBringsItFirst(bool browseFirst)
        {
            var flowsheet = new Flowsheet(new Simulation("Sim1", 7, null), "Main");
            // The true argument lets Activator use the non-public constructor of a class that is
            // found only by its name.
            var browse = (IBrowseTypeRangeAttributes<IModel>)System.Activator.CreateInstance(typeof(IBrowseTypeRangeAttributes<>).Assembly.GetType(typeof(IBrowseTypeRangeAttributes<>).Namespace + ".BrowseConnectorAttributes"), true);
            var entity = new EntityParser();
            entity.Parse("{ \"ItemType\": \"Connector\", \"ObjectKey\": 9, \"Name\": \"S1\", \"From\": \"Feed1.Out\", \"To\": \"Valve1.In\" }");
            // The unit of work brings the connector as a Model item whose Implementation string
            // marks it as a connector.
            var item = new ItemMsg { Name = "S1", ObjectId = 9, ItemType = "Model" };
            item.AddStrings(new Dictionary<string, string> { ["Implementation"] = "Connector", ["FromPort"] = "Feed1.Out", ["ToPort"] = "Valve1.In" });
            // The browse path needs CommitAdd after AddObject before the connector is in the
            // flowsheet.
            System.Action byBrowse = () => { browse.AddObject(flowsheet, entity); browse.CommitAdd(flowsheet); };
            System.Action byUnitOfWork = () => flowsheet.ProcessUnitOfWorkNewItems(new[] { item });

            (browseFirst ? byBrowse : byUnitOfWork)();
            (browseFirst ? byUnitOfWork : byBrowse)();

            // Single() fails if the second path added a duplicate instead of merging into the
            // first connector.
            Assert.Equal(("Feed1.Out", "Valve1.In"), (flowsheet.Connectors.Single().FromPort, flowsheet.Connectors.Single().ToPort));
        }

        [Fact]
        public void AKeyIsNeitherTheParentNorTheRouteOfASiblingWhoseNameBeginsWithIt()
        {
            var valve1 = new PrimaryKey("Sim:Sim 1.Main.Valve1");

            // Valve10 starts with the text Valve1, so only a match that respects the dot boundary
            // keeps the second result false.
            Assert.True(new PrimaryKey("Sim:Sim 1.Main.Valve1.DP").IsMatchOrParent(valve1));
            Assert.False(new PrimaryKey("Sim:Sim 1.Main.Valve10.DP").IsMatchOrParent(valve1));
            // The message's key is split into namespace and name key, which together spell the
            // same full key as the PrimaryKey.
            Assert.True(valve1.ChildMatchMessage(new UnitOfWorkMsg { Namespace = "Sim:", NameKey = "Sim 1.Main.Valve1.DP" }));
            Assert.False(valve1.ChildMatchMessage(new UnitOfWorkMsg { Namespace = "Sim:", NameKey = "Sim 1.Main.Valve10.DP" }));
        }

        [Fact]
        public void TheServerTurningOffAllLibrariesAloneKeepsTheSimulationsLibraries()
        {
            var simulation = new Simulation("Sim1", 7, null);
            simulation.AvailableLibraries.Add("Lib1");
            var entity = new EntityParser();
            entity.Parse("{ \"IsAllLibraryReferenced\": false }");
            var browse = (IBrowseSimulationPropertiesAttributes)System.Activator.CreateInstance(typeof(IBrowseSimulationPropertiesAttributes).Assembly.GetType(typeof(IBrowseSimulationPropertiesAttributes).Namespace + ".BrowseSimulationPropertiesAttributes"), true);

            // The entity carries only the flag and no library list, which is why the list already
            // held must survive.
            browse.UpdateObject(simulation, entity);

            Assert.False(simulation.IsAllLibraryAvailable);
            Assert.Equal(new[] { "Lib1" }, simulation.AvailableLibraries);
        }

        [Fact]
        public void AnOptimizationSetsVariablesDomainErrorIsNotHiddenByALaterWarning()
        {
            var optimizationSet = new OptimizationSet(new Simulation("Sim1", 7, null), "OS1");

            // The error comes first and the warning second, so the result must not depend on which
            // arrived last.
            optimizationSet.UpdateErrorList(new IErrorInfo<OptimizationSetErrorType>[]
            {
                new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.VariablesDomainError, "Out of its domain"),
                new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.VariablesDomainWarning, "Near its bound")
            });

            Assert.Equal((OptimizationSet.VariableErrorType.Error, "Out of its domain"), (optimizationSet.VariablesError, optimizationSet.VariablesErrorMessage));
        }

        [Fact]
        public void ARenamedSimulationsTrendSeriesKeepTheRestOfTheirVariableKeys()
        {
            var simulation = new Simulation("S1", 7, null);
            var trend = new Trend(new Flowsheet(simulation, "Main"), "Trend1");
            // The simulation's name S1 also begins the stream's name S1_Feed, so a plain text
            // replace would wrongly give Plant.Main.Plant_Feed.T.
            var series = new TrendTimeSeries(trend) { VariablePrimaryKey = "S1.Main.S1_Feed.T" };
            trend.TrendTimeSeriesCollection.Add(series);

            simulation.Name = "Plant";
            // The rename alone doesn't touch the series; the keys change only when the trend is
            // told to update its children.
            trend.UpdatePrimaryKeyOfChildren();

            Assert.Equal("Plant.Main.S1_Feed.T", series.VariablePrimaryKey);
        }

        [Fact]
        public void AFlowsheetUpdateThatEndsLazyLoadingClearsTheSimulationsLoadingFlag()
        {
            var flowsheet = new Flowsheet(new Simulation("Sim1", 7, null), "Main");
            // The flowsheet attributes' constructor takes one argument, passed as null inside the
            // array so it isn't read as no arguments.
            var browse = (IBrowseTypeAttributes<IModel>)System.Activator.CreateInstance(typeof(IBrowseTypeAttributes<>).Assembly.GetType(typeof(IBrowseTypeAttributes<>).Namespace + ".BrowseFlowsheetAttributes"), new object[] { null });
            var entity = new EntityParser();

            entity.Parse("{ \"ItemType\": \"Flowsheet\", \"LazyLoading\": true }");
            browse.UpdateObject(flowsheet, entity);
            // The first update sets the flag; the second proves that LazyLoading false clears it
            // rather than leaving it set.
            Assert.True(flowsheet.Sim.IsLoading);
            entity.Parse("{ \"ItemType\": \"Flowsheet\", \"LazyLoading\": false }");
            browse.UpdateObject(flowsheet, entity);

            Assert.False(flowsheet.Sim.IsLoading);
        }

        [Fact]
        public void AFlowsheetUpdateTakesTheFlowsheetsStringsFromItsOwnCanvasOnly()
        {
            var simulation = new Simulation("Sim1", 7, null);
            var flowsheet = new Flowsheet(simulation, "Main");
            simulation.MainFlowsheet = flowsheet;
            var browse = (IBrowseTypeAttributes<IModel>)System.Activator.CreateInstance(typeof(IBrowseTypeAttributes<>).Assembly.GetType(typeof(IBrowseTypeAttributes<>).Namespace + ".BrowseFlowsheetAttributes"), new object[] { null });
            var entity = new EntityParser();

            // The ParentCanvas says false and Sub1 says true, so reading the wrong canvas would
            // flip the result.
            entity.Parse("{ \"ItemType\": \"Flowsheet\", \"LazyLoading\": false, \"GraphicObjects\": { \"ParentCanvas\": { \"StringsDictionary\": { \"ShowModelLabel\": \"false\" } }, \"Sub1\": { \"StringsDictionary\": { \"ShowModelLabel\": \"true\" } } } }");
            browse.UpdateObject(flowsheet, entity);

            Assert.False(flowsheet.ShowModelLabel);
        }

        [Fact]
        public void ASiblingWhoseNameBeginsWithAKeyIsNotInItsSubtree()
        {
            var valve1 = new PrimaryKey("Sim:Sim 1.Main.Valve1");

            // The key itself counts as part of its subtree; Valve10.DP, a sibling's child, does
            // not.
            Assert.True(valve1.SubtreeMatchMessage(new UnitOfWorkMsg { Namespace = "Sim:", NameKey = "Sim 1.Main.Valve1" }));
            Assert.False(valve1.SubtreeMatchMessage(new UnitOfWorkMsg { Namespace = "Sim:", NameKey = "Sim 1.Main.Valve10.DP" }));
        }

        [Fact]
        public void AFlowsheetWithNoDataExtensionListsItsChildren()
        {
            // A fresh flowsheet gives an empty list rather than null or an exception.
            Assert.Empty(new Flowsheet(new Simulation("Sim1", 7, null), "Main").Children);
        }

        [Fact]
        public void AReorderedCompListsElementsTakeTheServersStringsUnderTheirOwnNames()
        {
            var equation = new Equation(new Flowsheet(new Simulation("Sim1", 7, null), "Main"), "Eq1") { CompList = "A,B" };
            // After the reorder, elements must still be found by name, so "BadgeColor[A]" colours
            // A and not the first position.
            equation.CompList = "B,A";
            var item = new ItemMsg { Name = "Eq1", ItemType = "Equation" };
            item.AddStrings(new Dictionary<string, string> { ["BadgeColor[A]"] = "Red" });

            equation.ProcessDirtyItemMsgStrings(item);

            // Ordered by name so the check doesn't depend on element order; B gets no string and
            // stays Transparent.
            Assert.Equal(new[] { ("A", BadgeColor.Red), ("B", BadgeColor.Transparent) },
                equation.EquationElements.Select(e => (e.Name, e.BadgeColor)).OrderBy(e => e.Name));
        }

        [Fact]
        public void ACleanUnitOfWorkSentAgainLeavesOneOfEachCurveVariableAndCurveSet()
        {
            var curveType = new CurveType(null, "Curve1");
            var variable = new ItemMsg { Name = "Y", ObjectId = 11, ItemType = "CurveTypeVariable" };
            variable.AddStrings(new Dictionary<string, string> { ["CurveVariableType"] = "Dependent" });
            var curveSet = new ItemMsg { Name = "Set1", ObjectId = 12, ItemType = "CurveTypeCurveSet" };
            curveSet.AddDoubles(new Dictionary<string, double> { ["T"] = 300 });

            // The same clean items twice must replace what is there, not append, giving one
            // dependent variable and one curve set.
            curveType.ProcessUnitOfWorkCleanItems(new[] { variable, curveSet });
            curveType.ProcessUnitOfWorkCleanItems(new[] { variable, curveSet });

            Assert.Equal((1, 1), (curveType.DependentVariables.Count, curveType.CurveSets.Count));
        }

        [Fact]
        public void AnExportTheServerAnswersWithNoStatusEndsInsteadOfWaitingForever()
        {
            var export = new System.Threading.Tasks.TaskCompletionSource<DataAccess.ExportError>();

            // A NoStatus answer must fault the task. A plain IsFaulted check right after the call
            // shows this happens synchronously.
            new ClientCallbacks(null).OnExportSim(new ExportSimulationMsg { CommandStatus = ExportSimulationMsg.CmdStatus.NoStatus }, "Sim1.simx", true, export);

            Assert.True(export.Task.IsFaulted);
        }

        [Theory]
        [InlineData(SimulationMode.Process, CommonConstants.SimulationMode.Process)]
        [InlineData(SimulationMode.Dynamics, CommonConstants.SimulationMode.Dynamics)]
        [InlineData(SimulationMode.FluidFlow, CommonConstants.SimulationMode.FluidFlow)]
        public void TheServersSimulationModeIsTakenByNameNotByNumber(SimulationMode server, CommonConstants.SimulationMode client)
        {
            // Each pair maps both ways, and the server side's name is its enum's ToString, so a
            // reordered numbering can't shift modes.
            Assert.Equal(client, server.ToClient());
            Assert.Equal(server.ToString(), client.ToServerName());
        }

        [Fact]
        public void APureComponentRequestOnTheTemperatureDependentGroupNamesThatGroup()
        {
            // One group named "Temperature Dependent" with a single property definition is enough
            // for the helper to name that group's type.
            var group = Mock.Of<IAggregatePropertyData>(a => a.Group == "Temperature Dependent" && a.PropertyList == new[] { Mock.Of<IPropertyDefinition>() });
            var fluidType = Mock.Of<IFluidType>(f => f.AggregatedData == new List<IAggregatePropertyData> { group });

            Assert.Equal("TemperatureDependentProperty", FluidTypeThermoDataHelper.GetPropertyType(fluidType));
        }

        [Fact]
        public void RuntimeItemsAreNamedAsTheServerReadsThem()
        {
            // The two numbers follow "Sim::" and a dot in argument order: Build(7, 42, …) gives
            // 7.42, then ":" and the key's text.
            Assert.Equal("Sim::7.42:VALUE", ItemNames.Build(7, 42, null, IDataKey.Value));
            // A component goes in brackets straight after the ids; the keys Value and VALUE both
            // give VALUE.
            Assert.Equal("Sim::7.42[H2O]:VALUE", ItemNames.Build(7, 42, "H2O", IDataKey.VALUE));
            Assert.Equal("Sim::7.42:ERRORLIST", ItemNames.Build(7, 42, null, IDataKey.OptimizationSet_ErrorList));
            // Some keys get a different name on the wire: OptimizationSet_ErrorList becomes
            // ERRORLIST and Status becomes SOLVEDSTATUS.
            Assert.Equal("Sim::7.42:SOLVEDSTATUS", ItemNames.Build(7, 42, null, IDataKey.Status));
        }
    }
}
