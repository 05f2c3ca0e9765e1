using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ixvoto.Utilities.Security
{
    [ExcludeFromCodeCoverage]
    public static class FilePermission
    {
        public static void SetWriteAccess(string fileNameWithPathAndExtension)
        {
            var fileInfo = new FileInfo(fileNameWithPathAndExtension);
            var fileSecurity = fileInfo.GetAccessControl();
            // WorldSid is the Everyone group. The Allow Write rule is added to the file's
            // existing ACL rather than replacing it. The caller needs the right to change that
            // ACL.
            var worldSid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            fileSecurity.AddAccessRule(new FileSystemAccessRule(worldSid, FileSystemRights.Write, AccessControlType.Allow));
            fileInfo.SetAccessControl(fileSecurity);
        }
    }
}
