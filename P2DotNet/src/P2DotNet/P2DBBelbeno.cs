/*
 * Declares the contract for a database handle that getInstance obtains for a server and port. It
 * covers status and name accessors, and object creation, lookup, renaming and deletion by class
 * name. It also covers unit conversion and a set of build and cross-check steps that take no
 * arguments and return nothing.
 */
using System.Security.Permissions;

namespace P2DotNet
{
    /// <summary>
    /// P2DBIFace
    /// Summary description for P2DBBelbeno.
    /// </summary>
    public interface P2DBBelbeno
    {
         P2DBBelbeno getInstance(string server, string port);

        //IP2Database properties  
         long GetStatus();

         void SetStatus(long status);

         string GetName();

         void SetName(string name);

         bool CreateObject(string pszClassName, string pszObjName);

         bool ActivateObject(string pszClassName, string pszObjName);

         bool CloseObject();

         bool DbsSaveDb();

         string FlashStream(string pszStreamId);

         /// <summary>
         /// Works in single-precision float both ways, so converted values keep about seven
         /// significant digits.
         /// </summary>
         float ConvertValue(float fValue ,string pszUOMClassName ,string pszInType ,string pszOutType);

         string GetUOMString(string pszUOMClass, string pszUOMType);

         void BuildCompCalc();

         void BuildExecSequence();

         void BuildRefStreams();

         void BuildStreamCalc();

         void BuildThermoCalc();

         void CrossCheckControlUnitOps();

         void CrossCheckSpecsVarys();

         void CrossCheckUnitOps();

         void DeleteObject(string pszObjClass, string pszObjName);

         void GenerateAssayComponents();

         long GetObjectCount(string pszClassName);

         /// <summary>
         /// Takes a long index alongside GetObjectCount for the same class name; the interface sets
         /// no index base or range.
         /// </summary>
         string GetObjectNames(string pszClassName, long lIndex);

         void MiscChecks();

         bool ObjectExists(string pszClassName, string pszObjName);

         bool ObjectExistsInGroup(string pszClassName, string pszObjName);

         void RenameObject(string pszClassName, string pszObjName, string pszNewName);

         void TowerMerge();

         bool CalculateStreamProps(string pszStreamId);

         bool CopyTrayToStream(string pszUnitId, long lTray, long lPhase, long lSubPhase, long lNetFlag, string pszStreamId);

         /// <summary>
         /// Returns a long code, unlike the bool results of the object calls.
         /// </summary>
         long CheckData();

     }
}
