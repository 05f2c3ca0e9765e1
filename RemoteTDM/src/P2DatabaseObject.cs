/*
 * Wraps the database object reported by P2Database.getCurrentObj in a remotable class and forwards
 * each call by reflection to the same-named member on that object's runtime type. Arguments are
 * packed into object arrays, and long parameters are narrowed to int before the call. Integer
 * results come back through Convert.ToInt32 and are then widened to long. The unit count and size
 * are read as indexed properties instead of being invoked as methods.
 */
using System;
using P2DotNet;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
namespace RemoteTDM
{
	public class P2DatabaseObject : MarshalByRefObject, P2DBObjBelbeno
	{
        /// <summary>
        /// Shared by every instance; all forwarding methods except the two unit getters invoke with
        /// these flags.
        /// </summary>
        private static BindingFlags bFlags = BindingFlags.InvokeMethod;
        private static Binder bType = Type.DefaultBinder;
		#region P2DBObjBelbeno					
		private object databaseObject = null;
		private Type dbType = null;

		#region Generic funstions
		/// <summary>
		/// Builds a new wrapper on each call, around whatever object P2Database currently reports
		/// as current.
		/// </summary>
		public P2DBObjBelbeno getInstance(string server, string port){
			object dbObj = P2Database.getCurrentObj() ;
			P2DatabaseObject dbObject = new P2DatabaseObject(dbObj);
			Console.WriteLine("Created object: ");
			return dbObject;
		}
		#endregion Generic functions


		/// <summary>
		/// Leaves databaseObject and dbType null, so any forwarding call on an instance built this
		/// way throws until it is created through the one-argument constructor.
		/// </summary>
		public P2DatabaseObject()
		{
		}

		public P2DatabaseObject(object dbObject)
		{
			databaseObject = dbObject;
			// Cached once so each call resolves members against the wrapped object's actual type;
			// a null dbObject throws here.
			dbType = databaseObject.GetType();
		}

		public long GetStatus () 
		{
			object retVal = dbType.InvokeMember("GetStatus", bFlags, bType, databaseObject, null); 
			// Convert.ToInt32 throws if the returned value lies outside int range; for example, a
			// result of 5 is returned as 5L.
			return Convert.ToInt32(retVal);
		}
		public void SetStatus (long status)
		{
			// The target receives an int, so status must fit in int range.
			object[] oStatus = { (int)status } ;
			dbType.InvokeMember("SetStatus", bFlags, bType, databaseObject, oStatus);
		}
		public string GetName ()
		{ 
			object retVal = dbType.InvokeMember("GetName", bFlags, bType, databaseObject, null);
			// A null return from the target makes ToString throw.
			return retVal.ToString();
		}
		public void SetName (string name)
		{ 
			object[] oName = { name } ;
			dbType.InvokeMember("SetName", bFlags, bType, databaseObject, oName);
		}
		public void Commit (Boolean bFull )
		{ 
			object[] oParams = {bFull } ;
			dbType.InvokeMember("Commit", bFlags, bType, databaseObject, oParams);
		}

		public string GetAttributeUOM (string pszAttrName )
		{ 
			object[] oParams = {pszAttrName } ;
			object retVal = dbType.InvokeMember("GetAttributeUOM", bFlags, bType, databaseObject, oParams);
			return retVal.ToString ();
		}

		public void GetThermoDefaults () 
		{ 
			dbType.InvokeMember("GetThermoDefaults", bFlags, bType, databaseObject, null);
		}

		public object GetAttribute (string pszAttrName, int vIdx ) 
		{ 
			object[] oParams = {pszAttrName, vIdx } ;
			object retVal = dbType.InvokeMember("GetAttribute", bFlags, bType, databaseObject, oParams);
			return retVal;
		}

		public string GetAttributeDataType (string pszAttrName ) 
		{ 
			object[] oParams = {pszAttrName } ;
			object retVal = dbType.InvokeMember("GetAttributeDataType", bFlags, bType, databaseObject, oParams);
			return retVal.ToString ();
		}

		public long GetAttributeCount () 
		{ 
			object retVal = dbType.InvokeMember("GetAttributeCount", bFlags, bType, databaseObject, null);
			return Convert.ToInt32 (retVal);
		}

		public string GetAttributeSystemDataType (string pszAttrName )
		{ 
			object[] oParams = {pszAttrName } ;
			object retVal = dbType.InvokeMember("GetAttributeSystemDataType", bFlags, bType, databaseObject, oParams);
			return retVal.ToString ();
		}

		public void PopCopy () 
		{ 
			dbType.InvokeMember("PopCopy", bFlags, bType, databaseObject, null);
		}

		public void PullPrevCopy () 
		{ 
			dbType.InvokeMember("PullPrevCopy", bFlags, bType, databaseObject, null);
		}

		public void PushNewCopy () 
		{ 
			dbType.InvokeMember("PushNewCopy", bFlags, bType, databaseObject, null);
		}

		public void PutAttribute (System.Object vAttr, string pszAttrName, object vIdx) 
		{ 
			// The value, name and index are passed in this order; vIdx stays an object, so the
			// caller chooses its runtime type.
			object[] oParams = {vAttr, pszAttrName, vIdx } ;
			dbType.InvokeMember("PutAttribute", bFlags, bType, databaseObject, oParams);
		}

		public string GetAttributeName (long lIndex ) 
		{ 
			// The index is narrowed to int before the lookup.
			object[] oParams = {(int)lIndex } ;
			object retVal = dbType.InvokeMember("GetAttributeName", bFlags, bType, databaseObject, oParams);
			return retVal.ToString ();
		}

		public long GetUnitCount (string pszAttrName ) 
		{ 
			object[] oParams = {pszAttrName } ;
			// GetProperty with an argument array reads the indexed property UnitCount keyed by the
			// attribute name, in effect UnitCount[pszAttrName].
			object retVal = dbType.InvokeMember("UnitCount", BindingFlags.GetProperty, bType, databaseObject, oParams);
			return Convert.ToInt32 (retVal);
		}

		public long GetUnitSize (string pszAttrName) 
		{
			object[] oParams = {pszAttrName } ;
			// This reads UnitSize[pszAttrName] the same way the unit count is read.
			object retVal = dbType.InvokeMember("UnitSize", BindingFlags.GetProperty, bType, databaseObject, oParams);
			return Convert.ToInt32 (retVal);
		}
		#endregion P2DBObjBelbeno					
	}
}
