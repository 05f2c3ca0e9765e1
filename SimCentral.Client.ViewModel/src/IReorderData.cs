namespace SimCentral.Client.ViewModel
{
    /// <summary>
    /// This interface supports communications between the simulation view and the simulation manager
    /// about reordering items.
    /// </summary>
    public interface IReorderData
    {
        /************************************************************************
        *  Initialization
        ************************************************************************/
        #region Initialization

        /// <summary>
        /// Identifies the item in the sequential items list
        /// </summary>
        int SequenceId { get; set; }

        /// <summary>
        /// Name of the item
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Object identifier of the item
        /// </summary>
        long ObjectId { get; set; }       
        
        #endregion Initialization
    }
}
