/*
 * Stores roles as XML through the role repository. Built-in roles come from LoadRoles, and custom
 * roles come from a separate custom document, which is the only one written. Each write loads the
 * custom document, changes it and saves it back as a whole string under one static lock. Reads
 * rebuild Role objects from the XML on every call. FindNextRoleName picks the lowest free number
 * for a Custom role named with a four-character prefix and digits.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Repository.Interfaces.Resources;

namespace SimCentral.Server.ApplicationServices.UserRole
{
    [Export(typeof(IRoleFile))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RoleFile : IRoleFile
    {
        /// <summary>
        /// Static, so every instance serializes its load, modify and save cycles on the same
        /// object.
        /// </summary>
        private static readonly object LockObject = new object();
        /// <summary>
        /// Carries the result of GetUnusedRoleName; FindNextRoleName reads it inside the same lock
        /// that sets it.
        /// </summary>
        private volatile int lastMax;
        private readonly IRoleRepository roleRepository;

        [ImportingConstructor]
        public RoleFile( IRepositoryEnvironment repositoryEnvironment ,IRoleRepository roleRep)
        {
            if (repositoryEnvironment==null)
            {
                throw new ArgumentNullException("repositoryEnvironment");
            }
            roleRepository = roleRep;
        }

        public IEnumerable<Role> Roles
        {
            // Each read goes back to the repository and builds new Role objects, so edits to a
            // returned Role are stored only through UpdateRole.
            get { return GetRoles(); }
        }

        public void CreateRole(Role role)
        {
            // Built before the lock, since it needs only the role. Null filters become empty
            // elements, while a null RoleType throws from the XAttribute constructor.
            var newRoleElement = CreateElement(role);
            lock (LockObject)
            {
                // Of the write methods, only CreateRole makes sure the custom document exists; the
                // others load it directly.
                roleRepository.EnsureCusRoleFileExists();
                XDocument customRoleDocument = roleRepository.LoadCustomRoles();
                customRoleDocument.Root.Add(newRoleElement);
                roleRepository.SaveRoles(customRoleDocument.ToString());
            }
        }

        public void DeleteRole(Role role)
        {
            lock (LockObject)
            {
                XDocument customRoleDocument = roleRepository.LoadCustomRoles();
                // GetRoleElement uses Single, so a role missing from the custom document, or
                // present twice, throws InvalidOperationException and nothing is saved.
                GetRoleElement(customRoleDocument, role.Name).Remove();
                roleRepository.SaveRoles(customRoleDocument.ToString());
            }
        }

        public void RenameRole(string oldName, string newName)
        {
            lock (LockObject)
            {
                XDocument customRoleDocument = roleRepository.LoadCustomRoles();
                XElement element = GetRoleElement(customRoleDocument, oldName);
                // Only the Name attribute changes; the flags, filters and description stay as they
                // were.
                element.SetAttributeValue("Name", newName);
                roleRepository.SaveRoles(customRoleDocument.ToString());
            }
        }

        private static XElement GetRoleElement(XContainer document, string name)
        {
            // Searches every Role descendant and compares names ignoring case. Elements without a
            // Name attribute count as non-matches instead of throwing.
            return document.Descendants("Role").Single(roleElement =>
            {
                XAttribute nameAttribute = roleElement.Attribute("Name");
                return nameAttribute != null && IsNameMatch(nameAttribute.Value, name);
            });
        }

        public void UpdateRole(Role role)
        {
            lock (LockObject)
            {
                XDocument customRoleDocument = roleRepository.LoadCustomRoles();
                XElement roleElement = GetRoleElement(customRoleDocument, role.Name);
                SetRoleElements(role, roleElement);
                roleRepository.SaveRoles(customRoleDocument.ToString());
            }
        }

        private static void SetRoleElements(Role role, XElement element)
        {
            element.SetAttributeValue("Type", role.RoleType);
            // SetAttributeValue removes the attribute when Description is null, and GetRoleObject
            // reads a missing Description as an empty string.
            element.SetAttributeValue("Description", role.Description);
            SetRoleElementsForBools(role, element);
            // The empty-string fallback matters. SetElementValue with null would remove the
            // element, and GetRoleObject reads both filter elements without a null check.
            element.SetElementValue("SimulationManagerFilter", role.SimulationManagerFilter ?? string.Empty);
            element.SetElementValue("ModelLibraryFilter", role.ModelLibraryFilter ?? string.Empty);
        }

        private static void SetRoleElementsForBools(Role role, XElement element)
        {
            element.SetElementValue("Process", role.Process);
            element.SetElementValue("CanEditLibraryHelp", role.CanEditLibraryHelp);
            element.SetElementValue("CanHideModel", role.CanHideModel);
            element.SetElementValue("CanEditLibrary", role.CanEditLibrary);
            element.SetElementValue("FluidFlow", role.FluidFlow);
            element.SetElementValue("Dynamics", role.Dynamics);
            element.SetElementValue("Favorites", role.Favorites);
        }

        public bool IsRoleNameExists(string newName)
        {
            lock (LockObject)
            {
                return HasRole(GetRoles(), newName);
            }
        }

        private static bool HasRole(IEnumerable<Role> roles, string name)
        {
            // Enumerates the sequence once, reusing it directly when it is already an array.
            var rolesEnumerated = roles as Role[] ?? roles.ToArray();
            return roles != null && rolesEnumerated.Length != 0 &&
                   rolesEnumerated.Where(role => IsNameMatch(role.Name, name)).Any();
        }

        public Role FetchRole(string name)
        {
            return GetRoleByName(name);
        }

        public string FindNextRoleName()
        {
            // Only roles with RoleType Custom take part in numbering, so built-in role names never
            // take a number. The roles are read before the lock is taken.
            IEnumerable<Role> userRoles = FilterRolesByType(GetRoles(), "Custom");
            lock (LockObject)
            {
                List<int> fileSequenceList = GetFileSequenceList(userRoles);
                GetUnusedRoleName(fileSequenceList);
                return "Role" + lastMax;
            }
        }

        private static List<int> GetFileSequenceList(IEnumerable<Role> roles)
        {
            var fileSequenceList = new List<int>();
            foreach (string roleName in roles.Select(role => role.Name))
            {
                int val;
                // The first four characters are dropped, and the rest must parse as an int. For
                // example, Role12 gives 12, while Role or RoleA is skipped.
                if (roleName.Length >= "Role".Length && int.TryParse(roleName.Substring("Role".Length), out val))
                {
                    fileSequenceList.Add(val);
                }
            }
            fileSequenceList.Sort();
            return fileSequenceList;
        }

        private static IEnumerable<Role> FilterRolesByType(IEnumerable<Role> rolesInfo, string type)
        {
            return rolesInfo.Where(role => role.RoleType == type);
        }

        public static XElement CreateElement(Role newRole)
        {
            return new XElement("Role",
               new XAttribute("Name", newRole.Name),
               new XAttribute("Type", newRole.RoleType),
               new XAttribute("Description", !string.IsNullOrEmpty(newRole.Description) ? newRole.Description : string.Empty),
               new XElement("Process", newRole.Process),
               new XElement("FluidFlow", newRole.FluidFlow),
               new XElement("CanEditLibraryHelp", newRole.CanEditLibraryHelp),
               new XElement("CanHideModel", newRole.CanHideModel),
               new XElement("CanEditLibrary", newRole.CanEditLibrary),
               new XElement("Dynamics", newRole.Dynamics),
               new XElement("Favorites", newRole.Favorites),
               new XElement("SimulationManagerFilter", newRole.SimulationManagerFilter),
               new XElement("ModelLibraryFilter", newRole.ModelLibraryFilter));
        }

        private void GetUnusedRoleName(List<int> fileSequence)
        {
            if (fileSequence.Count > 0)
            {
                // Scans from 1 up to one past the highest number for the first gap. For example,
                // Role1, Role2 and Role4 give the list 1, 2, 4, a bound of 6 and lastMax 3. Role1
                // and Role2 give a bound of 4 and lastMax 3. The i > 0 test keeps 0 from being
                // chosen.
                int maxRoleNumber = fileSequence.Max() + 2;
                for (int i = 0; i < maxRoleNumber; i++)
                {
                    if (!fileSequence.Exists(p => p == i) && i > 0)
                    {
                        lastMax = i;
                        break;
                    }
                }
            }
            else
            {
                // With no numbered custom roles, the first name is Role1.
                lastMax = 1;
            }
        }
        private IEnumerable<Role> GetRoles()
        {
            return GetAllRoles().Select(xmlRole => GetRoleObject(xmlRole)).ToList();
        }

        private List<XElement> GetAllRoles()
        {
            var roleAllXElements = new List<XElement>();
            // Built-in roles are added first, so when a name is in both sources, GetRoleByName
            // returns the built-in one.
            IList<XElement> roleXElements = roleRepository.LoadRoles();
            if (roleXElements != null)
                roleAllXElements.AddRange(roleXElements);
            
            // Every direct child of the custom document's root is treated as a role element.
            if (roleRepository.IsCustomRoleExists())
            {
                XDocument customRoleDocument = roleRepository.LoadCustomRoles();
                roleAllXElements.AddRange(customRoleDocument.Root.Elements().ToList());
            }
            return roleAllXElements;
        }

        private Role GetRoleByName(string name)
        {
            var xmlRoles = GetAllRoles();
            return GetRoleByName(name, xmlRoles);
        }

        private static Role GetRoleByName(string name, IEnumerable<XElement> xmlRoles)
        {
            return xmlRoles.Where(xmlRole => IsNameMatch(xmlRole.Attribute("Name").Value, name))
                           .Select(xmlRole => GetRoleObject(xmlRole))
                           .FirstOrDefault();
        }

        private static Role GetRoleObject(XElement xmlRole)
        {
            // Type, Process, FluidFlow, Dynamics and both filters are required, and a missing node
            // throws. Description and the four permission flags are optional and default to empty
            // and false.
            return new Role(xmlRole.Attribute("Name").Value)
            {
                RoleType = xmlRole.Attribute("Type").Value,
                Description = (xmlRole.Attribute("Description") != null) ? xmlRole.Attribute("Description").Value : string.Empty,
                Process = bool.Parse(xmlRole.Element("Process").Value),
                FluidFlow = bool.Parse(xmlRole.Element("FluidFlow").Value),
                CanEditLibraryHelp = (xmlRole.Element("CanEditLibraryHelp") != null) && Convert.ToBoolean(xmlRole.Element("CanEditLibraryHelp").Value),
                CanHideModel = (xmlRole.Element("CanHideModel") != null) && Convert.ToBoolean(xmlRole.Element("CanHideModel").Value),
                CanEditLibrary = (xmlRole.Element("CanEditLibrary") != null) && Convert.ToBoolean(xmlRole.Element("CanEditLibrary").Value),
                Favorites = (xmlRole.Element("Favorites") != null) && Convert.ToBoolean(xmlRole.Element("Favorites").Value),
                Dynamics = bool.Parse(xmlRole.Element("Dynamics").Value),
                SimulationManagerFilter = xmlRole.Element("SimulationManagerFilter").Value,
                ModelLibraryFilter = xmlRole.Element("ModelLibraryFilter").Value
            };
        }

        private static bool IsNameMatch(string source, string target)
        {
            // The comparison is ordinal and ignores case, so Role1 and ROLE1 name the same role
            // throughout this class.
            return string.Equals(source, target, StringComparison.OrdinalIgnoreCase);
        }
    }
}
