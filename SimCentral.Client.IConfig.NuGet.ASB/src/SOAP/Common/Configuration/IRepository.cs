/*
 * Generic keyed element store: default element and key, queryable view of all elements, key
 * lookup, and add, update and remove calls returning bool success.
 */
using System.Linq;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public interface IRepository<TElement, TElementKey>
        where TElement : class
    {
        string Configuration { get; set; }

        TElement Default { get; }

        TElementKey DefaultKey { get; }

        IQueryable<TElement> All { get; }

        TElement GetSpecific(TElementKey key);

        bool Add(TElement element);

        bool Update(TElement element);

        bool Remove(TElementKey key);
    }
}
