/*
 * Builds a library node for a library file and records in it whether the file is secured. If the
 * file does not exist, the path is recorded as missing and the method returns null. The LibCfg
 * overload passes the name, location and primary flag on to the string overload. Missing paths
 * collect in a static list shared by all instances, which this class only appends to.
 */
using System;

namespace TDMCtlLib
{
	public class WindowsSecurityWorker
	{
		/// <summary>
		/// This list is created lazily on the first missing file and stays null until then, so
		/// readers must check for null.
		/// </summary>
		public static System.Collections.ArrayList missingLibs;
	
		public WindowsSecurityWorker()
		{
		}

		// execute method that takes LibCfg as param
		public TDMAccess.LibraryNode execute(LibCfg libCfg)
		{
			string libName = libCfg.Name;
			string location = libCfg.Location;
			bool isPrimary = libCfg.IsPrimary;

			return execute(libName, location, isPrimary);
		}

		public TDMAccess.LibraryNode execute(string libName, string location, bool isPrimary)
		{
			// When the location contains %TDM_ROOT% and compatible mode is on, the token is
			// replaced with the older root before the existence check.
			TDMAccess.FileAccess file_access_object = new TDMAccess.FileAccess();

			//to support compatibility with TDM v2 in v3 dll's -> dll path
			if ((location.IndexOf("%TDM_ROOT%") != -1) && file_access_object.CompatibleMode())
				location = location.Replace("%TDM_ROOT%", file_access_object.GetOldTDMRoot());

            // The possibly rewritten location is the path that gets checked, listed as missing,
            // and stored in the node.
            if (!file_access_object.getInstance().FileExists(location))
            {
                try
                {
                    if (missingLibs == null)
                        missingLibs = new System.Collections.ArrayList();

                    missingLibs.Add(location);
                }
                catch(Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
                return null;
            }

            bool is_readonly, is_secured;
            TDMAccess.FileAccess file_access = new TDMAccess.FileAccess();
            file_access.getInstance().getAccessInfo(location, out is_readonly, out is_secured);

            TDMAccess.LibraryNode lib = new TDMAccess.LibraryNode();
            // Every node built here gets an empty password and UserAccess 0.
            lib.Password = "";
            lib.UserAccess = 0;
            // The image index runs opposite to the security flag: a secured file gets image 0, an
            // unsecured one gets image 1.
            if (!is_secured)
            {
                lib.WinSecurity = 0;
                lib.Image = 1;
            }
            else
            {
                lib.WinSecurity = 1;
                lib.Image = 0;
            }
            // Primary is only ever set to true here; otherwise the node keeps whatever its
            // constructor set.
            if (isPrimary)
            {
                lib.Primary = true;
            }
            lib.Path = location;
            lib.LibName = libName;
            
            return lib; // the library node has to be added in the libary tree in the caller
        }//func- execute
    }
}
