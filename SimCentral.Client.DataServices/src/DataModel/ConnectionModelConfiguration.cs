/*
 * Holds a port's choice of configured model, where "[None]" stands for no model and is the first
 * entry of Models. The ConfiguredModel setter sends a changed, non-null choice to the server,
 * translating "[None]" to null. SetConfiguredModel stores a value coming the other way and only
 * raises the change notification.
 */
using Ixvoto.Utilities;

using NextGenServices.Proxy.ISimSessionService;

using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

using System;

namespace SimCentral.Client.DataServices.DataModel
{
    public class ConnectionModelConfiguration : SimObject
    {
        private readonly ObservableRangeCollection<string> models;
        private string configuredModel;

        public ConnectionModelConfiguration(ISimObject owner, string name, string type)
            :base(owner, name, type)
        {
            models = new ObservableRangeCollection<string> { "[None]" };
            configuredModel = "[None]";
        }

        public string PortName { get; set; }

        public ObservableRangeCollection<string> Models
        {
            get { return models; }
        }

        public string ConfiguredModel
        {
            get { return configuredModel; }
            set
            {
                // A null value is ignored and an unchanged one sends nothing, and this setter
                // itself raises no property-change notification.
                if (configuredModel != value && value != null)
                {
                    configuredModel = value;
                    UpdateValueOnServer("ConfiguredModel", value == "[None]" ? null : value);
                }
            }
        }

        public string ConfiguredModelFullName
        {
            get
            {
                return UowUtilities.GetObjectFullName(SimName, configuredModel);
            }
        }

        public string PortFullName
        {
            get
            {
                return UowUtilities.GetObjectFullName(SimName, PortName);
            }
        }

        public override ISimObjectCollection OwnerCollection
        {
            get { throw new NotSupportedException(); }
        }

        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            throw new NotSupportedException();
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            throw new NotSupportedException();
        }

        public void SetConfiguredModel(string modelName)
        {
            // A null or empty name maps to "[None]", so "" becomes "[None]" and "Pump1" stays
            // "Pump1". Nothing is sent to the server from here.
            configuredModel = string.IsNullOrEmpty(modelName) ? "[None]" : modelName;
            OnPropertyChanged(() => ConfiguredModel);
        }
    }
}
