/*
 * Machine-wide variant: files go under the common application data folder and are protected with
 * LocalMachine scope rather than per user. The null-id constructor suits only batch listing.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Security.Cryptography;

namespace Melnovo.Connect.Sdk.Authentication.RefreshTokenStorage
{
    [ExcludeFromCodeCoverage]
    public class ProgramDataRefreshTokenStorage : BaseFileSystemRefreshTokenStorage
    {
        public ProgramDataRefreshTokenStorage()
            : this(null)
        {
        }

        public ProgramDataRefreshTokenStorage(string applicationId)
            : base(applicationId, DataProtectionScope.LocalMachine, Environment.SpecialFolder.CommonApplicationData)
        {
        }
    }
}
