/*
 * Raises PropertyChanged when a property's backing field takes a different value. Setters call
 * SetProperty, which compares old and new values with the default equality comparer for the type.
 * Those comparers are cached in a static dictionary shared by all instances. The field is assigned
 * and the event raised only when the values differ. The expression overloads take the property
 * name from a member-access lambda instead of the caller's name.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

namespace Ixvoto.Utilities.NotificationObjects
{
    public abstract class NotificationObject : INotificationObject
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        [NotifyPropertyChangedInvocator]
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string propertyName = null)
        {
            IEqualityComparer comparer;
            // The lock is needed because the cache is static and shared across threads, and
            // Dictionary is not safe for concurrent writes.
            lock (TypeComparers)
            {
                if (!TypeComparers.TryGetValue(typeof(T), out comparer))
                    TypeComparers[typeof(T)] = comparer = EqualityComparer<T>.Default;
            }

            // Equal values leave the field alone and raise nothing, so setting 5 over 5 returns
            // false.
            if (comparer.Equals(backingField, value))
                return false;

            backingField = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        protected bool SetPropertyIfNotNegative(string propertyName, ref int backingField, int value)
        {
            // Negative values are rejected without touching the field, while zero passes through
            // to SetProperty.
            if (value < 0)
                return false;

            return SetProperty(ref backingField, value, propertyName);
        }

        private static readonly IDictionary<System.Type, IEqualityComparer> TypeComparers = new Dictionary<System.Type, IEqualityComparer>();

        /// <summary>
        /// Sets the field and raises PropertyChanged for the property the expression names.
        /// </summary>
        protected bool SetProperty<T>(ref T backingField, T value, System.Linq.Expressions.Expression<System.Func<T>> property)
        {
            // The cast throws unless the lambda body is a member access, so () => Name yields
            // "Name".
            return this.SetProperty(ref backingField, value, ((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Raises PropertyChanged for the property the expression names.
        /// </summary>
        public void OnPropertyChanged<T>(System.Linq.Expressions.Expression<System.Func<T>> property)
        {
            this.OnPropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }
    }
}
