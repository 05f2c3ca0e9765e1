// Stand-in for the Microsoft.Xaml.Behaviors.Wpf package (not served here): behaviors and triggers
// attached to an element through Interaction.GetBehaviors/GetTriggers, an event trigger that runs
// its actions when the element raises the named event, and trigger actions, among them the action
// that runs a bound command and the action that sets a property of an object (Core).
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>An object that is attached to one element at a time.</summary>
    public abstract class AttachedObject : DependencyObject
    {
        private readonly Type associatedType;

        protected AttachedObject(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == AssociatedObject)
            {
                return;
            }

            if (AssociatedObject != null)
            {
                throw new InvalidOperationException(GetType().Name + " is already attached to another element.");
            }

            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(GetType().Name + " can't be attached to a " + dependencyObject.GetType().Name + ".");
            }

            AssociatedObject = dependencyObject;
            if (dependencyObject != null)
            {
                OnAttached();
            }
        }

        public void Detach()
        {
            if (AssociatedObject != null)
            {
                OnDetaching();
            }

            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    public abstract class Behavior : AttachedObject
    {
        protected Behavior(Type associatedType)
            : base(associatedType)
        {
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        public new T AssociatedObject => (T)base.AssociatedObject;
    }

    /// <summary>A collection whose items are attached to the collection's element while they are in it.</summary>
    public class AttachableCollection<T> : Collection<T> where T : AttachedObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            foreach (var item in this)
            {
                item.Attach(dependencyObject);
            }
        }

        /// <summary>
        /// The package rejects an item that is already in the collection; this stub accepts it
        /// again, and the repeated Attach call returns without effect.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Attach(AssociatedObject);
        }

        protected override void SetItem(int index, T item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(AssociatedObject);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Detach();
            }

            base.ClearItems();
        }
    }

    public sealed class BehaviorCollection : AttachableCollection<Behavior>
    {
    }

    public sealed class TriggerCollection : AttachableCollection<TriggerBase>
    {
    }

    public class TriggerActionCollection : AttachableCollection<TriggerAction>
    {
    }

    public abstract class TriggerAction : AttachedObject
    {
        protected TriggerAction(Type associatedType)
            : base(associatedType)
        {
        }

        /// <summary>
        /// The package skips Invoke while the action's IsEnabled is false; this stub has no
        /// IsEnabled and always invokes.
        /// </summary>
        internal void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
    }

    /// <summary>An action on elements of type T, run by its trigger.</summary>
    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected TriggerAction()
            : base(typeof(T))
        {
        }
    }

    /// <summary>
    /// Runs its command with its parameter or, when it has none and is asked to pass them, with the
    /// event's arguments.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool PassEventArgsToCommand { get; set; }

        /// <summary>
        /// The package does nothing while the action is attached to no element; this stub still
        /// runs the command then.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            var argument = CommandParameter ?? (PassEventArgsToCommand ? parameter : null);
            if (Command != null && Command.CanExecute(argument))
            {
                Command.Execute(argument);
            }
        }
    }

    [System.Windows.Markup.ContentProperty(nameof(Actions))]
    public abstract class TriggerBase : AttachedObject
    {
        protected TriggerBase(Type associatedType)
            : base(associatedType)
        {
        }

        public TriggerActionCollection Actions { get; } = new TriggerActionCollection();

        protected override void OnAttached()
        {
            Actions.Attach(AssociatedObject);
        }

        protected override void OnDetaching()
        {
            Actions.Attach(null);
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.CallInvoke(parameter);
            }
        }
    }

    /// <summary>Runs its actions, with the event's arguments, whenever the element raises the named event.</summary>
    public class EventTrigger : TriggerBase
    {
        private static readonly MethodInfo OnEventMethod = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
        private EventInfo eventInfo;
        private Delegate handler;

        public EventTrigger()
            : base(typeof(DependencyObject))
        {
        }

        public EventTrigger(string eventName)
            : this()
        {
            EventName = eventName;
        }

        /// <summary>
        /// In the package EventName is a dependency property that defaults to "Loaded"; here it
        /// defaults to null, so attaching throws unless a name is set.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// The package can listen on another source through SourceName or SourceObject; this stub
        /// only hooks the event of the element it is attached to.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            eventInfo = AssociatedObject.GetType().GetEvent(EventName)
                        ?? throw new ArgumentException("Event " + EventName + " not found on " + AssociatedObject.GetType().Name + ".");
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, OnEventMethod);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            eventInfo?.RemoveEventHandler(AssociatedObject, handler);
            eventInfo = null;
            handler = null;
            base.OnDetaching();
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            InvokeActions(eventArgs);
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        private static readonly DependencyProperty TriggersProperty = DependencyProperty.RegisterAttached(
            "ShadowTriggers", typeof(TriggerCollection), typeof(Interaction));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            return GetCollection<BehaviorCollection>(obj, BehaviorsProperty);
        }

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            return GetCollection<TriggerCollection>(obj, TriggersProperty);
        }

        private static T GetCollection<T>(DependencyObject obj, DependencyProperty property)
            where T : class, new()
        {
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            var collection = (T)obj.GetValue(property);
            if (collection == null)
            {
                collection = new T();
                (collection as BehaviorCollection)?.Attach(obj);
                (collection as TriggerCollection)?.Attach(obj);
                obj.SetValue(property, collection);
            }

            return collection;
        }
    }
}

namespace Microsoft.Xaml.Behaviors.Core
{
    /// <summary>Sets the named property of its target object (the element it is attached to when none is given) to its value.</summary>
    public class ChangePropertyAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty TargetObjectProperty = DependencyProperty.Register(
            nameof(TargetObject), typeof(object), typeof(ChangePropertyAction));

        public static readonly DependencyProperty PropertyNameProperty = DependencyProperty.Register(
            nameof(PropertyName), typeof(string), typeof(ChangePropertyAction));

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(ChangePropertyAction));

        public object TargetObject
        {
            get => GetValue(TargetObjectProperty);
            set => SetValue(TargetObjectProperty, value);
        }

        public string PropertyName
        {
            get => (string)GetValue(PropertyNameProperty);
            set => SetValue(PropertyNameProperty, value);
        }

        public object Value
        {
            get => GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            var target = TargetObject ?? AssociatedObject;
            var property = target?.GetType().GetProperty(PropertyName)
                           ?? throw new ArgumentException("Property " + PropertyName + " not found on " + target?.GetType().Name + ".");
            // The package converts Value to the property's type (for example a string to a brush)
            // and can animate or increment the change; this stub assigns Value as it is, so a
            // value of another type throws.
            property.SetValue(target, Value);
        }
    }
}
