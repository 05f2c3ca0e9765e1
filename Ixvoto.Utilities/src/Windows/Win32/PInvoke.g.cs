namespace Windows.Win32
{
    /// <summary>
    /// WIN32 type wrapper.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
    internal static class PInvoke
    {
        [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true), global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        internal static extern global::Windows.Win32.Foundation.BOOL CloseHandle(global::Windows.Win32.Foundation.HANDLE hObject);

        [global::System.Runtime.InteropServices.DllImport("KERNEL32.dll", ExactSpelling = true, SetLastError = true), global::System.Runtime.InteropServices.DefaultDllImportSearchPaths(global::System.Runtime.InteropServices.DllImportSearchPath.System32)]
        internal static extern unsafe global::Windows.Win32.Foundation.BOOL IsWow64Process(global::Windows.Win32.Foundation.HANDLE hProcess, global::Windows.Win32.Foundation.BOOL* Wow64Process);

        [global::System.Runtime.CompilerServices.OverloadResolutionPriority(1)]
        internal static unsafe global::Windows.Win32.Foundation.BOOL IsWow64Process(global::System.Runtime.InteropServices.SafeHandle hProcess, out global::Windows.Win32.Foundation.BOOL Wow64Process)
        {
            bool hProcess_addref = false;
            try
            {
                fixed (global::Windows.Win32.Foundation.BOOL* Wow64Process_local = &Wow64Process)
                {
                    global::Windows.Win32.Foundation.HANDLE hProcess_local;
                    if (hProcess is not null)
                    {
                        hProcess.DangerousAddRef(ref hProcess_addref);
                        hProcess_local = (global::Windows.Win32.Foundation.HANDLE)hProcess.DangerousGetHandle();
                    }
                    else
                    {
                        throw new global::System.ArgumentNullException(nameof(hProcess));
                    }

                    return IsWow64Process(hProcess_local, Wow64Process_local);
                }
            }
            finally
            {
                if (hProcess_addref)
                {
                    hProcess.DangerousRelease();
                }
            }
        }
    }
}
