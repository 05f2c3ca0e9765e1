/*
 * Keeps one profile series: its label, its unit choices, whether it is selected, and a local
 * collection of variable items. Each unit getter picks the user's unit when the matching flag is
 * set, and the variable's own unit otherwise. AddNewVariableItem and RemoveVariableItem change
 * only the local collection. The other methods build a unit of work with CreateUowMsg, fill it
 * with new, dirty or removed item messages and pass it to RequestServerUpdate.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// One series of a profile: a variable plotted along the models of a flowsheet, one variable
    /// item per point. Its properties come from the profile's browse; changes and new, renamed or
    /// deleted variable items go to the server as units of work of the item.
    /// </summary>
    public class ProfileItem : PlotPointSeries, IProfileItem
    {
        private string label;
        private string displayUnits;
        private string xAxisLabelDisplayUnits;
        private string simObjectDisplayUnits;
        private string xAxisLabelSimObjectDisplayUnits;
        private bool isXAxisLabelUnitsSetByUser;
        private bool isUnitsSetByUser;
        private bool isSelected;

        public ProfileItem(IPlot profile, string name)
            : base(profile, name, "ProfileItem")
        {
        }

        public override ISimObjectCollection OwnerCollection => ((IProfile)this.Owner).ProfileItems;

        public string Label { get => this.label; set => this.SetProperty(ref this.label, value); }

        public string DisplayUnits { get => this.displayUnits; set => this.SetProperty(ref this.displayUnits, value); }

        public string XAxisLabelDisplayUnits { get => this.xAxisLabelDisplayUnits; set => this.SetProperty(ref this.xAxisLabelDisplayUnits, value); }

        public string SimObjectDisplayUnits { get => this.simObjectDisplayUnits; set => this.SetProperty(ref this.simObjectDisplayUnits, value); }

        public string XAxisLabelSimObjectDisplayUnits { get => this.xAxisLabelSimObjectDisplayUnits; set => this.SetProperty(ref this.xAxisLabelSimObjectDisplayUnits, value); }

        public bool IsXAxisLabelUnitsSetByUser { get => this.isXAxisLabelUnitsSetByUser; set => this.SetProperty(ref this.isXAxisLabelUnitsSetByUser, value); }

        public bool IsUnitsSetByUser { get => this.isUnitsSetByUser; set => this.SetProperty(ref this.isUnitsSetByUser, value); }

        public bool IsSelected { get => this.isSelected; set => this.SetProperty(ref this.isSelected, value); }

        public SimObjectCollection<IProfileVariableItem> VariableItems { get; } = new SimObjectCollection<IProfileVariableItem>();

        /// <summary>
        /// Returns its own name, the text "XVariableItem"; VariableItem below does the same with
        /// "VariableItem".
        /// </summary>
        public string XVariableItem => nameof(this.XVariableItem);

        public string VariableItem => nameof(this.VariableItem);

        /// <summary>The series is named by its label (its name when it has none).</summary>
        public override string PlottableItemName => string.IsNullOrEmpty(this.Label) ? this.Name : this.Label;

        /// <summary>The unit of the values: the user's, or the variable's own.</summary>
        public override string SelectedUnit => this.IsUnitsSetByUser ? this.DisplayUnits : this.SimObjectDisplayUnits;

        /// <summary>The unit of the x-axis variable: the user's, or the variable's own.</summary>
        public override string SelectedXUnitName => this.IsXAxisLabelUnitsSetByUser ? this.XAxisLabelDisplayUnits : this.XAxisLabelSimObjectDisplayUnits;

        /// <summary>
        /// A plain value with no change notification, unlike the other properties.
        /// </summary>
        public override string SelectedTimeUnit { get; set; }

        public IProfileVariableItem AddNewVariableItem(string variableKey, string description, bool isValidSimObject, long objectId, string name)
        {
            // The new item is owned by this series. No check is made for an item with the same key
            // or id, and no server message is sent.
            var variableItem = new ProfileVariableItem(this, description, name)
            {
                ObjectId = objectId,
                VariableKey = variableKey,
                IsValidSimObject = isValidSimObject
            };
            this.VariableItems.Add(variableItem);
            return variableItem;
        }

        public void RemoveVariableItem(long objectId)
        {
            // Looked up by object id; an unknown id does nothing.
            var variableItem = this.VariableItems.GetSimObject(objectId);
            if (variableItem != null)
            {
                this.VariableItems.Remove(variableItem);
            }
        }

        public void SendUowMessageToCreateVariableItem(string variableKey, string variableItemType)
        {
            var work = this.CreateUowMsg();
            // The variable key is used as both the item's name and its VariablePrimaryKey.
            work.NewItems = new[] { VariableItemMsg(variableKey, variableItemType, variableKey) };
            this.RequestServerUpdate(work);
        }

        public void ChangeVariableKeyInServer(string existingName, string newName, string variableItemType)
        {
            var work = this.CreateUowMsg();
            // The item is found by its current name and given the new key: renaming "a" to "b"
            // sends Name "a" with VariablePrimaryKey "b".
            work.DirtyItems = new[] { VariableItemMsg(existingName, variableItemType, newName) };
            this.RequestServerUpdate(work);
        }

        public void DeleteVariableItemOnServer(IProfileVariableItem variableItem, string variableItemType)
        {
            var work = this.CreateUowMsg();
            // Both the item's name and its ObjectId go in the message, under the given item type.
            work.RemovedItems = new[] { new ItemMsg { Name = variableItem.Name, ObjectId = variableItem.ObjectId, ItemType = variableItemType } };
            this.RequestServerUpdate(work);
        }

        public void SendUowMessageToUpdateProperty(ProfileItemPropertyName propertyName, string value)
        {
            // The enum member's name is sent as the property name, so renaming a member changes
            // what the server receives.
            this.UpdateValueOnServer(propertyName.ToString(), value);
        }

        /// <summary>
        /// Shared by the create and rename messages; the name and the key differ only when
        /// renaming.
        /// </summary>
        private static ItemMsg VariableItemMsg(string name, string itemType, string variablePrimaryKey)
        {
            return new ItemMsg
            {
                Name = name,
                ItemType = itemType,
                Strings = new Dictionary<string, string> { { "VariablePrimaryKey", variablePrimaryKey } }
            };
        }
    }
}
