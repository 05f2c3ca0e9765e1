/*
 * Name-keyed registry of sim objects; removal works by name alone or by name and object id.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering
{
    using SimCentral.Server.Shared;

    public interface ISimObjectDictionary
    {
        void Add(string name, ISimObject simObject);

        void Remove(string name);

        void Remove(string name, long objectId);
    }
}
