using System.Collections.Generic;

namespace SimCentral.Client.DataServices.DataAccess
{
    /// <summary>
    /// Slimmed down IDataAccess interface for Roles only.
    /// Used by role specific classes that should not need to have 
    /// access to simulation, library specific interfaces.
    /// </summary>
    public interface IRoleDataAccess
    {
        /// <summary>
        /// The reply to this call arrives later through the role list callback.
        /// </summary>
        void ListRoles();

        void CreateRole();

        void DeleteRoles(IEnumerable<string> names);

        void RenameRole(string name, string newName, string clientId);

        /// <summary>
        /// The value is typed as object, so the field name decides what type is expected.
        /// </summary>
        void UpdateRole(string roleName, string fieldName, object value);
    }
}
