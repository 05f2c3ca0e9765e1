/*
 * Applies role changes from unit-of-work messages and keeps an in-memory dictionary of roles
 * beside the role file. The constructor fills the dictionary from the file's roles.
 * UpdateFromUnitOfWork then handles new, removed and dirty items in that order. Creation picks
 * each role's name itself, and deletion removes the role from memory and from the file. A rename
 * creates a copy under the new name and then deletes the old role. FetchRole reads from the file,
 * while GetRole reads the dictionary.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.RuleEngine.RulesFramework;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;

namespace SimCentral.Server.ApplicationServices.UserRole
{
    [Export(typeof (IRoleManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RoleManager : IRoleManager
    {
        #region --- Private Members ---
        /// <summary>
        /// Static and guarding only dictionary access; the file calls run outside this lock.
        /// </summary>
        private static readonly Object LockObject = new Object();
        private const string CustomRole = "Custom";
        private readonly IRoleFile userRoleFile;
        private readonly INamingRuleFactory namingRuleFactory;

        /// <summary>
        /// Keyed by each role's primary-key full name, ignoring case.
        /// </summary>
        private readonly Dictionary<string, Role> roles = new Dictionary<string, Role>(StringComparer.OrdinalIgnoreCase);

        #endregion

        [ImportingConstructor]
        public RoleManager(IRoleFile roleFile, INamingRuleFactory namingRuleFactory)
        {
            userRoleFile = roleFile;
            this.namingRuleFactory = namingRuleFactory;

            if (roles.Any())
                return;

            AddRolesFromRoleFile();
        }

        public IEnumerable<Role> UserRoles
        {
            get { return userRoleFile.Roles; }
        }

        public void UpdateFromUnitOfWork(UnitOfWorkMsg work)
        {
            // Each list is handled only when it is present, and all three can run for one message.
            if (work.NewItems != null) CreateRole(work);
            if (work.RemovedItems != null) DeleteRole(work);
            if (work.DirtyItems != null) UpdateRole(work);
        }

        private void AddRolesFromRoleFile()
        {
            if (UserRoles != null && UserRoles.Any())
            {
                foreach (Role role in UserRoles)
                {
                    AddRole(role);
                }
            }
        }

        internal void CreateRole(UnitOfWorkMsg work)
        {
            var createdItems = new List<ItemMsg>();
            foreach (var newItem in GetUserRoles(work))
            {
                // Whatever name the client sent is replaced by the next free name, and that name
                // is written back onto the incoming item.
                newItem.Name = userRoleFile.FindNextRoleName();
                Role newRole = CreateNewRole(newItem.Name);
                userRoleFile.CreateRole(newRole);
                AddRole(newRole);
                               
                createdItems.Add(newRole.AssembleItemMsg());
            }
            // CleanItems is replaced only when at least one UserRole was created; new items of
            // other types are ignored.
            if (createdItems.Count > 0)
                work.CleanItems = createdItems.ToArray();
        }

        private static IEnumerable<ItemMsg> GetUserRoles(UnitOfWorkMsg work)
        {
            return work.NewItems.Where(newItem => newItem.ItemType == "UserRole");
        }

        internal void DeleteRole(UnitOfWorkMsg work)
        {
            // A removed UserRole missing from the dictionary throws and stops the loop; roles
            // earlier in the list stay deleted.
            foreach (ItemMsg roleMessage in work.RemovedItems.Where(newItem => newItem.ItemType == "UserRole"))
            {
                DeleteRoleByName(roleMessage.Name);
            }
        }
        private void DeleteRoleByName(string roleName)
        {
            Role role = GetRole(roleName);
            if (role == null)
            {
                throw new InvalidOperationException(
                    "Role Deletion: Role '{0}' does not exist".FormatWith(roleName));
            }
            // The role leaves memory before the file, so if the file deletion throws, the
            // dictionary no longer holds the role.
            RemoveChild(role);
            userRoleFile.DeleteRole(role);
        }

        #region --- Private Suporting Methods ---

        public void UpdateRole(UnitOfWorkMsg work)
        {
            foreach (ItemMsg dirtyItem in work.DirtyItems)
            {
                // A non-empty result makes this item a rename, and any other changes in the same
                // item are not loaded.
                String newName = RoleNewName(dirtyItem);
                if (!String.IsNullOrEmpty(newName))
                {
                    RenameRole(dirtyItem.Name, newName);
                }
                else
                {
                    // Unknown names are skipped here, unlike deletion, which throws.
                    Role role = GetRole(dirtyItem.Name);
                    if (role != null)
                    {
                        // LoadFrom checks the message against the role, so a revision or type
                        // mismatch throws before the file is written.
                        role.LoadFrom(dirtyItem);
                        userRoleFile.UpdateRole(role);
                    }
                }
                // Bumped for every dirty item, including non-role items and those skipped above.
                dirtyItem.ObjectRevision++;
            }
        }
        private void RenameRole(string oldName, string newName)
        {
            Role oldRole = FetchRole(oldName);
            AssertUtilities.IsNotNull(oldRole);

            // The copy takes RoleType Custom from CreateNewRole, and every other setting is copied
            // from the old role.
            Role newRole = CreateNewRole(newName);
            newRole.Description = oldRole.Description;
            newRole.CanEditLibraryHelp = oldRole.CanEditLibraryHelp;
            newRole.CanHideModel = oldRole.CanHideModel;
            newRole.CanEditLibrary = oldRole.CanEditLibrary;
            newRole.Process = oldRole.Process;
            newRole.FluidFlow = oldRole.FluidFlow;
            newRole.Dynamics = oldRole.Dynamics;
            newRole.Favorites = oldRole.Favorites;
            newRole.SimulationManagerFilter = oldRole.SimulationManagerFilter;
            newRole.ModelLibraryFilter = oldRole.ModelLibraryFilter;
            // The new role is saved and added before the old one is deleted, so if the deletion
            // throws, both names stay in the file.
            userRoleFile.CreateRole(newRole);
            AddRole(newRole);
            DeleteRoleByName(oldName);
        }
        private string RoleNewName(ItemMsg dirtyItem)
        {
            if (dirtyItem.ItemType != "UserRole" ||
                (dirtyItem.Strings == null || !dirtyItem.Strings.ContainsKey("Rename")))
            {
                return string.Empty;
            }

            string newName = dirtyItem.Strings["Rename"];
            ValidateRoleName(dirtyItem.Name, newName);
            // The naming rule runs only after the uniqueness and existence checks have passed.
            RuleValidator.ValidateNameRule(namingRuleFactory.GetRoleNameRule() , newName);
            return newName;
        }

        private void ValidateRoleName(string oldName, string newName)
        {
            if (String.IsNullOrEmpty(newName))
            {
                throw new ArgumentException("Role new name is null");
            }

            if (userRoleFile.IsRoleNameExists(newName))
            {
                throw new ArgumentException("Role name '{0}' already exists".FormatWith(newName));
            }

            if (!userRoleFile.IsRoleNameExists(oldName))
            {
                throw new ArgumentException("Role '{0}' not exist to rename".FormatWith(oldName));
            }
        }
            
        private static Role CreateNewRole(string roleName)
        {
            return new Role(roleName)
            {
                RoleType = CustomRole,
                Description = String.Empty,
                Process = false,
                FluidFlow = false,
                Dynamics = false,
                CanEditLibraryHelp = false,
                CanHideModel = false,
                CanEditLibrary = false,
                SimulationManagerFilter = String.Empty,
                ModelLibraryFilter = String.Empty
            };
        }
        private void AddRole(Role newRole)
        {
            lock (LockObject)
            {
                // TryAdd keeps the existing entry when the key is already present.
                roles.TryAdd(((NameKey)newRole.PrimaryKey).FullName, newRole);
            }
        }
        private void RemoveChild(RoleObject role)
        {
            lock (LockObject)
            {
                roles.Remove(((NameKey)role.PrimaryKey).FullName);
            }
        }

        private Role GetRole(string roleName)
        {
            lock (LockObject)
            {
                return FindRole(roleName);
            }
        }
        private Role FindRole(string name)
        {
            AssertUtilities.IsTrue(!string.IsNullOrEmpty(name));
            // The search key is the Role namespace name, a colon and the given name, matched
            // ignoring case.
            name = NamespaceKey.KeyNamespace.Role.ToString() + ":" + name;
            return roles.FirstOrDefault(pair => string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase))
                        .Value;
        }
        public Role FetchRole(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "Name of the role must not be null or empty");
            }

            // The literal No Role returns null without reading the file, as does any name the file
            // does not hold.
            if (name == "No Role")
            {
                return null;
            }
            
            if (!userRoleFile.IsRoleNameExists(name))
            {
                return null;
            }
            return userRoleFile.FetchRole(name);
        }
        #endregion
    }
}
