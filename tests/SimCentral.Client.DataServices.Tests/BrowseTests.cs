using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using Xunit;
using static SimCentral.Client.DataServices.Tests.ClientSession;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>A model's browse monitor against the server program (one class with the other server jobs).</summary>
    public partial class ServerSessionTests
    {
        [Fact]
        public void A_valves_ports_reach_the_client_model_through_the_property_inspectors_browse_monitor()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                flowsheet.RequestCreate(ValveAt(50));
                var valve = server.WaitFor(() => flowsheet.Submodels.FirstOrDefault(m => m.ObjectId > 0));

                // As the model's property inspector (051's ModelPropertyInspectorViewModel) does.
                Assert.True(monitoring.SetupMonitorForModel(valve, IBrowseMonitors.IBrowse, true));

                // A port comes with its variables.
                Assert.True(server.WaitFor(() => valve.GetPortInstance("In")?.GetVariable("P")).ObjectId > 0);
                Assert.NotNull(valve.GetPortInstance("Out"));
            });
        }

        [Fact]
        public void The_thermo_diagrams_added_to_the_flowsheet_arrive_in_it_with_their_keys_and_settings_and_their_changes_follow()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                // As the simulation's view monitors its flowsheet; a diagram's drop sends its item with its place.
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);
                monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
                var doubles = new Dictionary<string, double> { { "X", 50 }, { "Y", 50 } };
                foreach (var type in new[] { "HeatCurve", "PhaseEnvelope", "BVLEDiagram", "TernaryPhaseDiagram" })
                {
                    access.UpdateUnitOfWork(((SimObject)flowsheet).GenerateUowForCreatingReference(type, doubles, new Dictionary<string, string>(), null));
                }

                var heatCurve = server.WaitFor(() => flowsheet.GetHeatCurves().FirstOrDefault());
                var envelope = server.WaitFor(() => flowsheet.GetPhaseEnvelopes().FirstOrDefault());
                var bvle = server.WaitFor(() => flowsheet.GetBvleDiagrams().FirstOrDefault());
                var ternary = server.WaitFor(() => flowsheet.GetTernaryPhaseDiagrams().FirstOrDefault());
                Assert.All(new IThermoDiagram[] { heatCurve, envelope, bvle, ternary }, d => Assert.True(d.ObjectId > 0));
                Assert.Equal("HC1", heatCurve.Name);
                // Their specifications come with them (the server's defaults; the ternary's is at a given temperature).
                Assert.Equal(20, heatCurve.NumberOfEvaluationPoints);
                Assert.Equal(20, bvle.NumberOfCompositionIntervals);
                Assert.Equal(Basis.Mole, envelope.CompositionBasis);
                Assert.NotEqual(TernaryCalculateAt.BubblePoint, ternary.CalculateAt);
                Assert.Equal(Basis.Mole, ternary.CompositionBasis);

                // A setting changed as the diagrams' editors send it comes back into the diagram.
                ((SimObject)envelope).UpdateValueOnServer("StreamConnectionName", "S1");
                ((SimObject)bvle).UpdateValueOnServer("CalculateAt", (int)CalculateAtConstant.Temperature);
                ((SimObject)ternary).UpdateValueOnServer("CalculateAt", (int)TernaryCalculateAt.BubblePoint);
                server.WaitFor(() => envelope.StreamConnectionName == "S1" && bvle.CalculateAt == CalculateAtConstant.Temperature
                    && ternary.CalculateAt == TernaryCalculateAt.BubblePoint ? flowsheet : null);
            });
        }

        [Fact]
        public void A_table_of_a_valve_added_to_the_flowsheet_arrives_in_its_tables_with_its_key_and_column_and_takes_a_row_of_its_variable()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var valve = MonitoredValve(server, flowsheet);
                // As the canvas's table menu (048's TableManager.AddNewTable) makes a table of the selected model.
                var graphics = new Dictionary<string, double> { { "X", 200 }, { "Y", 50 }, { "Z", 0 }, { "Width", 49 }, { "Height", 52 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateObject("Table", null, graphics, new Dictionary<string, string> { { "AddModel:ModelInstance", valve.Name } }));

                var table = server.WaitFor(() => flowsheet.GetTables().FirstOrDefault(t => t.ObjectId > 0));
                Assert.Equal("Table1", table.Name);
                Assert.Equal(valve.Name, table.TableModels.Single().Name);

                // A row added (the table view's add after none) comes back as the table's change.
                Assert.True(table.AddNewVariableParameters(null).Wait(60000));
                var row = server.WaitFor(() => table.TableVariableParameters.FirstOrDefault());
                Assert.True(row.ObjectId > 0);

                // Named by its header's edit (048's HeaderViewModel), the row is the valve's variable, with its value in the table's data.
                Assert.True(table.UpdateTableHeaderValue(row.ObjectId, "DP", "TableVarParam").Wait(60000));
                server.WaitFor(() => row.Name == "DP" ? row : null);
                Assert.NotEqual("-", row.DataType);
                server.WaitFor(() => table.TableAggregateData?.Rows.Count == 2 ? table : null);
            });
        }

        [Fact]
        public void A_profile_dropped_on_the_flowsheet_arrives_in_its_profiles_with_its_key_and_its_windows_monitor_gives_its_item()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                monitoring.SetupMonitorForSimulation(flowsheet.Sim);
                monitoring.SetupMainFlowsheetMonitor(flowsheet.Sim);
                // As the palette's profile drop (048's DragDropProfileReferenceInstantiator) makes it.
                var graphics = new Dictionary<string, double> { { "X", 50 }, { "Y", 50 }, { "Z", 0 }, { "Width", 36 }, { "Height", 32 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateReferenceObject("ProfileReference", graphics, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));

                var profile = server.WaitFor(() => flowsheet.Profiles.FirstOrDefault(p => p.ObjectId > 0));
                Assert.Equal("Profile1", profile.Name);

                // The profile window's monitor (051's ProfileWindowViewModel) gives the item a new profile has.
                monitoring.SetupMonitorForProfiles(profile);
                Assert.True(server.WaitFor(() => profile.ProfileItems.FirstOrDefault()).ObjectId > 0);
            });
        }

        [Fact]
        public void A_trend_dropped_on_the_flowsheet_arrives_with_its_key_and_a_variable_added_to_it_comes_back_as_its_series_with_its_axes()
        {
            WithNewSimulation((server, access, flowsheet) =>
            {
                var monitoring = ServiceProvider.GetService<IMonitoringService>();
                var valve = MonitoredValve(server, flowsheet);
                var variable = server.WaitFor(() => valve.GetVariable("DP"));
                // As the palette's trend drop (048's DragDropTrendReferenceInstantiator) makes it.
                var graphics = new Dictionary<string, double> { { "X", 200 }, { "Y", 50 }, { "Z", 0 }, { "Width", 36 }, { "Height", 32 }, { "Rotation", 0 } };
                Assert.True(flowsheet.CreateReferenceObject("TrendReference", graphics, new Dictionary<string, string>(), new Dictionary<string, bool> { { "IsReference", true } }));
                var trend = server.WaitFor(() => flowsheet.Trends.FirstOrDefault(t => t.ObjectId > 0));
                Assert.NotNull(trend.Name);

                // As the trend window (051's TrendWindowViewModel) monitors its trend and adds a variable dropped on it.
                monitoring.SetupMonitorForTrends(trend);
                Assert.True(trend.CreateTrendTimeSeries("TrendTimeSeries", null, new Dictionary<string, double> { { "Size", 120 } }, null, new Dictionary<string, string> { { "VariablePrimaryKey", variable.PrimaryKey } }));

                // The series comes back with its key and its variable; the axes it brings start the window's poll.
                var series = server.WaitFor(() => trend.TrendTimeSeriesCollection.FirstOrDefault(s => s.ObjectId > 0), 180);
                Assert.Equal(("Variable", variable.ObjectId), (series.ReferencesType, series.ReferenceKey));
                Assert.Equal(flowsheet.Sim.Name + ".Main.Valve1.DP", series.VariablePrimaryKey);
                server.WaitFor(() => trend.TrendAxes.Count == 2 ? trend : null);
                Assert.Equal(new[] { "Left", "Right" }, trend.TrendAxes.Select(a => a.AxisName).OrderBy(n => n));
            });
        }
    }
}
