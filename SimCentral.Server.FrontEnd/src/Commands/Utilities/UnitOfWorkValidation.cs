/*
 * Checks an incoming unit of work and throws on the first rule it breaks. The unit must exist,
 * have a namespace or a name key, have an item type, carry at least one dirty, new or removed
 * item, and carry no clean items.
 */
using System;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.FrontEnd.Commands.Utilities
{
    public static class UnitOfWorkValidation
    {
        public static void Validate(this UnitOfWorkMsg work)
        {
            if (work == null)
            {
                throw new ArgumentNullException($"{nameof(work)}", "The Unit of Work must not be null");
            }

            // Either key is enough: an empty Namespace with a NameKey set passes.
            if (string.IsNullOrEmpty(work.Namespace) && string.IsNullOrEmpty(work.NameKey))
            {
                throw new ArgumentException("The Primary Key of the Unit of Work must not be null or empty");
            }

            if (string.IsNullOrEmpty(work.ItemType))
            {
                throw new ArgumentException("The Item Type of the Unit of Work must not be null or empty");
            }

            if (work.DirtyItems.IsNullOrEmpty() && work.NewItems.IsNullOrEmpty() && work.RemovedItems.IsNullOrEmpty())
            {
                throw new ArgumentException("The Unit of Work must have at least one dirty, new, or removed item");
            }

            // Clean items are what a fetch reply carries, as filled in by
            // FetchHandleKeyUnitOfWorkCmd; an incoming unit must not contain any.
            if (!work.CleanItems.IsNullOrEmpty())
            {
                throw new ArgumentException("The Unit of Work must not have any clean items");
            }
        }
    }
}
