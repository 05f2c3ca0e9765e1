namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The internal Profile interface
    /// </summary>
    public interface IInternalProfile : IProfile
    {
        /// <summary>
        /// Adds an item to the correct collection (depending on the axis) and
        /// notifies the server
        /// </summary>
        IProfileItem AddProfileItem(string name, string label, string axis);

        /// <summary>
        /// Removes the item from the correct collection (depending on the axis)
        /// </summary>
        /// <param name="profileItemName">the name of the profile item to remove.</param>
        void RemoveProfileItem(string profileItemName);
    }
}
