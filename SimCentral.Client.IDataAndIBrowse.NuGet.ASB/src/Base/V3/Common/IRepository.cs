/*
 * A generic keyed store: an element is looked up by key, all elements are listed through a
 * LINQ-queryable All, and Add, Update and Remove each report an ArchestrAResult.
 */
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common {
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
    
    
    /// <summary>
    /// The class constraint allows GetSpecific and Default to return null.
    /// </summary>
    public interface IRepository<TElement, TElementKey> where TElement : class {
        
        TElement Default {
            get;
        }
        
        TElementKey DefaultKey {
            get;
        }
        
        System.Linq.IQueryable<TElement> All {
            get;
        }
        
        TElement GetSpecific(TElementKey key);
        
        ArchestrAResult Add(TElement element);
        
        ArchestrAResult Update(TElement element);
        
        ArchestrAResult Remove(TElementKey key);
    }
}
