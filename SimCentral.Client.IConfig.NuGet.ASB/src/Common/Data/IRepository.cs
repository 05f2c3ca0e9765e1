namespace SimCentral.Client.IConfig.NuGet.ASB.Common.Data
{
    using System.Linq;

    using SimCentral.Client.IConfig.NuGet.ASB.Common.Data;

    /// <summary>
    /// The Repository interface.
    /// </summary>
    /// <typeparam name="TKey">The open type for the key of the repository</typeparam>
    /// <typeparam name="TElement">The open type for the element of the repository</typeparam>
    public interface IRepository<TKey, TElement> where TElement : class
    {
        /// <summary>Gets all.</summary>
        /// <value>All elements of this particular repository instance type.</value>
        IQueryable<TElement> All { get; }

        /// <summary>Gets the specified key.</summary>
        /// <param name="key">The specified key.</param>
        /// <returns>Reference to the element.</returns>
        TElement Get(TKey key);

        /// <summary>
        /// Adds the specified element.
        /// </summary>
        /// <param name="element">The specified element.</param>
        /// <returns>True if success, false otherwise.</returns>
        bool Add(TElement element);

        /// <summary>
        /// Updates the specified element.
        /// </summary>
        /// <param name="element">The specified element.</param>
        /// <param name="mechanism">The update mechanism being utilized.</param>
        /// <returns>True if success, false otherwise.</returns>
        bool Update(TElement element, RepositoryUpdateMechanism mechanism);

        /// <summary>
        /// Deletes the element with the specified key.
        /// </summary>
        /// <param name="key">The specified key.</param>
        /// <returns>True if success, false otherwise.</returns>
        bool Delete(TKey key);
    }    
}
