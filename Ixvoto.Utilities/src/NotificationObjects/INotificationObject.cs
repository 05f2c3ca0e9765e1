using System.Collections.Generic;
using System.ComponentModel;

namespace Ixvoto.Utilities.NotificationObjects
{
    /// <summary>
    /// An object that raises PropertyChanged, also on request from outside.
    /// </summary>
    public interface INotificationObject : INotifyPropertyChanged
    {
        void OnPropertyChanged(string propertyName = null);
    }

    /// <summary>
    /// An attribute naming the properties a property or method is related to.
    /// </summary>
    public interface IRelatedPropertiesAttribute
    {
        IReadOnlyList<string> Properties { get; }
    }
}
