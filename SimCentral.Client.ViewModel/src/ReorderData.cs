namespace SimCentral.Client.ViewModel
{
    /// <summary>
    /// This class supports communications between the simulation view and the simulation manager
    /// about reordering items.
    /// </summary>
    internal class ReorderData : IReorderData
    {
        /************************************************************************
        *  Initialization
        ************************************************************************/
        #region Initialization

        /// <summary>
        /// Identifies the item in the sequential items list
        /// </summary>
        public int SequenceId { get; set; }

        /// <summary>
        /// Name of the item
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Object identifier of the item
        /// </summary>
        public long ObjectId { get; set; }
        #endregion Initialization
    }
}
