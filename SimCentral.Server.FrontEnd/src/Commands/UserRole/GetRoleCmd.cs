/*
 * Looks up one user role by name, ignoring case, and replies with its RoleMsg; a null role list or
 * no match gives a null response. The name is checked in the constructor, which disposes the
 * command before rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands.UserRole
{
    public class GetRoleCmd : Command
    {
        private readonly string roleName;
        private readonly IRoleManager roleManager;

        public GetRoleCmd(string name, SessionDetail sessionDetail, IRoleManager roleManager) : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(name)) { throw new ArgumentNullException($"{nameof(name)}", "Name of the role must not be null or empty"); }
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }

            roleName = name;
            this.roleManager = roleManager;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            var userRoles = roleManager.UserRoles;
            response = userRoles == null ? null : GetRoleMsg(userRoles);
        }

        private IResponse GetRoleMsg(IEnumerable<Role> roles)
        {
            // Null roles are skipped, and the first case-insensitive match wins. Because Select is
            // lazy, ToRoleMsg runs only for the role that is returned.
            return roles
                .Where(role => role != null && role.Name.Equals(roleName, StringComparison.OrdinalIgnoreCase))
                .Select(role => role.ToRoleMsg())
                .FirstOrDefault();
        }
    }
}
