/*
 * Per-user variant: files go under the user profile folder with CurrentUser scope. Files another
 * user cannot unprotect are deleted when loaded.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Security.Cryptography;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
    [ExcludeFromCodeCoverage]
    public class UserProfileRefreshTokenStorage : BaseFileSystemRefreshTokenStorage
    {
        public UserProfileRefreshTokenStorage()
            : this(null)
        {
        }

        public UserProfileRefreshTokenStorage(string applicationId)
            : base(applicationId, DataProtectionScope.CurrentUser, Environment.SpecialFolder.UserProfile)
        {
        }
    }
}
