using System.ComponentModel;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary> Defines different key component types of Component</summary>
    public enum FluidComponentKeyComponent
    {
        /// <summary> Not key component.</summary>
        NotKey,
        /// <summary> Light Key component.</summary>
        L1Key,
        /// <summary> Heavy Key component.</summary>
        L2Key,
        None,

        NotAKeyComponent = NotKey,
    }
}
