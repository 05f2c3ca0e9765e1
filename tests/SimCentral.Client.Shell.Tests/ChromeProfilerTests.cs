/*
 * Tests ChromeProfilerViewModel's two outputs. One is a heap snapshot of the active simulation's
 * model tree, written as logFile.heapsnapshot in the current directory. The other is a combined
 * trace file built from the client's trace and a server trace in that directory. Both tests point
 * Environment.CurrentDirectory at a fresh temp folder and restore it in a finally block. The
 * collection turns off parallel runs because that setting is process-wide. Mocked models come from
 * the Model helper with empty child collections that the tests fill.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.ChromePlatform;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataAccess;
using Moq;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shell.Debug;
using SimCentral.Client.Utilities;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// The debug tab's heap snapshot of the active simulation (<see cref="ChromeProfilerViewModel.GenerateSnapshot"/>):
    /// the main flowsheet, its submodels, parameters and variables as nodes in Chrome's heap snapshot format, each
    /// model's edges leading to its own children.
    /// </summary>
    [Collection(nameof(CurrentDirectoryCollection))]
    public class ChromeProfilerTests
    {
        [Fact]
        public void TheSnapshotLinksEachModelToItsChildren()
        {
            // The pump submodel has model type "Pump" and name "pump1"; the helper also makes its
            // PrimaryKey "pump1".
            var sub = Model<IModel>("Pump", "pump1");
            var parameter = new Mock<IParameter>();
            parameter.SetupGet(p => p.Name).Returns("speed");
            parameter.SetupGet(p => p.PrimaryKey).Returns("fs.pump1.speed");
            parameter.SetupGet(p => p.Value).Returns(3);
            sub.Object.Parameters.Add(parameter.Object);
            // The flowsheet's model type is null, yet the first node is expected to be named
            // "Flowsheet".
            var flowsheet = Model<IFlowsheet>(null, "fs");
            flowsheet.Object.Submodels.Add(sub.Object);
            var variable = new Mock<IVariable>();
            variable.SetupGet(v => v.Name).Returns("T");
            variable.SetupGet(v => v.PrimaryKey).Returns("fs.T");
            variable.SetupGet(v => v.ServerValue).Returns(2.5);
            flowsheet.Object.Variables.Add(variable.Object);
            var simulation = new Mock<ISimulation>();
            simulation.SetupGet(s => s.MainFlowsheet).Returns(flowsheet.Object);
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation.Object);

            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            var previous = Environment.CurrentDirectory;
            // GenerateSnapshot writes into the current directory, which is why the file is read
            // from this folder afterwards.
            Environment.CurrentDirectory = folder;
            try
            {
                new ChromeProfilerViewModel(model.Object, new Mock<IDispatcherInvoke>().Object, new Mock<IFileDialogService>().Object).GenerateSnapshot();
            }
            finally
            {
                Environment.CurrentDirectory = previous;
            }

            var snapshot = JObject.Parse(File.ReadAllText(Path.Combine(folder, "logFile.heapsnapshot")));
            var strings = snapshot["strings"].Values<string>().ToList();
            var nodes = snapshot["nodes"].Values<int>().ToList();
            var edges = snapshot["edges"].Values<int>().ToList();
            // In the heap snapshot format each node is six ints (type, name, id, self_size,
            // edge_count, trace_node_id); field 1 indexes the strings table. An edge's target is a
            // node's offset in this array, which is why NodeName takes an offset.
            string NodeName(int offset) => strings[nodes[offset + 1]];
            // Edges as (name, target node's name), the nodes' edges in node order.
            var links = Enumerable.Range(0, edges.Count / 3).Select(i => (strings[edges[i * 3 + 1]], NodeName(edges[i * 3 + 2]))).ToList();

            // The four nodes are the flowsheet, the pump, the parameter and the variable.
            Assert.Equal(4, (int)snapshot["snapshot"]["node_count"]);
            // Parameters and variables are named by their values, 3 and 2.5, and the models by
            // their types.
            Assert.Equal(new[] { "Flowsheet", "Pump", "3", "2.5" }, Enumerable.Range(0, 4).Select(i => NodeName(i * 6)));
            // Field 4 is the edge count. The flowsheet has 2 (pump1 and T), the pump has 1
            // (speed), and the leaves have none.
            Assert.Equal(new[] { 2, 1, 0, 0 }, Enumerable.Range(0, 4).Select(i => nodes[i * 6 + 4]));
            // Edges are named after the child's Name, in node order: the flowsheet's two edges
            // first, then the pump's one.
            Assert.Equal(new[] { ("pump1", "Pump"), ("T", "2.5"), ("speed", "3") }, links);
        }

        /// <summary>
        /// An instant event marked on the client's trace is combined with the server's trace in the folder, in time
        /// order, into the file chosen; the client's trace then starts over.
        /// </summary>
        [Fact]
        public async Task AnInstantEventIsCombinedWithTheServersTrace()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            // The server trace is written as an unclosed JSON array with a trailing comma, in the
            // form the combine step must read. Its one event has ts 1.
            File.WriteAllText(Path.Combine(folder, "server.chrometrace.json"), "[\n{\"name\":\"solve\",\"ph\":\"i\",\"ts\":1},");
            var combined = Path.Combine(folder, "combined.json");
            var access = new Mock<IClientDataAccess>();
            // UpdateUnitOfWork completes at once, so the awaited reset returns.
            access.Setup(a => a.UpdateUnitOfWork(It.IsAny<UnitOfWorkMsg>())).Returns(Task.CompletedTask);
            var simulation = new Mock<ISimulation>();
            // The lambda makes each CreateUowMsg call return a fresh message.
            simulation.Setup(s => s.CreateUowMsg()).Returns(() => new UnitOfWorkMsg());
            var model = new Mock<IClientDataModel>();
            model.SetupGet(m => m.ClientDataAccess).Returns(access.Object);
            model.SetupGet(m => m.ActiveSimulation).Returns(simulation.Object);
            var files = new Mock<IFileDialogService>();
            // The save dialog answers with the combined path, which is the file chosen.
            files.Setup(f => f.BeginSaveFile()).ReturnsAsync(combined);
            var previous = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                // The tracer's file name is relative, so it lands in the temp folder that is now
                // the current directory.
                ChromeTracer.SetChromeTracerLogFile("client.chrometrace.json");
                var profiler = new ChromeProfilerViewModel(model.Object, new Mock<IDispatcherInvoke>().Object, files.Object)
                {
                    EnableChromeLogger = true,
                    InstantEventInfo = "mark",
                };
                await profiler.InstantEvent();
                await profiler.CombineTracesCommand.ExecuteAsync(null);
            }
            finally
            {
                // ChromeTracer is static, so it is switched off here to keep later tests from
                // tracing.
                ChromeTracer.IsEnabled = false;
                Environment.CurrentDirectory = previous;
            }

            var events = JArray.Parse(File.ReadAllText(combined));
            // The server's "solve" comes first, then the marked "mark", then a "Memory" event.
            Assert.Equal(new[] { "solve", "mark", "Memory" }, events.Select(e => (string)e["name"]));
            // Combining removes the client's trace file so the trace starts over.
            Assert.False(File.Exists(Path.Combine(folder, "client.chrometrace.json")));
            // Exactly one unit of work is sent whose first dirty item carries a "ResetTrace"
            // string.
            access.Verify(a => a.UpdateUnitOfWork(It.Is<UnitOfWorkMsg>(u => u.DirtyItems[0].Strings != null && u.DirtyItems[0].Strings.ContainsKey("ResetTrace"))), Times.Once);
        }

        /// <summary>
        /// Builds a mock model whose Name and PrimaryKey are both the given name. Its empty
        /// collections are real, so tests can Add children to them.
        /// </summary>
        private static Mock<T> Model<T>(string modelType, string name) where T : class, IModel
        {
            var model = new Mock<T>();
            model.SetupGet(m => m.ModelType).Returns(modelType);
            model.SetupGet(m => m.Name).Returns(name);
            model.SetupGet(m => m.PrimaryKey).Returns(name);
            model.SetupGet(m => m.Submodels).Returns(new SimObjectCollection<IModel>());
            model.SetupGet(m => m.Parameters).Returns(new SimObjectCollection<IParameter>());
            model.SetupGet(m => m.Variables).Returns(new SimObjectCollection<IVariable>());
            return model;
        }
    }

    /// <summary>Tests that change the process' current folder run one at a time.</summary>
    [CollectionDefinition(nameof(CurrentDirectoryCollection), DisableParallelization = true)]
    public class CurrentDirectoryCollection
    {
    }
}
