namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Threading.Tasks;
    using ModelVisitors;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// The ISimObjectCollection interface.
    /// </summary>
    public interface ISimObjectCollection : IList, INotifyCollectionChanged
    {
        /// <summary>
        /// Apply a item message to the collection, for items which are dirty to the server.
        /// </summary>
        /// <param name="item">The dirty item message received from the server containing information of the update that should be applied to the collection.</param>
        void ProcessUnitOfWorkDirtyItems(ItemMsg item);

        /// <summary>
        /// The generic method to remove a store item from the collection when a deleted unit of work is received from the server.
        /// </summary>
        /// <param name="item">The item message received from the server.</param>
        void ProcessRemovedItems(ItemMsg item);

        /// <summary>
        /// Asynchronously makes a request to delete an item in the collection.
        /// </summary>
        /// <param name="simObject">The SimObject to request the delete from the collection.</param>
        /// <returns><![CDATA[A task with boolean flag indicating if the delete request to the server was successful.]]></returns>
        Task<bool> RequestDeleteItem(ISimObject simObject);

        /// <summary>
        /// Updates the primary keys on the collection and its child <see cref="ISimObject"/>
        /// </summary>
        void UpdatePrimaryKeys();

        /// <summary>
        ///  Which allows an algorithm to be applied to the collection
        /// </summary>
        /// <param name="visitor">the visitor to apply in the action</param>
        void Visit(IModelChildVisitor visitor);

        /// <summary>
        /// Returns the first occurrence of a simObject with a specified name
        /// </summary>
        /// <param name="name">name of the simObject</param>
        ISimObject FindByName(string name);
    }
}
