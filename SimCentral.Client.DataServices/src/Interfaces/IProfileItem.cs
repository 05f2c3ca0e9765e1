namespace SimCentral.Client.DataServices.Interfaces
{
    using SimCentral.Client.DataServices.DataModel;

    /// <summary>
    /// The IProfileItem interface.
    /// </summary>
    public interface IProfileItem : IPlotPointSeries
    {
        /// <summary>
        /// Gets or sets the Label.
        /// </summary>
        string Label { get; set; }

        /// <summary>
        /// Gets or sets the Display Units.
        /// </summary>
        string DisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets the X-Axis Display Units.
        /// </summary>
        string XAxisLabelDisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets the SimObjectDisplayUnits.
        /// </summary>
        string SimObjectDisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets the XAxisLabelSimObjectDisplayUnits.
        /// </summary>
        string XAxisLabelSimObjectDisplayUnits { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsXAxisLabelUnitsSetByUser.
        /// </summary>
        bool IsXAxisLabelUnitsSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether IsUnitsSetByUser.
        /// </summary>
        bool IsUnitsSetByUser { get; set; }

        /// <summary>
        /// Gets the variable items.
        /// </summary>
        SimObjectCollection<IProfileVariableItem> VariableItems { get; }

        // The item types a variable key is sent under (by these names): the profile's x variable
        // and its y variables.
        string XVariableItem { get; }

        string VariableItem { get; }

        /// <summary>
        /// Sends uow message to create a new variable.
        /// </summary>
        /// <param name="variableKey">variableKey.</param>
        /// <param name="variableItemType">variableItemType.</param>
        void SendUowMessageToCreateVariableItem(string variableKey, string variableItemType);

        /// <summary>
        /// Changes the variable key in server.
        /// </summary>
        /// <param name="existingName">name of the existing variable item.</param>
        /// <param name="newName">name of the new variable.</param>
        /// <param name="variableItemType">variable item type.</param>
        void ChangeVariableKeyInServer(string existingName, string newName, string variableItemType);

        /// <summary>
        /// Sends uow message with profile item's name and property name.
        /// </summary>
        /// <param name="propertyName">property name.</param>
        /// <param name="value">property value.</param>
        void SendUowMessageToUpdateProperty(ProfileItemPropertyName propertyName, string value);

        /// <summary>
        /// Deletes the variable item on server.
        /// </summary>
        /// <param name="variableItem">variableItem to delete.</param>
        /// <param name="variableItemType">whether variable item is of type x-Axis or variable.</param>
        void DeleteVariableItemOnServer(IProfileVariableItem variableItem, string variableItemType);

        /// <summary>
        /// Adds a new profile variable item to the profile.
        /// </summary>
        /// <param name="variableKey">variable key of the profile variable item.</param>
        /// <param name="description">description of the profile variable item.</param>
        /// <param name="isValidSimObject">whether the variable key is a valid object.</param>
        /// <param name="objectId">profile variable item's object id.</param>
        /// <param name="name">The name<see cref="string"/>.</param>
        /// <returns>The added profile variable item.</returns>
        IProfileVariableItem AddNewVariableItem(
            string variableKey,
            string description,
            bool isValidSimObject,
            long objectId,
            string name);

        /// <summary>
        /// Removes the variable item which matches the given id.
        /// </summary>
        /// <param name="objectId">object id to find in variable items.</param>
        void RemoveVariableItem(long objectId);

        /// <summary>
        /// Gets or sets a value indicating whether is profile item selected by user.
        /// </summary>
        bool IsSelected { get; set; }
    }
}
