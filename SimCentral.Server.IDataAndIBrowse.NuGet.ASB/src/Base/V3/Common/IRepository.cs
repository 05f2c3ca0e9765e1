namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common {
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
    
    /// <summary>
    /// A keyed store of elements that also names one element as the default.
    /// </summary>
    public interface IRepository<TElement, TElementKey> where TElement : class {
        TElement Default {
            get;
        }
        
        TElement GetSpecific(TElementKey key);
        
        /// <summary>
        /// Add and Remove report success or failure through the result, not the return of
        /// the element.
        /// </summary>
        ArchestrAResult Add(TElement element);
        
        ArchestrAResult Remove(TElementKey key);
    }
}
