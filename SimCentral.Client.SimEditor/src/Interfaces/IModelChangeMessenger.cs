namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Messenger used to show any warning changes to the model.
    /// </summary>
    public interface IModelChangeMessenger
    {
        /// <summary>
        /// Shows any changes to the model.
        /// </summary>
        /// <param name="msg">Message indicating changes to the model.</param>
        void ShowModelChangeMessage(string msg);
    }
}
