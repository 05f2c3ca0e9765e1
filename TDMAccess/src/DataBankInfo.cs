/*
 * Keeps a data bank's per-attribute metadata in parallel arrays indexed by attribute position,
 * plus bank-wide format, length and key type, all set by the constructor. The constructor turns
 * raw type codes into e_dataType values through setType. GetAllAttribDetailsForGUIDisplay hands
 * out copies of these arrays for display and appends an extra enum attribute when the bank type
 * starts with NRTL or UNIQUAC. The static helpers use the same prefix test to report that column's
 * name and list the parameters it converts.
 */
using System;
using System.Collections;

namespace TDMAccess
{
     public class DataBankInfo
    {
	    /// <summary>
	    /// The display copy copies exactly this many entries from each array, so every
	    /// per-attribute array must hold at least attrCount items or Array.Copy throws.
	    /// </summary>
	    int attrCount ;
	    string[] attrName ;
	    e_dataType [] dataType ;
	    short [] symmetricType  ;
	    short [] keyLength  ;
        short[] minKeyLength  ;
        short [] dataLength  ;
	    string[] uom ;
	    string[] attrDesc ;
	    short bankFormat;
	    short bankLength ;
	    short keyType;
	    /// <summary>
	    /// Maps attribute names to their enumeration tables; the display copy adds its own entry to
	    /// a clone of this table, keyed by the added attribute's name.
	    /// </summary>
	    Hashtable	enumCollection;
	    /// <summary>
	    /// The raw type codes as passed in, kept beside the translated dataType array at the same
	    /// indices.
	    /// </summary>
	    short[] internalType ;

	    #region public accessible data properties
	    public short BANKFORMAT
	    {
		    get
		    {
			    return bankFormat;
		    }
	    }
	    public short BANKLENGTH
	    {
		    get
		    {
			    return bankLength;
		    }
	    }
	    public int ATTRCOUNT
	    {
		    get  {
			    return attrCount ;
		    }
	    }

	    /// <summary>
	    /// These getters return the stored arrays themselves, so a caller that changes an element
	    /// changes this object's data.
	    /// </summary>
	    public string[] ATTRNAMES
	    {
		    get  {
			    return attrName ;
		    }
	    }

	    public string[] ATTRDESC
	    {
		    get  {
			    return attrDesc ;
		    }
	    }

	    public e_dataType[] DATATYPE
	    {
		    get  {
			    return dataType ;
		    }
	    }

	    public short[] SYMMETRICITYTYPE
	    {
		    get  {
			    return symmetricType ;
		    }
	    }

	    public short[] KEYLENGTH
	    {
		    get  {
			    return keyLength ;
		    }
	    }

        public short[] MINKEYLENGTH
	    {
		    get  {
			    return minKeyLength ;
		    }
	    }

        public short[] INTERNALTYPE
	    {
		    get  {
			    return internalType ;
		    }
	    }

	    public short[] DATALENGTH
	    {
		    get  {
			    return dataLength ;
		    }
	    }

	    public string[] UOM
	    {
		    get  {
			    return uom ;
		    }
	    }

	    public Hashtable ENUMNAMEVALUE
	    {
		    get  {
			    return enumCollection ;
		    }
	    }

	    public short KEYTYPE
	    {
		    get  {
			    return keyType ;
		    }
	    }

	    #endregion

	    /// <summary>
	    /// Leaves every array and the hashtable null, so the display copy would throw on an
	    /// instance built this way.
	    /// </summary>
	    public DataBankInfo(){}

	    public DataBankInfo (int attrCount,
		    string[] attrName,
		    short[] intType,
		    short[] dataLength,
		    string[] uom,
		    string[] attrDesc,
		    short[] symmType,
		    Hashtable enumCollection,
		    short[] keyLength,
            short[] minKeyLength,
		    short bankFormat,
		    short bankLength,
		    short keyType)
	    {

		    this.attrCount = attrCount ;
		    this.attrName = attrName ;
		    this.bankFormat = bankFormat;
		    this.bankLength = bankLength;
		    // Fills both dataType and internalType; a null intType throws here when its Length is
		    // read.
		    setType (intType);
		    symmetricType = symmType ;
		    this.dataLength = dataLength ;
		    this.uom = uom ;
		    this.attrDesc = attrDesc ;
		    this.enumCollection = enumCollection;
		    this.keyLength = keyLength ;
            this.minKeyLength = minKeyLength ;
		    this.keyType = keyType;


	    }

	    /// <summary>
	    /// Several names share a value with one of the four base members, so REAL, Double and
	    /// DOUBLE all equal DATATYPE_DOUBLE (1) and compare equal; ToString on such a value may
	    /// give any of its names.
	    /// </summary>
	    public enum e_dataType {DATATYPE_LONG=0, DATATYPE_DOUBLE, DATATYPE_CHARACTER, DATATYPE_ENUM,
		    // the names TDM's editor and regression use for them
		    DATATYPE_INTEGER = DATATYPE_LONG, BOOLEAN = DATATYPE_LONG, r = DATATYPE_LONG,
		    DOUBLE = DATATYPE_DOUBLE, REAL = DATATYPE_DOUBLE, Double = DATATYPE_DOUBLE, s = DATATYPE_DOUBLE,
		    DATATYPE_STRING = DATATYPE_CHARACTER, STRING = DATATYPE_CHARACTER, e_string = DATATYPE_CHARACTER, c = DATATYPE_CHARACTER,
		    ENUM = DATATYPE_ENUM, e = DATATYPE_ENUM} ;
	    public enum e_symType {SYM_NA =0, SYM_FULL, SYM_PART, SYM_NONE};

	    private void setType(short[] intType)
	    {
		    // A code that matches no case leaves its entry at the enum default 0, which reads as
		    // DATATYPE_LONG.
		    dataType  = new e_dataType [intType.Length] ;
		    internalType = intType;
		    for (int i=0; i< intType.Length; i++)
		    {
			    switch (intType[i])
			    {
				    case (short)BKP_DataType.BKP_LONG:
					    dataType [i] = e_dataType.DATATYPE_LONG ;
					    break ;
				    case (short)BKP_DataType.BKP_DOUBLE:
					    dataType [i] = e_dataType.DATATYPE_DOUBLE ;
					    break ;
				    case (short)BKP_DataType.BKP_CHARACTER:
					    dataType [i] = e_dataType.DATATYPE_CHARACTER ;
					    break ;
				    case (short)BKP_DataType.BKP_ENUMERATION:
					    dataType [i] = e_dataType.DATATYPE_ENUM ;
					    break ;
			    }
		    }
	    }

	    // This function is used to copy all the attrib details along with any user equations conversion properties
	    // before it is sent to GUI layer (DisplayAttribControl) for display
	    public bool GetAllAttribDetailsForGUIDisplay(string dbtype, short bankFormat, 
		    out int modAttrCount, out string[] modAttrName, out e_dataType[] modDataType, 
		    out short[] modDataLength, out string[] modUom, out string[] modAttrDesc, out Hashtable modEnumCollection)
	    {
		    // The prefix test is case-sensitive. For a match the copies have attrCount+1 entries:
		    // with 5 attributes, indices 0–4 are copies and index 5 is the added enum column of
		    // length 1 with an empty unit.
		    if(dbtype.StartsWith("NRTL") || dbtype.StartsWith("UNIQUAC"))
		    {
			    modAttrCount = attrCount+1;
			    modAttrName = new string[modAttrCount];
			    modDataType = new e_dataType[modAttrCount];
			    modDataLength = new short[modAttrCount];
			    modUom = new string[modAttrCount];
			    modAttrDesc = new string [modAttrCount];
			    Array.Copy (attrName, modAttrName, attrCount);
			    Array.Copy (dataType, modDataType, attrCount);
			    Array.Copy (dataLength, modDataLength, attrCount);
			    Array.Copy (uom, modUom, attrCount);
			    Array.Copy (attrDesc, modAttrDesc, attrCount);
			    // Clone is shallow, so the nested enum tables are shared with this object, but
			    // adding a new key touches only the copy.
			    modEnumCollection = (Hashtable) enumCollection.Clone();
			    modAttrName[modAttrCount-1] = "Equation UOMs";
			    modDataType[modAttrCount-1] = DataBankInfo.e_dataType.DATATYPE_ENUM;
			    modDataLength[modAttrCount-1] = 1;
			    modUom[modAttrCount-1] = "";
			    modAttrDesc[modAttrCount-1] = "Equation UOMs";

			    // Creating multistate for this new attribute at run time
			    Hashtable ht = new Hashtable();
			    ht.Add(0, "K");
			    // Add this uom enum if uom is not Si (yes for DSTW and No for Enhanced SoftInt format IDs)
			    if(bankFormat <= 1)
			    {
				    ht.Add(1, "kJ/kg-moles");
				    ht.Add(2, "kCal/kg-moles");
			    }
			    // Hashtable.Add throws if the collection already has an entry under "Equation
			    // UOMs".
			    modEnumCollection.Add(modAttrName[modAttrCount-1],ht);
			    return true;
		    }
		    else
		    {
			    // Other bank types get plain copies with the same count, and the false result
			    // tells the caller that no column was appended.
			    modAttrCount = attrCount;
			    modAttrName= new string[modAttrCount];
			    modDataType= new e_dataType[modAttrCount];
			    modDataLength= new short[modAttrCount];
			    modUom= new string[modAttrCount];
			    modAttrDesc= new string [modAttrCount];
			    Array.Copy (attrName, modAttrName, attrCount);
			    Array.Copy (dataType, modDataType, attrCount);
			    Array.Copy (dataLength, modDataLength, attrCount);
			    Array.Copy (uom, modUom, attrCount);
			    Array.Copy (attrDesc, modAttrDesc, attrCount);
			    modEnumCollection = (Hashtable) enumCollection.Clone();
			    return false;
		    }
	    }

	    // Function to check whether the supplied datbank type has the additional GUI column "Equation UOMs"
	    public static bool IsEqnUomGUIAttribExists(string bankType, out string eqnUomColNameText)
	    {
		    // The out text is set before the test, so callers get the column name even when the
		    // result is false.
		    eqnUomColNameText = "Equation UOMs";
		    if(bankType.StartsWith("NRTL") || bankType.StartsWith("UNIQUAC"))
			    return true;
		    else
			    return false;
	    }

	    // Function that returns an arraylist of the user equation data attribute names which are given the option of 
	    // entering their data conversion factors
	    public static System.Collections.ArrayList GetEqnUomConvParamList(string bankType)
	    {
		    // A bank type without the column gets an empty list, never null.
		    System.Collections.ArrayList convParamsList = new ArrayList();
		    string eqnUomColNameText;
		    if(IsEqnUomGUIAttribExists(bankType, out eqnUomColNameText))
		    {
			    // Only NRTL and UNIQUAC prefixes pass the test above, so anything reaching the
			    // else branch starts with UNIQUAC and gets eight names against NRTL's four.
			    if(bankType.StartsWith("NRTL"))
			    {
				    convParamsList.AddRange(new string[4]{"bij","bji","cij","cji"});
			    }
			    else
			    {// UNIQUAC
				    convParamsList.AddRange(new string[8]{"aij","aji","bij","bji","cij","cji","dij","dji"});
			    }
		    }

		    return convParamsList;
	    }

    }
}
