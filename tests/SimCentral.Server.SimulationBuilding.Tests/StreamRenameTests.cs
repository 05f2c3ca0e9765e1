/*
 * Checks that renaming a stream also renames the port element named after it, on a library port
 * that takes many streams. A Splitter's multi-stream port is connected to a Sink through a stream
 * named "Line", and a variable reference points into that element by the stream's name. The stream
 * is then renamed, and the reference's name must follow.
 */
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Xunit;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>Streams on a port of the test's library (Data/multiport.libx) that takes many streams.</summary>
    public class StreamRenameTests : Session
    {
        /// <summary>
        /// Passing the library file to the Session base makes the multiport models available as
        /// "Lib:multiport.…".
        /// </summary>
        public StreamRenameTests()
            : base("multiport.libx")
        {
        }

        [Fact]
        public void RenamedStreamRenamesTheReferenceToThePortElementNamedAfterIt()
        {
            var simulation = NewSimulation();
            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            flowsheet.AddModelInstance("Lib:multiport.Splitter", new GraphicalProperties(), SessionId, "S1");
            flowsheet.AddModelInstance("Lib:multiport.Sink", new GraphicalProperties(), SessionId, "K1");
            string name = null;
            // The ref name "Line" names the new stream, and that name also becomes the element
            // index on the port S1.Outs.
            Manager.ConnectTwoModels(SessionId, simulation.Name, "S1.Outs", "K1.In", ref name, "Lib:multiport.Stream", "Line", true);
            var reference = (VariableReference)flowsheet.AddVariableReference(null, new GraphicalProperties { Name = "S1.Outs[Line].P" });

            flowsheet.RenameModelInstance("Line", "Feed", out _).Wait();

            // The element index in the reference changes from Line to Feed, and the rest of the
            // path stays the same.
            Assert.Equal("S1.Outs[Feed].P", reference.GetSValue("Name"));
        }
    }
}
