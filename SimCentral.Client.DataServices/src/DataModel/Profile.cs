/*
 * Holds a profile plot's items and replots them from the server's runtime data. Items are added
 * and removed locally by name. The ...OnServer methods only send units of work, built by
 * CreateUowMsg and passed to RequestServerUpdate, and leave the local collections as they are.
 * SubscribeIDataPoints registers the profile for its VALUEPROFILE point. ProcessIDataUpdate
 * decodes each update into profileData and calls RefreshPlotData, which rebuilds the points of
 * every series in the order of ProfileItems. ProcessEntity fills the marshalled properties from a
 * browse entity after the base class has handled it.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using DataMarshaling;
    using Interfaces;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// A profile plot of a flowsheet: each profile item is a variable plotted along the models.
    /// The items come from the profile's browse; their values come as one IData data point of the
    /// profile (VALUEPROFILE): one list per item, in the items' order, whose first entry the
    /// server puts before the item's (x, y) pairs in internal units.
    /// </summary>
    public class Profile : Plot, IInternalProfile
    {
        /// <summary>
        /// Created once for the type and shared by all profiles; ProcessEntity uses it to unmarshal
        /// the profile's properties from an entity.
        /// </summary>
        private static readonly Marshaler ProfileMarshaler = new Marshaler(typeof(Profile));

        private string tooltip;
        private double yAxisMinValue;
        private double yAxisMaxValue;
        /// <summary>
        /// The last decoded profile values, kept so RefreshPlotData can replot them without a new
        /// update; null until an update carries a value.
        /// </summary>
        private List<List<double>> profileData;

        public Profile(ISimObject owner, string name)
            : base(owner, name, "Profile")
        {
        }

        public override ISimObjectCollection OwnerCollection => ((IFlowsheet)this.Owner).Profiles;

        public SimObjectCollection<IProfileItem> ProfileItems { get; } = new SimObjectCollection<IProfileItem>();

        [MarshalKey]
        public override string ToolTip
        {
            get => this.tooltip;
            set => this.SetProperty(ref this.tooltip, value);
        }

        /// <summary>
        /// The y range the server keeps for the profile (shown while an axis is flipped and no
        /// item has an x variable yet).
        /// </summary>
        [MarshalKey]
        public double YAxisMinValue
        {
            get => this.yAxisMinValue;
            set => this.SetProperty(ref this.yAxisMinValue, value);
        }

        [MarshalKey]
        public double YAxisMaxValue
        {
            get => this.yAxisMaxValue;
            set => this.SetProperty(ref this.yAxisMaxValue, value);
        }

        public IProfileItem AddProfileItem(string name, string label, string axis)
        {
            // The item is owned by this profile and exists only on the client; no server message
            // is sent.
            var profileItem = new ProfileItem(this, name) { Label = label, Axis = axis };
            this.ProfileItems.Add(profileItem);
            return profileItem;
        }

        public void RemoveProfileItem(string profileItemName)
        {
            // Ordinal, case-sensitive match. With duplicate names only the first is removed, and
            // an unknown name does nothing.
            var profileItem = this.ProfileItems.FirstOrDefault(p => p.Name.Equals(profileItemName, StringComparison.Ordinal));
            if (profileItem != null)
            {
                this.ProfileItems.Remove(profileItem);
            }
        }

        public void CreateNewProfileItemOnServer(string seriesColor)
        {
            var work = this.CreateUowMsg();
            // ObjectRevision -1 marks a new item, and the series color goes as a string property.
            // The local ProfileItems collection is not changed here.
            work.NewItems = new[] { new ItemMsg { ItemType = "ProfileItem", ObjectRevision = -1, Strings = new Dictionary<string, string> { { "SeriesColor", seriesColor } } } };
            this.RequestServerUpdate(work);
        }

        public void DeleteProfileItemsOnServer(IEnumerable<string> profileItemNames)
        {
            var work = this.CreateUowMsg();
            // The names are copied into an array at once; an empty sequence still sends a unit of
            // work, with no removed items.
            work.RemovedItems = profileItemNames.Select(name => new ItemMsg { Name = name, ItemType = "ProfileItem" }).ToArray();
            this.RequestServerUpdate(work);
        }

        /// <summary>
        /// Asks the server for a variable item of the profile (the variable along which it is
        /// plotted).
        /// </summary>
        public void CreateVariableItemOnServer(string variableKey)
        {
            var work = this.CreateUowMsg();
            // The key serves both as the new item's name and as its VariablePrimaryKey string.
            work.NewItems = new[] { new ItemMsg { Name = variableKey, ItemType = "VariableItem", ObjectRevision = -1, Strings = new Dictionary<string, string> { { "VariablePrimaryKey", variableKey } } } };
            this.RequestServerUpdate(work);
        }

        /// <summary>
        /// Plots the last values again (after a unit or variable of an item changed).
        /// </summary>
        public void RefreshPlotData()
        {
            // The field is read once, so the whole loop works on one list even if an update
            // replaces profileData meanwhile.
            var data = this.profileData;
            if (data == null)
            {
                return;
            }

            // Items and lists are paired by index, and the loop stops at the shorter count; extra
            // lists are ignored and extra items keep their old points.
            for (var i = 0; i < data.Count && i < this.ProfileItems.Count; i++)
            {
                // The cast requires every profile item to be a PlotPointSeries, as ProfileItem is.
                var item = (PlotPointSeries)this.ProfileItems[i];
                item.Data.Clear();
                var values = data[i];
                // Index 0 is skipped and the rest is read as (x, y) pairs. For values [v0, 0, 5,
                // 10, 7] the points are (0, 5) and (10, 7), and a trailing unpaired value is
                // dropped.
                for (var j = 1; j + 1 < values.Count; j += 2)
                {
                    item.AddPoint(values[j], values[j + 1], this.IsAnyAxisFlipped);
                }

                // Listeners are told once per item, after all its points are added.
                item.Notify();
            }
        }

        public override void SubscribeIDataPoints()
        {
            // A profile without a positive ObjectId is not subscribed.
            if (this.ObjectId > 0)
            {
                this.SubscriptionManagerDataPoint.SubscribeItems(
                    this.Sim.ObjectId,
                    new[] { new RuntimeDataRequest<byte[]> { AttributeKey = IDataKey.VALUEPROFILE, ObjectType = EngineeringType.GuaranteedReal, ObjectKey = this.ObjectId, ObjectReference = this } },
                    true);
            }
        }

        public override void UnSubscribeIDataPoints()
        {
            this.SubscriptionManagerDataPoint.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }

        public override void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData)
        {
            if (runtimeData.Value != null)
            {
                // Value and then every queued value are decoded in turn, each replacing the one
                // before, so only the newest list is kept.
                this.profileData = ObjectSerializerDeserializer.BytesArrayToObject<List<List<double>>>(runtimeData.Value);
            }

            while (runtimeData.Values.TryDequeue(out var value))
            {
                this.profileData = ObjectSerializerDeserializer.BytesArrayToObject<List<List<double>>>(value);
            }

            // This runs even when the update carried nothing, which replots the values kept from
            // before.
            this.RefreshPlotData();
        }

        public override bool CreateReferenceObject(Dictionary<string, double> graphicDoubles, Dictionary<string, string> strings, Dictionary<string, bool> boolData)
        {
            return this.CreateReference("ProfileReference", graphicDoubles, strings, boolData);
        }

        public override void UpdatePrimaryKey()
        {
            // The profile's own key is updated first, then the keys of its graphical objects and
            // items.
            base.UpdatePrimaryKey();
            this.UpdatePrimaryKeyOfChildren();
        }

        public override void UpdatePrimaryKeyOfChildren()
        {
            foreach (var graphicalObject in this.GraphicalObjects)
            {
                graphicalObject.UpdatePrimaryKey();
            }

            this.ProfileItems.UpdatePrimaryKeys();
        }

        public override void ProcessEntity(EntityParser entity)
        {
            base.ProcessEntity(entity);
            // This runs after the base class has processed the entity.
            ProfileMarshaler.UnmarshalIDataProperties(entity, this);
        }
    }
}
