/*
 * Declares operations over libraries, databanks and components. They create and open libraries,
 * add and delete banks and components, read and write per-component property data, and move data
 * in and out as XML and binary records. Most lookups come in pairs that share the rest of their
 * signature: one takes a numeric component id and the other a component name. Results are mostly
 * untyped ArrayList or Hashtable values, so callers cast each element themselves. Several members
 * take or return raw pointers, so an implementation and any caller of those members must be
 * compiled with unsafe code enabled.
 */
using System.Runtime.CompilerServices;

using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;



using System.Security.Cryptography;

using System.Collections;
using System.Resources;

namespace RemoteTDM
{
    /// <summary>
    /// An implementing class must supply every member and overload here, including the unsafe
    /// pointer ones.
    /// </summary>
    public interface LMBelbeno
    {
        int assignCompID();
        /// <summary>
        /// UnmanagedType.U1 marshals the bool as a single byte instead of the four-byte default.
        /// The same attribute appears on every bool result and every scalar bool parameter in this
        /// interface.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool setClassPrimaryLib(string path);
        /// <summary>
        /// password travels with an int passType; addComponent and the import methods take the same
        /// pair.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool setPassword(string password, int passType);
        ArrayList getLibAccProtectionPwdDtls();
        int getCurrentLibraryType();
        int createClassLib(string path, string type);
        /// <summary>
        /// This overload takes a LibMaint pointer from the caller, while the next one takes only
        /// the bank type. getLibMaintObjectOfSrc returns the same pointer type, so its result fits
        /// here.
        /// </summary>
        unsafe ArrayList getDatabanks(LibMaint* tmpLibMaintObj, string dbType); 
        ArrayList getDatabanks(string dbType);

        short getBankFormat(string dbType, string dbName);

        /// <summary>
        /// The two getComponents overloads differ only by primaryFile: a call with four strings
        /// binds to the shorter one, and a call with five binds to this one.
        /// </summary>
        ArrayList getComponents(string dbType, string dbName, string primaryFile,
                                string progID, string pureID);

        ArrayList getComponents(string dbType, string dbName, string progID, string pureID);

        /// <summary>
        /// Each id/name pair here and below is resolved by the static type of the second argument.
        /// getComponentData(db, 5, p) binds to the id version, and getComponentData(db, "x", p)
        /// binds to the name version.
        /// </summary>
        ArrayList getComponentData(string dbName, int compId, string progID);

        ArrayList getComponentData(string dbName, string compName, string progID);

        ArrayList getBasicCompData(string dbName, int compId, string progID);

        ArrayList getBasicCompData(string dbName, string compName, string progID);

        /// <summary>
        /// The index parameter is spelled CorrIndx here and corrIndx in the name overload, which
        /// matters to callers that pass it as a named argument.
        /// </summary>
        ArrayList getTempDepCompData(string dbName, int compId, string progID, int CorrIndx);

        ArrayList getTempDepCompData(string dbName, string compName, string progID, int corrIndx);

        ArrayList getUnifacCompData(string dbName, int compId, string progID);

        ArrayList getUnifacCompData(string dbName, string compName, string progID);

        /// <summary>
        /// Unlike its neighbours, this lookup has only a name form and returns a single string.
        /// </summary>
        string getSmilesData(string dbankName, string compName, string progID);

        ArrayList getAlphaCompData(string dbName, int compId, string progID);

        ArrayList getAlphaCompData(string dbName, string compName, string progID);

        ArrayList getCostaldCompData(string dbName, int compId, string progID);

        ArrayList getCostaldCompData(string dbName, string compName, string progID);

        ArrayList getRackettCompData(string dbName, int compId, string progID, 
                                     string pureID);

        ArrayList getRackettCompData(string dbName, string compName, string progID,
                                     string pureID);

        /// <summary>
        /// compId is an array, so one call names several components. The ILMBankDef* argument has
        /// the same type that cleanUpResources takes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool setLibBankKeyData(string dbName, int[] compId, ILMBankDef* defPC);

        [return: MarshalAs(UnmanagedType.U1)]
        unsafe bool setLibBankKeyData(string dbName, string[] compName, ILMBankDef* defPC);

        /// <summary>
        /// Nothing in these signatures says which side frees the ILMBankDef* memory passed to the
        /// setLibBankKeyData overloads.
        /// </summary>
        unsafe void cleanUpResources(ILMBankDef* defPC);

        ArrayList getPropNameUoms(string strDbankType);

        /// <summary>
        /// The two setComponentData overloads take the values either as a double[] or as a
        /// string[,] with a separate strCount string.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool setComponentData(string path, string dbName, string dbType, string compName,
                              double[] data, string progID);

        [return: MarshalAs(UnmanagedType.U1)]
        bool setComponentData(string path, string dbName, string dbType, string compName,
                              string strCount, string[,] data, string progID);

        /// <summary>
        /// setCostaldData, setRackettData and setAlphaData all pass a bool[] named boolUpdate next
        /// to a string[,]. These bool arrays carry no MarshalAs attribute, unlike the scalar bools.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool setCostaldData(string path, string dbName, string dbType, string compName, 
                            bool[] boolUpdate, string[,] data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool setRackettData(string path, string dbName, string dbType, string compName, 
                            bool[] boolUpdate, string[,] data);

        [return: MarshalAs(UnmanagedType.U1)]
        bool setAlphaData(string path, string dbName, string dbType, string compName, 
                          bool[] boolUpdate, string[,] data, string[] propertyName, 
                          string progID);

        /// <summary>
        /// Takes a corrIndx like getTempDepCompData and clearTempDepData, but the values here come
        /// as a one-dimensional string[].
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool setTempDepData(string path, string dbName, string dbType, string compName, 
                            string[] data, string progID, int corrIndx);

        [return: MarshalAs(UnmanagedType.U1)]
        bool setUnifacCompData(string path, string dbName, string dbType, string compName, 
                          string grpCount, string[,] data, string progID);

        [return: MarshalAs(UnmanagedType.U1)]
        bool fillComponentData(string path, string dbName, string dbType, 
                               string compName, string progID);

        [return: MarshalAs(UnmanagedType.U1)]
        bool clearTempDepData(string path, string dbName, string dbType,
                              string compName, string progID, int corrIndx);
        
        /// <summary>
        /// Returns nothing, so a caller can learn of failure only through an exception.
        /// </summary>
        void createEmptyObject(string path, string dbName, string dbType, 
                               string[] compName);

        [return: MarshalAs(UnmanagedType.U1)]
        bool AddBank(string type, string name, short bankFormat);

        [return: MarshalAs(UnmanagedType.U1)]
        bool AddStructBankLink(string type, string gipBankname, 
                               string structBankNameLink);

        string GetStructBankLink(string type, string gipBankname);

        /// <summary>
        /// getCompName takes the id as a string, while getCompID returns an int. A round trip
        /// therefore needs a conversion, such as getCompID(f, n).ToString().
        /// </summary>
        ArrayList getCompName(string primaryFile, string compID);

        int getCompID(string primaryFile, string name);

        [return: MarshalAs(UnmanagedType.U1)]
        bool Delete(string type, string name, string compKey);

        /// <summary>
        /// Unlike Delete, which takes a single compKey, this takes an array of keys for one bank.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool DeleteBinary(string type, string name, string[] compKey);

        [return: MarshalAs(UnmanagedType.U1)]
        bool DeleteBank(string type, string name);

        [return: MarshalAs(UnmanagedType.U1)]
        bool addComponent(string primaryLib, string sourceDBName, string targetLibName,
                          string dBankName, string DBType, string compName, string progID,
                          string pass, int passType);

        [return: MarshalAs(UnmanagedType.U1)]
        bool addUserComponent(string targetLibName, string targetDBName, string DBType,
                              string compName, string aliasName, int casNum, 
                              int idNum, string formulaName, string progID);

        /// <summary>
        /// One overload closes through caller-supplied LibMaint and LibFile pointers, and the
        /// parameterless one takes no handles at all.
        /// </summary>
        unsafe void closeFiles(LibMaint* libMaintObj, LibFile* libFileObj);

        void closeFiles();

        /// <summary>
        /// log and isSplit are each marshalled as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool ExportBankToXML(string dbType, string dbName, string outPath,
                             [MarshalAs(UnmanagedType.U1)] bool log, [MarshalAs(UnmanagedType.U1)] bool isSplit);
        
        [return: MarshalAs(UnmanagedType.U1)]
        bool ExportLibraryToXML(string outPath, [MarshalAs(UnmanagedType.U1)] bool log);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ExportComponentToXML(string dbName, string compName, string outPath,
                                  [MarshalAs(UnmanagedType.U1)] bool log);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ImportDBankFromXML(string inpPath, string targetLibName, string progID,
                                string pass, int passType);

        /// <summary>
        /// The longer overload adds CmpId, typed as a string unlike the int ids elsewhere, and a
        /// phaseId of the same int type that setCompPhaseInfo takes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool ImportComponentFromXML(string inpPath, string targetLibName, string targetDBName,
                                    string progID, string pass, int passType, string CmpId, 
                                    int phaseId);

        [return: MarshalAs(UnmanagedType.U1)]
        bool ImportComponentFromXML(string inpPath, string targetLibName, string targetDBName,
                                    string progID, string pass, int passType);

        ArrayList getAllPureCompsFromPrimaryLib(string primaryFile, string pureID);

        Hashtable getBankTypeInfo(string dbType, string progID);

        /// <summary>
        /// attrName, attrType, length and keyLength are passed as separate arrays, together with
        /// the compName array and an explicit compSize count.
        /// </summary>
        ArrayList getBinaryData(string dbType, string dbName, string[] attrName, 
                                short[] attrType, short[] length, short[] keyLength, 
                                string compRef, string[] compName, int compSize);

        /// <summary>
        /// The four setBinaryData overloads differ by whether pos and length are given and by
        /// whether the value is an int or a double. C# picks an overload by the last argument's
        /// static type: 3 selects an int version and 3.0 a double version.
        /// </summary>
        void setBinaryData(string path, string dbName, string dbType, 
                           short [] keyLength, string [] compName, string attrName, 
                           int pos, int length, int d);
        void setBinaryData(string path, string dbName, string dbType, 
                           short [] keyLength, string [] compName, string attrName, 
                           int pos, int length, double d);

        void setBinaryData(string path, string dbName, string dbType, 
                           short[] keyLength, string[] compName, string attrName, double d);

        void setBinaryData(string path, string dbName, string dbType, 
                          short[] keyLength, string[] compName, string attrName, int d);

        /// <summary>
        /// srcComps and targetComps are parallel arrays, and sameLib is marshalled as one byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool pushDataFromSourceIntoTarget(string path, string password, int passType,
                                          int accessMode, string[] srcComps,
                                          string[] targetComps, string srcBankName, 
                                          string banktype, string targetBankName,
                                          [MarshalAs(UnmanagedType.U1)] bool sameLib);

        ArrayList getAllPureCompsInLib(string libLocation, [MarshalAs(UnmanagedType.U1)] bool isPrimaryFile, 
                                       string dbType, string progID);

        ArrayList getPureCompDataBanksInPrimaryLib(string path, string dbType);

        /// <summary>
        /// The phase comes back as a plain int, the same type setCompPhaseInfo accepts.
        /// </summary>
        int getCompPhaseInfo(string dbankName, string dbType, string aliasName, 
                             string progID);

        [return: MarshalAs(UnmanagedType.U1)]
        bool setCompPhaseInfo(string dbankName, string dbType, string aliasName, 
                              string progID, int phaseId);

        ArrayList getBinaryComponents(string dbType, string dbName, string primaryFile,
                                      string progID, string pureID);

        /// <summary>
        /// Takes only a numeric library id, with no path.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool isComponentInLocalLib(int libId);

        ArrayList getComponentsFromLocalLib(string dbName, ArrayList compIdList,
                                            ArrayList compNameInLocalLib, string pureID);

        ArrayList getCompsFromSystemLib(string primaryFile, ArrayList compIdList,
                                        string pureID);

        /// <summary>
        /// Returns a raw Key pointer, so only unsafe code can call this.
        /// </summary>
        unsafe Key* getKey(string[] comp, [MarshalAs(UnmanagedType.U1)] bool isAlias);

        /// <summary>
        /// The returned LibMaint pointer has the type that getDatabanks, getAllPureCompIdList and
        /// closeFiles accept.
        /// </summary>
        unsafe LibMaint* getLibMaintObjectOfSrc(string path, string password, int passType, 
                                                int accessMode, [MarshalAs(UnmanagedType.U1)] bool isGlobal);

        unsafe ArrayList getAllPureCompIdList(LibMaint* tmpLibMaintObj, string dbType,
                                              string dbName);

        [return: MarshalAs(UnmanagedType.U1)]
        bool CleanResources();

        /// <summary>
        /// isPrimaryLibrary is marshalled as one byte. GetAliasNameFromCMP takes a cmpFilePath of
        /// the same kind as this method's output path.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool CreateCMPFile(string libraryFilePath, string password,
                           [MarshalAs(UnmanagedType.U1)] bool isPrimaryLibrary, string Dbname, string cmpFilePath);

        void CreateSupportFiles();

        /// <summary>
        /// filterValueList is an untyped ArrayList matched against filterField.
        /// </summary>
        string GetAliasNameFromCMP(string cmpFilePath, string filterField,
                                   ArrayList filterValueList);

        ArrayList GetCompIdAliasFromCasn(string casNumber);

        ArrayList GetLMBankTypeList();

        string CallMTGUIPetroTab(string primFileRegName);

        ArrayList GetPetroCompNameNBP();

        /// <summary>
        /// petroNameList, aliasNameList and compNameList are passed as separate untyped lists.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        bool SavePetroDataIntoDB(string userLibPath, string password, string databank,
                                 string primLibPath, ArrayList petroNameList, 
                                 ArrayList aliasNameList, ArrayList compNameList);
        [return: MarshalAs(UnmanagedType.U1)]
        bool ReleasePetroCase();

        [return: MarshalAs(UnmanagedType.U1)]
        bool IsValidFormula(string formula);
                        
        string GetImportError();

        ArrayList getUnifGIPGroupijDetails(string dbType, string dbName);

        ArrayList getUnifSubGroupDetails(string dbType, string dbName);

        /// <summary>
        /// Returns nothing and takes an untyped ArrayList of file entries.
        /// </summary>
        void setRegSysLibFiles(ArrayList regSysLibFiles);
    }
}
