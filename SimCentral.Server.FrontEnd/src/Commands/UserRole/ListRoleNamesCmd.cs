/*
 * Replies with every user role from the role manager as a RoleMsg inside one AvailableRolesMsg,
 * and also holds the Role-to-RoleMsg mapping that GetRoleCmd uses. Each message carries all of the
 * mapped role fields, not only the name. Null entries are skipped, and a null role list gives an
 * empty message.
 */
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands.UserRole
{
    public class ListRoleNamesCmd : Command
    {
        private readonly IRoleManager roleManager;

        public ListRoleNamesCmd(SessionDetail sessionDetail, IRoleManager roleManager) : base(sessionDetail)
        {
            this.roleManager = roleManager;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var availableRolesMsg = new AvailableRolesMsg();
            var availableRoles = roleManager.UserRoles;
            if (availableRoles != null)
            {
                // Called only for a non-null list; the filtering inside handles any null entries.
                SetAvailableRolesMsg(availableRolesMsg, availableRoles);
            }

            response = availableRolesMsg;
        }

        private static void SetAvailableRolesMsg(AvailableRolesMsg availableRolesMsg, IEnumerable<Role> roles)
        {
            foreach (var roleMsg in GetRoleMsg(roles))
            {
                availableRolesMsg.Roles.Add(roleMsg);
            }
        }

        private static IEnumerable<RoleMsg> GetRoleMsg(IEnumerable<Role> roles)
        {
            // Lazy query; it is enumerated once, by the foreach in SetAvailableRolesMsg.
            return roles
                .Where(role => role != null)
                .Select(role => role.ToRoleMsg());
        }
    }

    /// <summary>
    /// Shared mapping from a Role to its wire message.
    /// </summary>
    public static class RoleCmdUtilities
    {
        /// <summary>
        /// Copies fields one to one; the flags with a Can prefix go to message fields without that
        /// prefix. role must be non-null, and both callers filter out nulls first.
        /// </summary>
        public static RoleMsg ToRoleMsg(this Role role)
        {
            return new RoleMsg
            {
                Name = role.Name,
                Description = role.Description,
                RoleType = role.RoleType,
                Process = role.Process,
                FluidFlow = role.FluidFlow,
                Dynamics = role.Dynamics,
                Favorites = role.Favorites,
                EditLibraryHelp = role.CanEditLibraryHelp,
                HideModel = role.CanHideModel,
                EditLibrary = role.CanEditLibrary,
                SimulationManagerFilter = role.SimulationManagerFilter,
                ModelLibraryFilter = role.ModelLibraryFilter
            };
        }
    }
}
