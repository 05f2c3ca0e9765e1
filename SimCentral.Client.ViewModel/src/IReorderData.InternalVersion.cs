namespace SimCentral.Client.ViewModel
{
    /// <summary>
    /// Marks a combo/list item type as being reorderable
    /// </summary>
    interface IReorderData
    {
        /// <summary>
        /// The id this list item, assumes a LinkedList ordering
        /// </summary>
        int SequenceId { get; set; }

        /// <summary>
        /// The name of the list item
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// The item id for the list item, used to find the reference we want to move, we could use old names but if rename has been performed and the list wants to do a refresh.
        /// </summary>
        long ObjectId { get; set; }
    }
}
