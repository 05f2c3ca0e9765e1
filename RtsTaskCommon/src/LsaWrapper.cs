/*
 * Opens the local machine's LSA policy once, in the constructor, and keeps the handle for the
 * object's lifetime. Each AddPrivileges call turns an account name into its binary SID and adds
 * one right to that SID through the handle. Dispose closes the handle, so AddPrivileges must be
 * called before Dispose. LsaOpenPolicy and LsaAddAccountRights report an NTSTATUS, and any nonzero
 * status is raised as a Win32Exception.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace RtsTaskCommon
{
    /// <summary>
    /// Grants account rights (for example "SeServiceLogonRight") through the Local Security
    /// Authority policy of this machine. Windows only.
    /// </summary>
    public sealed class LsaWrapper : IDisposable
    {
        /// <summary>
        /// These access bits are OR'ed together in the constructor as the access requested for the
        /// policy handle.
        /// </summary>
        private const int PolicyCreateAccount = 0x00000010;
        private const int PolicyLookupNames = 0x00000800;

        /// <summary>
        /// Length and MaximumLength count bytes, not characters. For "SeServiceLogonRight", which
        /// has 19 characters, Length is 38 and MaximumLength is 40, the extra two bytes being the
        /// terminator.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct LSA_UNICODE_STRING
        {
            internal ushort Length;
            internal ushort MaximumLength;
            [MarshalAs(UnmanagedType.LPWStr)]
            internal string Buffer;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaOpenPolicy(nint systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes, int desiredAccess, out nint policyHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern uint LsaAddAccountRights(nint policyHandle, byte[] accountSid, LSA_UNICODE_STRING[] userRights, int countOfRights);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(nint policyHandle);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint status);

        /// <summary>
        /// This handle is zero after Dispose, so a second Dispose call does nothing.
        /// </summary>
        private nint policyHandle;

        public LsaWrapper()
        {
            var attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
            // Passing IntPtr.Zero as the system name opens the policy of the local machine.
            ThrowOnError(LsaOpenPolicy(IntPtr.Zero, ref attributes, PolicyCreateAccount | PolicyLookupNames, out policyHandle));
        }

        public void AddPrivileges(string account, string privilege)
        {
            // Translate throws IdentityNotMappedException when the account name cannot be
            // resolved, before any LSA call is made.
            var sid = (SecurityIdentifier)new NTAccount(account).Translate(typeof(SecurityIdentifier));
            byte[] sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);
            var right = new LSA_UNICODE_STRING
            {
                Buffer = privilege,
                Length = (ushort)(privilege.Length * sizeof(char)),
                MaximumLength = (ushort)((privilege.Length + 1) * sizeof(char)),
            };
            // Each call adds exactly one right, so the count passed is 1 to match the one-element
            // array.
            ThrowOnError(LsaAddAccountRights(policyHandle, sidBytes, new[] { right }, 1));
        }

        public void Dispose()
        {
            if (policyHandle != IntPtr.Zero)
            {
                LsaClose(policyHandle);
                policyHandle = IntPtr.Zero;
            }
        }

        private static void ThrowOnError(uint status)
        {
            // A status of zero means success. Any other NTSTATUS is first converted to a Win32
            // error code, because Win32Exception takes a Win32 error code.
            if (status != 0)
            {
                throw new Win32Exception(LsaNtStatusToWinError(status));
            }
        }
    }
}
