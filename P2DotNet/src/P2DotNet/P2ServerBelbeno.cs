/*
 * Declares the server contract: status, debug level, message count and INI file accessors,
 * database creation, opening, closing, import, export and calculation calls, and lookups of
 * classes, groups and messages by long index.
 */
namespace P2DotNet
{
    /// <summary>
    /// P2ServerBelbeno
    /// Summary description for P2ServerBelbeno.
    /// </summary>
    public interface P2ServerBelbeno
    {

         P2ServerBelbeno getInstance(string server, string port);

        //IP2Server properties
         long GetStatus();

         void SetStatus(long status);

         long GetDebugLevel();

         void SetDebugLevel(long dLevel);

         long GetMsgCount();

         void SetMsgCount(long mCount);

         string GetINIFile();

         void SetINIFile(string iniFile);

        //IP2Server functions
         void Initialize();

         bool NewDatabase(string przFile);

         long DbsGetClassId(string przClassName);

         /// <summary>
         /// Takes a long class id, the same type that DbsGetClassId returns.
         /// </summary>
         long DbsGetAttrId(long lClassId, string przAttrName);

         bool OpenDatabase(string przDbName);

         bool CloseDatabase(string przDbName_NoFileExtn);

         long GetClassCount();

         void ClearMsgs();

         string GetClassNames(long lIndex);

         long GetGroupClassCount(string GroupName);

         /// <summary>
         /// Takes a group name and a long index alongside GetGroupClassCount for the same group
         /// name.
         /// </summary>
         string GetGroupClassNames(string GroupName, long lIndex);

         long GetGroupCount();

         string GetGroupNames(long lIndex);

         long RunCalcs(string pszDbName);

         void Unload();

         long Import(string psDbName);

         long GenerateReport(string psDbName);

         long Export(string psDbName, string psKWFile);

         /// <summary>
         /// Message text, severity and code are each fetched by the same long index, alongside
         /// GetMsgCount.
         /// </summary>
         string GetMsgText(long lIndex);

         long GetMsgSeverity(long lIndex);

         long GetMsgCode(long lIndex);

         string GetPrzTempPath();
    }
}
