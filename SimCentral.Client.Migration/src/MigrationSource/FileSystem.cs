/*
 * Implements the file access contract with System.IO. Reading returns a file's whole text, or null
 * when the file is missing or access is refused. The permission check returns false as soon as any
 * access rule on the file is a Deny rule, or when its security information cannot be read or the
 * file is missing.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.Migration.Interfaces;

namespace SimCentral.Client.Migration.MigrationSource
{
    [Export(typeof(IFileSystem))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class FileSystem : IFileSystem
    {
        public string ReadAllText(string filePath)
        {
            filePath.ThrowIfNullArgument(nameof(filePath));
            try
            {
                return File.ReadAllText(filePath);
            }
            catch (FileNotFoundException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }

            return null;
        }

        public bool CheckFilePermission(string filePath)
        {
            try
            {
                var control = File.GetAccessControl(filePath);
                // Both explicit and inherited rules are included, with identities resolved to
                // account names.
                var rules = control.GetAccessRules(true, true, typeof(NTAccount));
                foreach (FileSystemAccessRule rule in rules)
                {
                    // A Deny rule for any identity, not only the current user, makes the result
                    // false.
                    if (rule.AccessControlType == AccessControlType.Deny)
                    {
                        return false;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (FileNotFoundException)
            {
                return false;
            }

            return true;
        }
    }
}
