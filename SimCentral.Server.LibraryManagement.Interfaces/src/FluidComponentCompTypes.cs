using System.Xml.Serialization;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary> Define comp types</summary>
    public enum FluidComponentCompTypes
    {
        /// <summary> Library type.</summary>
        Library,
        /// <summary> Petro type.</summary>
        Petro,
        /// <summary> User type.</summary>
        User,
        CommonComponent,
        Generic,
        Liquid,
        MODIFIED,
        PetroFraction,
        Petroleum,
        Pseudo,
        Pseudocomponent,
        Standard,
        ZALDELIN,
        phantom,
        system,
    }
}
