/*
 * Sets the failure recovery actions of a Windows service through advapi32 calls.
 * SetRecoveryOptions opens the local service control manager, then the named service, flattens
 * three FailureAction objects into an unmanaged int buffer and hands that buffer to
 * ChangeServiceConfig2 inside a ServiceFailureActions record. Nested try/finally blocks free the
 * buffer first and then close the service and manager handles, in reverse order of opening, on
 * success and on every failure after both opens succeed.
 */
using System;
using System.ComponentModel;
using System.Composition;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace RtsTaskCommon
{
    /// <summary>
    /// Delay is in milliseconds, as in ScAction; Type is passed on as its int value.
    /// </summary>
    public class FailureAction
    {
        /// <summary>
        /// Neither argument is validated here; both are stored as given and are read only when
        /// SetRecoveryOptions flattens the action into the native buffer.
        /// </summary>
        public FailureAction(RecoverAction actionType,
            int actionDelay = 0)
        {
            this.Type = actionType;
            this.Delay = actionDelay;
        }

        public RecoverAction Type { get; set; }
        /// <summary>
        /// For example, a Delay of 60000 makes the service control manager wait one minute before
        /// carrying out this action.
        /// </summary>
        public int Delay { get; set; }
    }

    [Export(typeof(IWindowsServiceManager))]
    [Shared]
    public class WindowsServiceManager : IWindowsServiceManager
    {
        /// <summary>
        /// Full service access includes SERVICE_START, which a restart action requires.
        /// </summary>
        private const int ServiceAllAccess = 0xF01FF;
        /// <summary>
        /// Full access to the service control manager, used only to open it before opening the
        /// service.
        /// </summary>
        private const int ScManagerAllAccess = 0xF003F;
        /// <summary>
        /// Info level that makes ChangeServiceConfig2 read its lpInfo argument as a
        /// ServiceFailureActions record.
        /// </summary>
        private const int ServiceConfigFailureActions = 0x00000002;
        
        [DllImport("advapi32.dll", EntryPoint = "QueryServiceConfig2W", CharSet = CharSet.Unicode, SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool QueryServiceConfig2(nint hService,
                                               uint dwInfoLevel,
                                               nint buffer,
                                               uint cbBufSize,
                                               out uint pcbBytesNeeded);
        /// <summary>
        /// Two 4-byte fields laid out in sequence give 8 bytes per action; SetRecoveryOptions
        /// builds a matching flat int array instead of marshalling instances of this class.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class ScAction
        {
            public int type;       // Action type
            public uint dwDelay;   // Number of milliseconds to wait before restarting the process after it fails

            public ScAction()
            {
            }
        }


        /// <summary>
        /// Field order must match the native failure actions record, because the layout is
        /// sequential and the native side reads the fields by position.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct ServiceFailureActions
        {
            /// <summary>
            /// Seconds without failures after which the failure count resets; 0 as set in
            /// SetRecoveryOptions means it never resets.
            /// </summary>
            public int dwResetPeriod;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpRebootMsg;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpCommand;

            public int cActions;
            /// <summary>
            /// Points to cActions consecutive (type, delay) pairs in unmanaged memory.
            /// </summary>
            public nint lpsaActions;
        }

        [DllImport("advapi32.dll", EntryPoint = "OpenSCManager", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern nint OpenSCManager(string lpMachineName,
            string lpDatabaseName,
            int dwDesiredAccess);


        [DllImport("advapi32.dll", EntryPoint = "OpenService", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern nint OpenService(nint hScManager,
            string lpServiceName,
            int dwDesiredAccess);

        [DllImport("advapi32.dll", EntryPoint = "ChangeServiceConfig2", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool ChangeServiceFailureActions(nint hService,
            int dwInfoLevel,
            [MarshalAs(UnmanagedType.Struct)] ref ServiceFailureActions lpInfo);

        [DllImport("advapi32.dll", EntryPoint = "CloseServiceHandle", SetLastError = true)]
        [DefaultDllImportSearchPaths(DllImportSearchPath.System32)]
        private static extern bool CloseServiceHandle(nint hScObject);

        public void SetRecoveryOptions(string serviceName,
            FailureAction firstFailureAction,
            FailureAction secondFailureAction,
            FailureAction thirdFailureAction)
        {
            // Null machine and database names open the active service database on the local
            // machine.
            nint hSCManager = OpenSCManager(null, null, ScManagerAllAccess);
            // A zero handle means the open failed, and the error code is read straight away,
            // before any other native call can replace it.
            if (hSCManager == IntPtr.Zero)
            {
                throw new Win32Exception(Marshal.GetLastWin32Error(),
                    string.Format(CultureInfo.InvariantCulture, "{0} failed.", "OpenSCManager"));
            }

            nint hService =
                OpenService(hSCManager, serviceName, ServiceAllAccess);
            if (hService == IntPtr.Zero)
            {
                // The error is saved before CloseServiceHandle, since that call can overwrite the
                // thread's last error.
                int openServiceError = Marshal.GetLastWin32Error();
                CloseServiceHandle(hSCManager);
                throw new Win32Exception(openServiceError,
                    string.Format(CultureInfo.InvariantCulture, "{0} failed.", "OpenService"));
            }

            // From here on both handles are open, so the outer finally closes them whatever
            // happens inside.
            try
            {
                // Each action flattens to a (type, delay) pair of ints matching the ScAction layout.
                // Three actions give 6 ints, or 24 bytes. A null action throws NullReferenceException.
                int[] failureActions =
                new[]
                {
                    firstFailureAction, secondFailureAction, thirdFailureAction}
                    .SelectMany(failureAction => new[] { (int)failureAction.Type, failureAction.Delay })
                    .ToArray();

                // The buffer is freed in finally after the call has returned, whether or not the call
                // succeeded.
                nint lpsaActions = Marshal.AllocHGlobal(sizeof(int) * failureActions.Length);
                try
                {
                    // Copies the 6 ints into the unmanaged buffer; for a first action with delay
                    // 60000, the first pair holds the action's int value and 60000.
                    Marshal.Copy(failureActions, 0, lpsaActions, failureActions.Length);

                    // cActions must equal the number of pairs copied into lpsaActions. A null command
                    // and a null reboot message leave those settings unchanged.
                    ServiceFailureActions sfa = new ServiceFailureActions
                    {
                        cActions = 3,
                        dwResetPeriod = 0,
                        lpCommand = null,
                        lpRebootMsg = null,
                        lpsaActions = lpsaActions
                    };

                    // Returns false on failure, and the thrown Win32Exception carries the native
                    // error code read immediately afterwards.
                    if (!ChangeServiceFailureActions(hService, ServiceConfigFailureActions, ref sfa))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error(),
                            string.Format(CultureInfo.InvariantCulture, "{0} failed.", "ChangeServiceFailureActions"));
                    }
                }
                finally
                {
                    // The buffer is released only after the native call has returned, because the
                    // call reads the actions from it during the call.
                    if (lpsaActions != IntPtr.Zero)
                    {
                        Marshal.FreeHGlobal(lpsaActions);
                    }
                }
            }
            finally
            {
                CloseServiceHandle(hService);
                CloseServiceHandle(hSCManager);
            }
        }
    }
}
