/*
 * Provides in-process publish and subscribe keyed by exact message type, exported through MEF as
 * one shared IMessageBus. Handlers are stored as objects in one list per type. Publish<TMessage>
 * looks them up by the compile-time type and casts them back, while Publish(object) looks them up
 * by the runtime type and calls Invoke through reflection. A handler registered for a base type
 * does not receive derived messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace Ixvoto.Utilities.Messaging {

    [Export(typeof(IMessageBus))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class MessageBus : IMessageBus {

        private readonly Dictionary<Type, List<object>> _Subscribers = new Dictionary<Type, List<object>>();

        public void Subscribe<TMessage>(Action<TMessage> handler) {
            List<object> objects;
            if (_Subscribers.TryGetValue(typeof(TMessage), out objects)) {
                // The same handler added twice is stored twice and runs twice per message.
                objects.Add(handler);
            }
            else {
                objects = new List<object> { handler };
                _Subscribers[typeof(TMessage)] = objects;
            }
        }

        public void Unsubscribe<TMessage>(Action<TMessage> handler) {
            List<object> objects;
            if (_Subscribers.TryGetValue(typeof(TMessage), out objects)) {
                objects.Remove(handler);

                // Removes the type's entry once its last handler is gone, so no empty lists
                // remain.
                if (objects.Count == 0) {
                    _Subscribers.Remove(typeof(TMessage));
                }
            }
        }

        public void Publish<TMessage>(TMessage message) {
            List<object> objects;
            if (_Subscribers.TryGetValue(typeof(TMessage), out objects)) {
                // A handler that subscribes or unsubscribes this type during publishing changes
                // the list but not the copy being enumerated here.
                foreach (var obj in objects.ToArray()) {
                    ((Action<TMessage>)obj).Invoke(message);
                }
            }
        }

        public void Publish(object message) {
            // A null message throws NullReferenceException here.
            var type = message.GetType();
            List<object> objects;
            if (_Subscribers.TryGetValue(type, out objects)) {
                foreach (var obj in objects.ToArray()) {
                    var method = obj.GetType().GetMethod("Invoke", new[] { type });
                    method.Invoke(obj, new[] { message });
                }
            }
        }

    }
}
