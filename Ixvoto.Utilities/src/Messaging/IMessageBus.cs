using System;

namespace Ixvoto.Utilities.Messaging
{
    /// <summary>
    /// Publishes messages to the handlers subscribed to their type.
    /// </summary>
    public interface IMessageBus
    {
        void Subscribe<TMessage>(Action<TMessage> handler);
        void Unsubscribe<TMessage>(Action<TMessage> handler);
        void Publish<TMessage>(TMessage message);
        void Publish(object message);
    }
}
