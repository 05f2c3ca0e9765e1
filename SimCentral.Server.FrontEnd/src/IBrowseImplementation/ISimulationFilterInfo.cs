/*
 * Internal filter info that also carries, and can change, its object query Structure.
 */
namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    internal interface ISimulationFilterInfo : IFilterInfo
    {
        Structure ObjectQueryStructure { get; }
        void UpdateObjectQueryStructure(Structure structure, bool overrideImmutability = false);
    }
}
