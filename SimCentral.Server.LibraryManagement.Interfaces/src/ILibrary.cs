using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// A library: its children, fluid types, mode parameter and help, updated from client units of
    /// work.
    /// </summary>
    public interface ILibrary : ISimObject, ILmSystemModeParameter, IHelpContainer, IDisposable
    {
        /// <summary>
        /// Applies the dirty, new and removed items of a client unit of work to this library.
        /// </summary>
        void UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work);
        void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work);
        void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work);
        /// <summary>
        /// Version of the library.
        /// </summary>
        string Version { get; set; }
        /// <summary>
        /// Modes that bring up a warning when a model is dragged and dropped.
        /// </summary>
        IModesForModelDragDropWarning ModesForModelDragDropWarning { get; }

        /// <summary>
        /// Gets the children model places under this flowsheet.
        /// </summary>
        /// <value>The children.</value>
        new IEnumerable<ISimObject> Children { get; }

        /// <summary>
        /// Determines whether [is child exists] [the specified child name].
        /// </summary>
        /// <param name="childName">Name of the child.</param>
        /// <returns><c>true</c> if [is child exists] [the specified child name]; otherwise, <c>false</c>.</returns>
        bool IsChildExists(string childName);

        /// <summary>
        /// Adds the child.
        /// </summary>
        /// <param name="model">The model.</param>
        void AddChild(ISimObject model);

        /// <summary>
        /// Adds a fluid type named newName and returns it.
        /// </summary>
        IFluidType AddFluidType(string newName);

        (bool, IFluidType, IBlend) ProcessBlend(string fluidName, string blendName = null);
    }
}
