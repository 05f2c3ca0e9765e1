using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// provide member access to implementers of interface for hooking compiled Hierarchical Validation Algorithm validator atop.
    /// </summary>
    public interface ILmCommonForVariableParameter : ISimObject
    {
        /// <summary>
        /// Connects this variable or parameter to the top level.
        /// </summary>
        bool ConnectToTopLevel { get; set;}
    }
}
