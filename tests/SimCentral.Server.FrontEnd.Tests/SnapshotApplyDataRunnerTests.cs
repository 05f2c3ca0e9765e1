/*
 * A snapshot apply that fails is driven through the runner using mocks. The simulation manager
 * finds "Sim1", the simulation yields the compare manager, and ApplySnapshot returns a faulted
 * task. The communication mock completes a TaskCompletionSource when the client is notified. The
 * test then waits on that source and checks that the notification carries the item's long
 * operation id as its message id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.FrontEnd.Entities.SnapshotCompare;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Managers;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>The client's snapshot apply, a long operation the runner answers from the background.</summary>
    public class SnapshotApplyDataRunnerTests
    {
        [Fact]
        public void A_failed_apply_still_answers_the_clients_long_operation()
        {
            var compareManager = new Mock<ISnapshotCompareManager>();
            // This setup applies only when the runner passes exactly these arguments: snapshot
            // "S1", four true flags, a tolerance of 1e-6 and null.
            compareManager.Setup(m => m.ApplySnapshot("S1", true, true, true, true, 1e-6, null))
                .Returns(Task.FromException<string>(new InvalidOperationException("save failed")));
            var simulation = new Mock<ISimulation>();
            simulation.Setup(s => s.GetExtension<ISnapshotCompareManager>()).Returns(compareManager.Object);
            var answer = new TaskCompletionSource<UnitOfWorkMsg>();
            var communication = new Mock<ICommunication>();
            // Session 3 must equal the session given to ProcessUnitOfWork below. TrySetResult
            // keeps a second notification from throwing.
            communication.Setup(c => c.NotifyClient(3, It.IsAny<object>(), It.IsAny<UnitOfWorkMsg>()))
                .Callback<int, object, UnitOfWorkMsg>((session, sender, uow) => answer.TrySetResult(uow));
            var simulationManager = new Mock<ISimulationManager>();
            simulationManager.Setup(m => m.FindSimulation("Sim1")).Returns(simulation.Object);
            simulationManager.Setup(m => m.Communication).Returns(communication.Object);
            // The "42" here is what the assertion below expects back as the answer's MessageId.
            var item = new ItemMsg { Strings = new Dictionary<string, string> { { "Snapshot", "S1" }, { "LongOperationId", "42" } } };

            IUOWPayloadRunner runner = new SnapshotApplyDataRunner();
            runner.ProcessUnitOfWork(new UnitOfWorkMsg(), 3, simulationManager.Object, new SnapshotApplyData(item) { SimulationName = "Sim1" });

            // The runner answers from the background, so the wait is bounded at 5 seconds and a
            // missing answer fails instead of hanging.
            Assert.True(answer.Task.Wait(5000), "the client was not answered");
            Assert.Equal(42, answer.Task.Result.MessageId);
        }
    }
}
