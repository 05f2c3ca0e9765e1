using System.Collections.Generic;
using System.ComponentModel;

using Ixvoto.Utilities.NotificationObjects;

using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// This object hierachially holds a dictionary of various structures of data
    /// that is relavent to each other. It hold the Description, ID and Condtion
    /// of an item, along with giving the ability to add ports and associate an icon
    /// and a condtion to a certain port.
    /// </summary>
    public interface IIconData : INotificationObject, INotifyPropertyChanged
    {
        /// <summary>
        /// A dictionary where the <string> is the icon's uniqueID and the value is the sequence id.
        /// </summary>
        Dictionary<string, int> SequenceIds { get; }

        /// <summary>
        /// A dictionary where the <string> is the condition name and the value is the icon's uniqueID.
        /// </summary>
        Dictionary<string, string> Conditions { get; }

        /// <summary>
        /// A dictionary where the <string> is the Condition name and the value is the condition's description.
        /// </summary>
        Dictionary<string, string> Descriptions { get; }

        /// <summary>
        /// A dictionary where the <string> is the icon's uniqueID and the value is the icon's name.
        /// </summary>
        Dictionary<string, string> UniqueIdToIconsNameMap { get; }

        /// <summary>
        /// A dictionary where the <string> is the icon's name and the value is the icon's filename.
        /// </summary>
        Dictionary<string, string> Icons { get; }

        /// <summary>
        /// A dictionary where the <string> is the icon's name and the value is a list of NamedPoints that are the
        /// ports for the icon.
        /// </summary>
        Dictionary<string, List<NamedPoint>> PortsData { get; }

        /// <summary>
        /// This is the default icon.
        /// </summary>
        string DefaultIcon { get; }
    }
}
