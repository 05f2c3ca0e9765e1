using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UserRole
{
    /// <summary>
    /// The user roles a session lists and changes through units of work (RoleManager).
    /// </summary>
    public interface IRoleManager
    {
        IEnumerable<Role> UserRoles { get; }

        void UpdateFromUnitOfWork(UnitOfWorkMsg work);

        void UpdateRole(UnitOfWorkMsg work);
    }

    /// <summary>
    /// The stored roles: the built-in ones and the custom role file (RoleFile).
    /// </summary>
    public interface IRoleFile
    {
        IEnumerable<Role> Roles { get; }

        void CreateRole(Role role);

        void DeleteRole(Role role);

        void UpdateRole(Role role);

        bool IsRoleNameExists(string newName);

        Role FetchRole(string name);

        string FindNextRoleName();
    }
}
