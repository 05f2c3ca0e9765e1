/*
 * Tests ReloadTimer with a reload that throws on its first run and a mocked dispatcher that
 * signals a semaphore and then runs the reload. The second Queue must still reach the dispatcher
 * after the first reload failed.
 */
using System;
using System.Threading;
using Moq;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.PropertyInspector;
using Xunit;

namespace SimCentral.Client.ViewModel.Tests
{
    /// <summary>
    /// The property inspectors' throttled grid reload.
    /// </summary>
    public class PropertyInspectorTests
    {
        [Fact]
        public void AReloadThatFailsDoesNotStopTheNextOne()
        {
            var reloads = 0;
            var reloaded = new SemaphoreSlim(0);
            var dispatcher = new Mock<IDispatcherInvoke>();
            dispatcher.Setup(d => d.Execute(It.IsAny<Action>())).Callback<Action>(a =>
            {
                // The signal is given before the action runs, so it comes even when the action
                // throws.
                reloaded.Release();
                a();
            });
            var timer = new ReloadTimer(() => { if (++reloads == 1) throw new InvalidOperationException("grid busy"); }, dispatcher.Object);

            timer.Queue();
            Assert.True(reloaded.Wait(5000));
            // The pause gives the failed first reload time to end before the second request is
            // queued.
            Thread.Sleep(200);
            timer.Queue();
            Assert.True(reloaded.Wait(5000));
            timer.Cleanup();
        }
    }
}
