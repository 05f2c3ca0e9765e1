/*
 * Declares a library-edit permission check and an event raised when that permission changes.
 */
using System;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IFluidTypeRoleCanEdit
    {
        event EventHandler CanEditLibraryChanged;

        bool CanEditLibrary();
    }
}
