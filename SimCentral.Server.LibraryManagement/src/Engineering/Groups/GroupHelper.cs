/*
 * Looks up a group by name in a model's groups dictionary, returning null when the owner is not an
 * LmModelBase, the name is null or empty, or no such group exists.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Groups
{
    public static class GroupHelper
    {
        public static IGroup GetGroupObject(ISimObject owner, string groupName)
        {
            if ((owner is LmModelBase modelBase) && !string.IsNullOrEmpty(groupName) && modelBase.GroupsDictionary.TryGetSimObject(groupName, out IGroup g))
            {
                return g;
            }

            return null;

        }
    }
}
