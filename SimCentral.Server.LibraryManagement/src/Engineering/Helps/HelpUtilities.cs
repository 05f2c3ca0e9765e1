using System.Collections.Generic;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Helps
{
    public static class HelpUtilities
    {
        /// <summary> Gets the help container object. </summary>
        /// <param name="libraryName">           Name of the library. </param>
        /// <param name="modelName">             Name of the model. </param>
        /// <param name="library">               The library object from libraryName </param>
        /// <returns> IHelpContainer representing the reference help container </returns>
        internal static IHelpContainer GetHelpContainerObject(string libraryName, string modelName, Library library)
        {
            if (library != null)
            {
                // A blank model name selects the library itself; otherwise the named child, or
                // null when that child is missing or is not a help container.
                return string.IsNullOrWhiteSpace(modelName) ? library : library.GetChildByName(modelName) as IHelpContainer;
            }

            return null;
        }

        internal static void UpdateHelpContent(int sessionId, IEnumerable<byte> helpContent, UnitOfWorkMsg work, IHelp help, Library library)
        {
            // Content is assigned even when no library is given; only the library update is
            // skipped then.
            help.ContentBytes = helpContent;

            if (library == null)
            {
                return;
            }

            LibManager.UpdateLibraryWithoutCompilation(sessionId, work, library);
        }

        internal static IHelp LoadHelpFromContainer(IHelpContainer container)
        {
            // Callers get the shared empty placeholder instead of null when no container was
            // found.
            if (container == null)
                return Help.EmptyInstance;

            return container.HelpInstance;
        }

        public static Help CreateHelp(this ISimObject owner)
        {
            // The owner must be a help container before help is created for it.
            AssertUtilities.IsKindOf(owner, typeof(IHelpContainer));

            return new Help(owner);
        }
    }
}
