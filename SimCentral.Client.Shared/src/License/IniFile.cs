/*
 * Reads and writes INI key values in the file at Path through the Win32 private-profile functions.
 * A failed write is raised as an exception built from the last Win32 error. A read copies into a
 * fixed 255-character stack buffer and returns only the characters the API reports.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;


namespace SimCentral.Client.Shared.License;

public class IniFile   
{
    public string Path { get; set; }

    public IniFile(string iniPath)
    {
        Path = iniPath;
    }
 
    public bool FileExists()
    {
        return File.Exists(Path);
    }

    public void IniWriteValue(string section,
                         string key,
                         string value)
    {
        if (Windows.Win32.PInvoke.WritePrivateProfileString(section, key, value, Path) == 0)
        {
            Marshal.ThrowExceptionForHR(Marshal.GetHRForLastWin32Error());
        }
    }

    public string IniReadValue(string section,
                               string key)
    {
        Span<char> chars = stackalloc char[255];

        // A missing section or key yields the empty-string default, so the result is "" and never
        // null.
        var characterCount = Windows.Win32.PInvoke.GetPrivateProfileString(section, key, string.Empty, chars, Path);

        return chars.Slice(0, (int)characterCount).ToString();
    }
}
