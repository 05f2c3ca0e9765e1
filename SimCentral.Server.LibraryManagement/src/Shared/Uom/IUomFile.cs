namespace SimCentral.Server.LibraryManagement.Shared.Uom
{
    using System.Collections.Generic;

    /// <summary>
    /// The store of unit slates (the standard slates and the user's custom ones) that the UOM
    /// manager reads and writes; <see cref="UomFile"/> holds it over the resources repository.
    /// </summary>
    public interface IUomFile
    {
        IEnumerable<UomSlate> Slates { get; }

        void CreateSlate(UomSlate slate);

        void DeleteSlate(UomSlate slate);

        void RenameSlate(string oldName, string newName);

        void UpdateSlate(UomSlate slate);

        void UpdateSlate(string slateName, string variableType, string unit);

        bool IsSlateNameExists(string newSlateName);

        UomSlate FetchSlate(string name);

        string FindNextSlateName();
    }
}
