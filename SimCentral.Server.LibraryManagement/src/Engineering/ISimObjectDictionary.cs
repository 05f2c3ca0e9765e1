/*
 * Write side for sim objects filed under names: add by name, and remove either by name alone or by
 * name together with an object id.
 */
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public interface ISimObjectDictionary
    {
        void Add(string name, ISimObject simObject);
        void Remove(string name);
        void Remove(string name, long objectId);
    }
}
