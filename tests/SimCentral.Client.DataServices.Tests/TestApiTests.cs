using System.Threading;
using System.Threading.Tasks;
using Moq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Test.API;
using Xunit;

namespace SimCentral.Client.DataServices.Tests
{
    /// <summary>
    /// 049's headless automation over the client data services, without a server: the callbacks that hold a test
    /// thread until the server answers, and the environment export that scripts call.
    /// </summary>
    public class TestApiTests
    {
        [Fact]
        public void A_waiter_that_times_out_behind_another_leaves_the_first_one_to_be_released_by_the_next_callback()
        {
            var callbacks = new BlockableClientCallbacks(Mock.Of<IClientDataModel>());
            var queued = new ManualResetEventSlim();
            var first = Task.Run(() => callbacks.Block(() =>
            {
                queued.Set();
                return true;
            }, 10000));
            queued.Wait(5000);

            // The second waiter, queued behind the first, gives up without a callback.
            callbacks.Block(() => true, 100);

            // The next callback (an undo or redo done) releases the first waiter at once.
            callbacks.OnUpdateUndoRedo(0);
            Assert.True(first.Wait(5000));
        }

        [Fact]
        public async Task The_environment_export_expands_a_path_to_its_text()
        {
            System.Environment.SetEnvironmentVariable("SC_TEST_EXPAND_ROOT", "root");
            Assert.Equal(@"root\sims", await new SimCentral.Client.Test.API.Export.Environment().ExpandPath(@"%SC_TEST_EXPAND_ROOT%\sims"));
        }
    }
}
