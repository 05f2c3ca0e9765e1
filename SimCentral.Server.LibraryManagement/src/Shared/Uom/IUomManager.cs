namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    using System.Collections.Generic;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.Shared;

    /// <summary>
    /// The session's unit slate manager (<see cref="UomManager"/>): lists the slates, fetches one
    /// by name and applies the slate changes of a unit of work.
    /// </summary>
    public interface IUomManager
    {
        int RevisionNumber { get; set; }

        IEnumerable<UomSlate> SlatesWithVariableTypes { get; }

        void UpdateFromUnitOfWork(UnitOfWorkMsg work);

        void CreateSlate(UnitOfWorkMsg work);

        void DeleteSlate(UnitOfWorkMsg work);

        void UpdateSlate(UnitOfWorkMsg work);

        UomSlate GetDefaultSlate(string category);

        UomSlate FetchSlate(string name);

        void CopySlateVariableTypes(string slateName, IReadOnlyDictionary<string, string> variableTypes, ISlate fromSlate);
    }
}
