/*
 * Declares the contract for one database object: status and name, attributes read and written by
 * name and index with their unit and data-type strings, and copy push, pop and pull calls.
 */
namespace P2DotNet
{
	/// <summary>
	/// P2DBObjBelbeNo
	/// Summary description for P2DBObjBelbeno.
	/// </summary>
	public interface P2DBObjBelbeno
	{
        P2DBObjBelbeno getInstance(string server, string port);
        //IP2DBObj Properties
         long GetStatus();
         void SetStatus(long status);

         string GetName();
         void SetName(string name);

        // IP2DBObject functions
         void Commit(bool bFull);

         string GetAttributeUOM(string pszAttrName);

         void GetThermoDefaults();

         object GetAttribute(string pszAttrName, int vIdx);

         string GetAttributeDataType(string pszAttrName);

         long GetAttributeCount();

         string GetAttributeSystemDataType(string pszAttrName);

         void PopCopy();

         void PullPrevCopy();

         void PushNewCopy();

         /// <summary>
         /// Takes its index as object while GetAttribute takes an int, so an int passed here is
         /// boxed.
         /// </summary>
         void PutAttribute(object vAttr, string pszAttrName, object vIdx);

         string GetAttributeName(long lIndex);

         long GetUnitCount(string pszAttrName);

         long GetUnitSize(string pszAttrName);
	}
}
