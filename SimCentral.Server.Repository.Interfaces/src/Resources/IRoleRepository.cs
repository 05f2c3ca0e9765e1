using System.Collections.Generic;
using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces.Resources
{
    /// <summary>
    /// The user roles: the standard ones and the user's own.
    /// </summary>
    public interface IRoleRepository
    {
        IList<XElement> LoadRoles();

        XDocument LoadCustomRoles();

        bool IsCustomRoleExists();

        void SaveRoles(string roleData);

        void EnsureCusRoleFileExists();
    }
}
