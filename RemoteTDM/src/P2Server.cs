using System;
using System.Reflection;
using System.Management;
using System.Runtime.InteropServices;

using System.IO;

namespace RemoteTDM
{
	/// <summary>
	/// This is the remotable version of the PRO/II Automation Server
	/// class ( objects derived from MarshalByRefObject can be referenced
	/// outside the current AppDomain )
	/// </summary>
	public class P2Server : MarshalByRefObject,P2DotNet.P2ServerBelbeno
	{
		private static BindingFlags bFlags  = BindingFlags.InvokeMethod;
		private static Binder       bType   = Type.DefaultBinder;
		private static object	    currentDB = null;
		private object	instanceDB = null;
		private Type	serverType	= null;
		private object	serverObject = null;
		private string	pro2Ver = null;
		private string  p2IniFile = null;
		private string  p2SchemaFile = null;

		public P2Server()
		{}
		//
		// The equivalent of the PRO/II automation server constructor
		// The P2ServerBelbeNo uses delegates to attach an instance of the
		// TDMRemServer to a remote connection. It does this by calling
		// the getInstance method below that doesn't have static scope and
		// therefore - obviously - avoids the latency in instantiating
		// an instance of TDMRemServer -- P2Server in this instance
		//
		public static object	getCurrentDB()
		{
			return currentDB;
		}

		public P2DotNet.P2ServerBelbeno  getInstance(String server, String port )
		{
			return ( P2DotNet.P2ServerBelbeno )new P2Server(server, port);

		}
        
		public P2Server(String server, String port)
		{
			if ( !getPro2Info(out pro2Ver, out p2IniFile, out p2SchemaFile))
				return ;

			// strip the '.' from the pro2 version
			pro2Ver = pro2Ver.Remove(pro2Ver.IndexOf('.'), 1);
		
			// create the exec. name of the PRO/II Server
			String	ProgID = "SimSciDbs.Database." + pro2Ver;
			// get the type of the COM Object
			serverType = Type.GetTypeFromProgID( ProgID );
			Console.WriteLine("Created PRO/II Server for: " + ProgID);
			serverObject = Activator.CreateInstance( serverType );

		}

		public long  GetStatus(){
			// call the GetStatus of the COM class
			object retval =  serverType.InvokeMember("GetStatus", bFlags, bType, serverObject, null);
			return ( long )Convert.ToInt32(retval);
		}
		public void  SetStatus(long status){

			object[] argList = {( int )status};
			serverType.InvokeMember("SetStatus", bFlags, bType, serverObject, argList);
		}
		public long  GetDebugLevel(){
			// call the GetDebugLevel of the COM class
			object retval =  serverType.InvokeMember("GetDebugLevel", bFlags, bType, serverObject, null);
			return ( long )Convert.ToInt32(retval);
		}
		public void  SetDebugLevel(long dLevel){

			object[] argList = {( int )dLevel};
			serverType.InvokeMember("SetDebugLevel", bFlags, bType, serverObject, argList);
		}
		public long  GetMsgCount(){
			// call the GetMsgCount of the COM class
			object retval =  serverType.InvokeMember("GetMsgCount", bFlags, bType, serverObject, null);
			return ( long )Convert.ToInt32(retval);
		}
		public void  SetMsgCount(long mCount){

			object[] argList = {( int )mCount};
			serverType.InvokeMember("SetMsgCount", bFlags, bType, serverObject, argList);
		}
		public String  GetINIFile(){
			// call the GetINIFile of the COM class
			object retval =  serverType.InvokeMember("GetINIFile", bFlags, bType, serverObject, null);
			return retval.ToString();
		}
		public void  SetINIFile(String iniFile){

			object[] argList = { iniFile };
			serverType.InvokeMember("SetINIFile", bFlags, bType, serverObject, argList);
		}
		public void  Initialize(){
			
			object[] argList = {p2IniFile, p2SchemaFile, ""};
			serverType.InvokeMember("Initialize", bFlags, bType, serverObject, argList);
		}
		public bool  NewDatabase(String przFile){
			
			object[] argList = {przFile };
			instanceDB =  serverType.InvokeMember("NewDatabase", bFlags, bType, serverObject, argList);
			currentDB = instanceDB;
			if ( currentDB != null ) 
				return true;
			else
				return false;
		}
		public long  DbsGetClassId(String przClassName){
			
			object[] argList = {przClassName};
			object retval =  serverType.InvokeMember("DbsGetClassId", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public long  DbsGetAttrId(long lClassId, String przAttrName){
			
			object[] argList = {( int )lClassId ,przAttrName};
			object retval =  serverType.InvokeMember("DbsGetAttrId", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public bool  OpenDatabase(String przDbName){
			
			object[] argList = {przDbName};
			instanceDB =  serverType.InvokeMember("OpenDatabase", bFlags, bType, serverObject, argList);
			currentDB = instanceDB;
			if ( currentDB != null ) 
				return true;
			else
				return false;
		}
		public bool  CloseDatabase(String przDbName_NoFileExtn){

			// this is equivalent of the ReleaseComObject call made in
			// the Unload() so we explicitly call marshal to do the same
			if ( instanceDB != null) {
				Marshal.ReleaseComObject( instanceDB );
				if ( currentDB == instanceDB )
					currentDB = null;
				instanceDB = null;
				
				// and close all the prz file handles ( otherwise we can't load the next case )
				String[] przExtn = { "sr1", "prc", "ot1" };
				for (int i=0;i<przExtn.Length;i++) {
					if (File.Exists(przDbName_NoFileExtn + "." + przExtn[i]))
						File.Delete(przDbName_NoFileExtn + "." + przExtn[i]);
				}
				return true;
			} else {
				return false;
			}

		}

		public long  GetClassCount(){
			// call the GetClassCount of the COM class
			object retval =  serverType.InvokeMember("GetClassCount", bFlags, bType, serverObject, null);
			return ( long )Convert.ToInt32(retval);
		}
		public void  ClearMsgs(){
			serverType.InvokeMember("ClearMsgs", bFlags, bType, serverObject, null);
		}
		public String  GetClassNames(long lIndex){
			object[] argList = {( int )lIndex};
			object retval =  serverType.InvokeMember("GetClassNames", bFlags, bType, serverObject, argList);
			return retval.ToString();
		}
		public long  GetGroupClassCount(String GroupName){
			
			object[] argList = {GroupName};
			object retval =  serverType.InvokeMember("GetGroupClassCount", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public String  GetGroupClassNames(String GroupName, long lIndex){

			object[] argList = {GroupName, ( int )lIndex};
			object retval =  serverType.InvokeMember("GetGroupClassNames", bFlags, bType, serverObject, argList);
			return retval.ToString();
		}
		public long  GetGroupCount(){
			// call the GetGroupCount of the COM class
			object retval =  serverType.InvokeMember("GetGroupCount", bFlags, bType, serverObject, null);
			return ( long )Convert.ToInt32(retval);
		}
		public String  GetGroupNames(long lIndex){
			object[] argList = {( int )lIndex};
			object retval =  serverType.InvokeMember("GetGroupNames", bFlags, bType, serverObject, argList);
			return retval.ToString();
		}

		public long  RunCalcs(String pszDbName){
			
			object[] argList = {pszDbName};
			object retval =  serverType.InvokeMember("RunCalcs", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}

		public void Unload()
		{
			serverType.InvokeMember("Unload", bFlags, bType, serverObject, null);
			// as required when COM hadded off to unmanaged code - so the embedded COM object 
			// reference isnt hanging around after we exit this domain
			Marshal.ReleaseComObject(serverObject);
		}
		public long  Import(String psDbName){
			
			object[] argList = {psDbName};
			object retval =  serverType.InvokeMember("Import", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public long  GenerateReport(String psDbName){
			
			object[] argList = {psDbName};
			object retval =  serverType.InvokeMember("GenerateReport", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public long  Export(String psDbName, String psKWFile){

			object[] argList = {psDbName, psKWFile};
			object retval =  serverType.InvokeMember("Export", bFlags, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}

		public String  GetMsgText(long lIndex){

			object[] argList = {( int )lIndex};
			// # not sure why method like COM property types need be set to something other than 
			// an invoke method like here - VBScript figures out for itself that its a property 
			// type but C# here seems unable to do that so we need to specify this explicitly.
			object retval =  serverType.InvokeMember("MsgText", BindingFlags.GetProperty , bType, serverObject, argList);
			return retval.ToString();
		}
		public long  GetMsgSeverity(long lIndex){

			object[] argList = {( int )lIndex};
			object retval =  serverType.InvokeMember("MsgSeverity", BindingFlags.GetProperty, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}
		public long  GetMsgCode(long lIndex){

			object[] argList = {( int )lIndex};
			object retval =  serverType.InvokeMember("MsgCode", BindingFlags.GetProperty, bType, serverObject, argList);
			return ( long )Convert.ToInt32(retval);
		}

		public String  GetPrzTempPath(){

			object retval =  serverType.InvokeMember("GetPrzTempPath", BindingFlags.GetProperty, bType, serverObject, null);
			return retval.ToString();
		}

		// Gets the version number and install path
		// from registry - the path is used to initialize PRO/II from the
		// proper location - the server by default will expect prz files for
		// which it wasnt initialized to be in the default location ( which might
		// be the PRO/II executable directory )
		private bool getPro2Info(out String pro2Ver, out String iniFile, out String schemaFile){
			
			System.Globalization.CultureInfo origCulture =
				System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			pro2Ver = null;
			iniFile = null;
			schemaFile = null;
			try 
			{
 
				bool			foundPro2Info = false;
				Microsoft.Win32.RegistryKey		RegistryKey;

				// get the registry key
				String p2Path = @"Software\Simulation Sciences\PRO/II\CurrentVersion";
				RegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(p2Path);
				if ( RegistryKey == null ) {
					foundPro2Info = false;
					return foundPro2Info;
				}
				pro2Ver = RegistryKey.GetValue("").ToString();
				RegistryKey.Close();

				TDMRemBelbeno.ProductSupportInfo	psInfo;
				TDMRemBelbeno.ProductSupportInfo.Deserialize(out psInfo);
				string primeVer ="";
				string SecondVer="";
				if (psInfo!=null)
				{
					for (int i=0;i<psInfo.ProdList.Length;i++)
					{
						if (psInfo.ProdList[i].Name.ToUpper().Equals("PROII"))
						{
							primeVer=psInfo.ProdList[i].SupportedVersion.Primary;
							SecondVer=psInfo.ProdList[i].SupportedVersion.Secondary;
							break;
						}
					}
				
					// Make sure PRO/II verions are installed
					p2Path = @"Software\Simulation Sciences\PRO/II";
					RegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(p2Path);
					if (RegistryKey.SubKeyCount>0)
					{
						if (primeVer.Trim().Length>0)
						{
							if (SecondVer==null || SecondVer.Trim().Length==0)
								SecondVer=primeVer;
							bool primeVerfound=false;
							bool secondVerfound=false;
							double ver=0.0,senVer=0.0;
							string selSencondVer="";
							double.TryParse(pro2Ver,System.Globalization.NumberStyles.Any, null, out senVer);
							string[] sublist = RegistryKey.GetSubKeyNames();
							for(int j=0;j<sublist.Length;j++)
							{
								if (sublist[j].Equals(primeVer))
									primeVerfound=true;
								if (SecondVer.IndexOf(sublist[j].Trim())!=-1)
								{
									secondVerfound=true;
									double.TryParse(sublist[j].Trim(),System.Globalization.NumberStyles.Any, null, out ver);
									if (ver>=senVer || selSencondVer.Length==0)
									{
										senVer=ver;
										selSencondVer=sublist[j];
									}
								}
							}
							if (primeVerfound)
							{
								pro2Ver=primeVer;
							}
							else if (secondVerfound)
							{
								pro2Ver=selSencondVer;
							}
						}
					} 
					RegistryKey.Close();
				}
				// set the PRO/II version string - the client should adopt the same version
				p2Path = @"Software\Simulation Sciences\PRO/II\" + 
					pro2Ver + @"\Ini_File";
				RegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(p2Path);
				if ( RegistryKey == null ) return false;
				iniFile = RegistryKey.GetValue("").ToString();
				RegistryKey.Close();

				// set the location of the schema file, which should also be in the install dir
				p2Path = @"Software\Simulation Sciences\PRO/II\" + 
					pro2Ver + @"\DbsSchemaFile";
				RegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(p2Path);
				if ( RegistryKey == null ) return false;
				schemaFile = RegistryKey.GetValue("").ToString();
				RegistryKey.Close();

				foundPro2Info = true;
				return foundPro2Info;
			}
			catch
			{
				;
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = origCulture;
			}
			return false;
		}
	}
}
