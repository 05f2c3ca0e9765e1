/*
 * Checks that the MEF bootstrap composes the exports of the given assemblies with the library's
 * own. As a result, an exported class can import the library's message bus through its
 * constructor.
 */
using System.ComponentModel.Composition;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using Xunit;

namespace Ixvoto.Utilities.Tests
{
    /// <summary>
    /// Export lets the container build Greeter; its importing constructor takes the bus from the
    /// container.
    /// </summary>
    [Export]
    public class Greeter
    {
        [ImportingConstructor]
        public Greeter(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }

        public IMessageBus MessageBus { get; }
    }

    public class DependencyContainerTests
    {
        [Fact]
        public void MefBootstrapComposesExportsOfTheGivenAssembliesWithThoseOfTheLibrary()
        {
            Assert.True(MefBootstrap.TryInitialize(new[] { typeof(Greeter).Assembly }));
            try
            {
                var greeter = ServiceProvider.Instance.GetService<Greeter>();

                Assert.IsType<MessageBus>(greeter.MessageBus);
                // The bus given to Greeter is the same instance the provider hands out.
                Assert.Same(greeter.MessageBus, ServiceProvider.Instance.GetService<IMessageBus>());
                // A second initialization while the container exists returns false.
                Assert.False(MefBootstrap.TryInitialize(new[] { typeof(Greeter).Assembly }));
            }
            finally
            {
                // Disposing in finally lets a later initialization succeed.
                MefBootstrap.DisposeContainer();
            }
        }
    }
}
