/*
 * Wraps a database object of any runtime type and forwards each P2DBBelbeno call by name to the
 * same-named method on it, through late-bound Type.InvokeMember. Arguments are packed into object
 * arrays, with long values narrowed to int. Results come back through Convert.ToInt32, ToSingle or
 * ToBoolean, or through ToString for text. getInstance builds a wrapper around the object
 * P2Server.getCurrentDB returns. CreateObject and ActivateObject keep the object they get back in
 * a static field shared by all instances; getCurrentObj hands it out and CloseObject releases it
 * as a COM object.
 */
namespace RemoteTDM
{
using System;
using System.Reflection;
using P2DotNet;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Http;

public class P2Database : MarshalByRefObject, P2DBBelbeno
{
	#region P2DBBelbeno					
	/// <summary>
	/// Target of every forwarded call; the parameterless constructor leaves it and dbType null, so
	/// forwarding on such an instance throws NullReferenceException.
	/// </summary>
	private object databaseObject = null;
	private Type dbType = null;
	/// <summary>
	/// Shared by every call: invoke a method by name, with the default binder picking the overload
	/// that fits the argument types.
	/// </summary>
	static BindingFlags bFlags = BindingFlags.InvokeMethod;
	static Binder bType = Type.DefaultBinder;
	/// <summary>
	/// Static, so one object is held at a time across all wrappers in the process; a later
	/// CreateObject or ActivateObject replaces the reference, and only CloseObject releases one.
	/// </summary>
	private static object currentDBObj = null;
	
		public static object getCurrentObj(){
			return currentDBObj;
		}

	public P2Database()
	{
	}

	public P2Database(object dbObject)
	{
		databaseObject = dbObject;
		// The runtime type is read once here; dbObject must not be null or GetType throws.
		dbType = databaseObject.GetType();
	}

	#region Generic functions
	public P2DBBelbeno getInstance(string server, string port){
		// P2database instance is reused from the active connection at the calling end.
		object database = P2Server.getCurrentDB();	// this is required for DBM
		return new P2Database(database);
	}
	#endregion Generic functions


	public long GetStatus () 
	{	
		// A null argument array invokes the parameterless overload; the boxed result goes through
		// Convert.ToInt32 before widening to long, so a value beyond int range throws
		// OverflowException.
		object retVal = dbType.InvokeMember("GetStatus", bFlags, bType, databaseObject, null); 
		return Convert.ToInt32(retVal);
	}
	public void SetStatus (long status)
	{
		// Narrowed to int so the binder matches an int parameter; in the default unchecked
		// context, values beyond int range lose their high bits.
		object[] oStatus = { (int)status } ;
		dbType.InvokeMember("SetStatus", bFlags, bType, databaseObject, oStatus);
	}
	public string GetName ()
	{ 
		object retVal = dbType.InvokeMember("GetName", bFlags, bType, databaseObject, null);
		// ToString on a null result throws, so the target must return a value.
		return retVal.ToString();
	}
	public void SetName (string name)
	{ 
		object[] oName = { name } ;
		dbType.InvokeMember("SetName", bFlags, bType, databaseObject, oName);
	}
		public bool CreateObject (string pszClassName, string pszObjName ) 
		{ 
			object[] oParams = {pszClassName, pszObjName } ;
			// The returned object is kept in the shared static field; true means the target
			// returned a non-null object.
			currentDBObj = dbType.InvokeMember("CreateObject", bFlags, bType, databaseObject, oParams); 
			if (currentDBObj != null)
				return true;
			else
				return false;
		}
			
		public bool ActivateObject (string pszClassName, string pszObjName )
		{ 
			object[] oParams = {pszClassName, pszObjName } ;
			currentDBObj = dbType.InvokeMember("ActivateObject", bFlags, bType, databaseObject, oParams); 
			if (currentDBObj != null)
				return true;
			else
				return false;
		}

		public bool CloseObject () 
		{ 
			if (currentDBObj != null)
			{
				// Lowers the COM wrapper's reference count by one and clears the field; the held
				// object must be a COM object, or ReleaseComObject throws ArgumentException.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(currentDBObj);
				currentDBObj = null;
				return true;
			}
			else
			{
				return false;
			}
		}

	public  bool DbsSaveDb () 
	{ 
		object retVal = dbType.InvokeMember("DbsSaveDb", bFlags, bType, databaseObject, null);
		// Convert.ToBoolean accepts a bool or a number, with nonzero meaning true.
		return Convert.ToBoolean (retVal);
	}

	public string FlashStream (string pszStreamId ) 
	{ 
		object[] oParams = {pszStreamId } ;
		object retVal = dbType.InvokeMember("FlashStream", bFlags, bType, databaseObject, oParams);
		return retVal.ToString ();
	}

	public float ConvertValue (float fValue, string pszUOMClassName, string pszInType, string pszOutType ) 
	{ 
		object[] oParams = {fValue, pszUOMClassName, pszInType, pszOutType } ;
		object retVal = dbType.InvokeMember("ConvertValue", bFlags, bType, databaseObject, oParams);
		// The float goes in boxed, and the boxed result is converted back to float.
		return Convert.ToSingle (retVal);
	}

	public string GetUOMString (string pszUOMClass, string pszUOMType ) 
	{ 
		object[] oParams = { pszUOMClass, pszUOMType } ;
		object retVal = dbType.InvokeMember("GetUOMString", bFlags, bType, databaseObject, oParams);
		return retVal.ToString ();
	}

	public void BuildCompCalc ()
	{ 
		dbType.InvokeMember("BuildCompCalc", bFlags, bType, databaseObject, null);
	}

	public void BuildExecSequence () 
	{ 
		dbType.InvokeMember("BuildExecSequence", bFlags, bType, databaseObject, null);
	}

	public void BuildRefStreams () 
	{ 
		dbType.InvokeMember("BuildRefStreams", bFlags, bType, databaseObject, null);
	}

	public void BuildStreamCalc () 
	{ 
		dbType.InvokeMember("BuildStreamCalc", bFlags, bType, databaseObject, null);
	}

	public void BuildThermoCalc () 
	{ 
		dbType.InvokeMember("BuildThermoCalc", bFlags, bType, databaseObject, null);
	}

	public void CrossCheckControlUnitOps () 
	{ 
		dbType.InvokeMember("CrossCheckControlUnitOps", bFlags, bType, databaseObject, null);
	}
	public void CrossCheckSpecsVarys () 
	{ 
		dbType.InvokeMember("CrossCheckSpecsVarys", bFlags, bType, databaseObject, null);
	}

	public void CrossCheckUnitOps () 
	{ 
		dbType.InvokeMember("CrossCheckUnitOps", bFlags, bType, databaseObject, null);
	}

	public void DeleteObject (string pszObjClass, string pszObjName ) 
	{ 
		object[] oParams = {pszObjClass, pszObjName } ;
		dbType.InvokeMember("DeleteObject", bFlags, bType, databaseObject, oParams);
	}

	public void GenerateAssayComponents () 
	{ 
		dbType.InvokeMember("GenerateAssayComponents", bFlags, bType, databaseObject, null);
	}
	
	public long GetObjectCount (string pszClassName ) 
	{ 
		object[] oParams = {pszClassName } ;
		object retVal = dbType.InvokeMember("GetObjectCount", bFlags, bType, databaseObject, oParams);
		return Convert.ToInt32 (retVal);
	}

	public string GetObjectNames (string pszClassName, long lIndex ) 
	{ 
		// The index is narrowed to int, as in SetStatus, so the call matches an int-typed
		// parameter.
		object[] oParams = {pszClassName, (int)lIndex } ;
		object retVal = dbType.InvokeMember("GetObjectNames", bFlags, bType, databaseObject, oParams);
		return retVal.ToString ();
	}

	public void MiscChecks () 
	{ 
		dbType.InvokeMember("MiscChecks", bFlags, bType, databaseObject, null);
	}

	public bool ObjectExists (string pszClassName, string pszObjName ) 
	{ 
		object[] oParams = {pszClassName, pszObjName } ;
		object retVal = dbType.InvokeMember("ObjectExists", bFlags, bType, databaseObject, oParams);
		return Convert.ToBoolean (retVal);
	}

	public bool ObjectExistsInGroup (string pszClassName, string pszObjName ) 
	{ 
		object[] oParams = {pszClassName, pszObjName } ;
		object retVal = dbType.InvokeMember("ObjectExistsInGroup", bFlags, bType, databaseObject, oParams);
		return Convert.ToBoolean (retVal);
	}

	public void RenameObject (string pszClassName, string pszObjName, string pszNewName ) 
	{ 
		object[] oParams = {pszClassName, pszObjName, pszNewName } ;
		dbType.InvokeMember("RenameObject", bFlags, bType, databaseObject, oParams);
	}

	public void TowerMerge () 
	{ 
		dbType.InvokeMember("TowerMerge", bFlags, bType, databaseObject, null);
	}
	public bool CalculateStreamProps (string pszStreamId ) 
	{ 
		object[] oParams = {pszStreamId } ;
		object retVal = dbType.InvokeMember("CalculateStreamProps", bFlags, bType, databaseObject, oParams);
		return Convert.ToBoolean (retVal);
	}

	public bool CopyTrayToStream (string pszUnitId, long lTray, long lPhase, long lSubPhase, long lNetFlag, string pszStreamId ) 
	{ 
		// All four numeric arguments are narrowed to int so the call matches an int-typed
		// signature, e.g. tray 3 and phase 1 pass as ints 3 and 1.
		object[] oParams = {pszUnitId, (int)lTray, (int)lPhase, (int)lSubPhase, (int)lNetFlag, pszStreamId } ;
		object retVal = dbType.InvokeMember("CopyTrayToStream", bFlags, bType, databaseObject, oParams);
		return Convert.ToBoolean (retVal);
	}

	public long CheckData () 
	{ 
		object retVal = dbType.InvokeMember("CheckData", bFlags, bType, databaseObject, null);
		// Same narrowing as GetStatus: the code comes back through Convert.ToInt32, then widens to
		// long.
		return Convert.ToInt32 (retVal);
	}
	#endregion P2DBBelbeno					
}
}
