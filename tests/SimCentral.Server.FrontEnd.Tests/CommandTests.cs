/*
 * Checks that a Command aborted before it does any work ends its ToString text with a Canceled
 * task status. The server managers are a mock whose only set-up member is a tracked task factory
 * that does nothing.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Tracked;
using Moq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.FrontEnd.Commands;
using SimCentral.Server.Shared;
using Xunit;

namespace SimCentral.Server.FrontEnd.Tests
{
    /// <summary>The command base (069's Command) in this process, with managers that only track its task.</summary>
    public class CommandTests
    {
        /// <summary>
        /// Its task returns no response, so the test sees only the base class's handling of the
        /// task.
        /// </summary>
        private sealed class NoWorkCmd : Command
        {
            public NoWorkCmd(SessionDetail sessionDetail) : base(sessionDetail)
            {
            }

            protected override void ExecuteTask(out IResponse response) => response = null;
        }

        [Fact]
        public void A_command_aborted_before_it_ran_is_formatted_with_its_task_status()
        {
            var managers = new Mock<IServerManagers>();
            // The factory is set up on the ICommonManagers view of the same mock object that the
            // session detail receives.
            managers.As<ICommonManagers>().Setup(m => m.TrackedTaskFactory).Returns(new NoOpTrackedTaskFactory());
            using (var command = new NoWorkCmd(new SessionDetail(Mock.Of<ISimSessionInternal>(), managers.Object)))
            {
                // Abort comes before anything has run the command.
                command.Abort();

                Assert.EndsWith("Result: status: Canceled", command.ToString());
            }
        }
    }
}
