using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    /// <summary>
    /// A MEF part that parses the units of work of one item type into a payload.
    /// </summary>
    public interface IUOWProvider
    {
        string ItemType { get; }

        IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work);

        IBaseSimulationData ParseNewItem(UnitOfWorkMsg work);

        IBaseSimulationData ParseRemovedItem(UnitOfWorkMsg work);
    }

    /// <summary>
    /// A provider that also applies the graphical attribute changes of its item type.
    /// </summary>
    public interface IUOWChangeGraphicalAttributes
    {
        void ChangeGraphicalAttributes(IFlowsheet flowsheet, ChangeGraphicalAttributeData changeGraphicalAttributeData);
    }
}
