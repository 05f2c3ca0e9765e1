using System;
using Microsoft.Win32;
using System.Collections;

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum ePhaseName
{
    [System.Xml.Serialization.XmlEnumAttribute("Crystal 5")]
    Crystal5,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal 4")]
    Crystal4,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal 3")]
    Crystal3,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal 2")]
    Crystal2,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal 1")]
    Crystal1,
    Crystal,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal of unknown type")]
    Crystalofunknowntype,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal of intercomponent compound 1")]
    Crystalofintercomponentcompound1,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal of intercomponent compound 2")]
    Crystalofintercomponentcompound2,
    [System.Xml.Serialization.XmlEnumAttribute("Crystal of intercomponent compound 3")]
    Crystalofintercomponentcompound3,
    [System.Xml.Serialization.XmlEnumAttribute("Metastable crystal")]
    Metastablecrystal,
    Glass,
    [System.Xml.Serialization.XmlEnumAttribute("Smectic liquid crystal")]
    Smecticliquidcrystal,
    [System.Xml.Serialization.XmlEnumAttribute("Smectic liquid crystal 1")]
    Smecticliquidcrystal1,
    [System.Xml.Serialization.XmlEnumAttribute("Smectic liquid crystal 2")]
    Smecticliquidcrystal2,
    [System.Xml.Serialization.XmlEnumAttribute("Nematic liquid crystal")]
    Nematicliquidcrystal,
    [System.Xml.Serialization.XmlEnumAttribute("Nematic liquid crystal 1")]
    Nematicliquidcrystal1,
    [System.Xml.Serialization.XmlEnumAttribute("Nematic liquid crystal 2")]
    Nematicliquidcrystal2,
    [System.Xml.Serialization.XmlEnumAttribute("Cholesteric liquid crystal")]
    Cholestericliquidcrystal,
    [System.Xml.Serialization.XmlEnumAttribute("Liquid crystal of unknown type")]
    Liquidcrystalofunknowntype,
    Liquid,
    [System.Xml.Serialization.XmlEnumAttribute("Liquid mixture 1")]
    Liquidmixture1,
    [System.Xml.Serialization.XmlEnumAttribute("Liquid mixture 2")]
    Liquidmixture2,
    [System.Xml.Serialization.XmlEnumAttribute("Liquid mixture 3")]
    Liquidmixture3,
    [System.Xml.Serialization.XmlEnumAttribute("Solution 1")]
    Solution1,
    [System.Xml.Serialization.XmlEnumAttribute("Solution 2")]
    Solution2,
    [System.Xml.Serialization.XmlEnumAttribute("Solution 3")]
    Solution3,
    [System.Xml.Serialization.XmlEnumAttribute("Fluid (supercritical or subcritical phases)")]
    Fluidsupercriticalorsubcriticalphases,
    [System.Xml.Serialization.XmlEnumAttribute("Ideal gas")]
    Idealgas,
    Gas,
    [System.Xml.Serialization.XmlEnumAttribute("Air at 1 atmosphere")]
    Airat1atmosphere,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum ePresentation
{
    
    [System.Xml.Serialization.XmlEnumAttribute("Direct value, X")]
    DirectvalueX,
    
    [System.Xml.Serialization.XmlEnumAttribute("Difference between upper and lower temperature, X(T2)-X(T1)")]
    DifferencebetweenupperandlowertemperatureXT2XT1,
    
    [System.Xml.Serialization.XmlEnumAttribute("Difference between upper and lower pressure, X(P2)-X(P1)")]
    DifferencebetweenupperandlowerpressureXP2XP1,
    
    [System.Xml.Serialization.XmlEnumAttribute("Mean between upper and lower temperature, [X(T2)+X(T1)]/2")]
    MeanbetweenupperandlowertemperatureXT2XT12,
    
    [System.Xml.Serialization.XmlEnumAttribute("Difference with the reference state, X-X(REF)")]
    DifferencewiththereferencestateXXREF,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ratio with the reference state, X/X(REF)")]
    RatiowiththereferencestateXXREF,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ratio of difference with the reference state to the reference state, [X-X" +
        "(REF)]/X(REF)")]
    RatioofdifferencewiththereferencestatetothereferencestateXXREFXREF,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum ePurifMethod
{
    
    [System.Xml.Serialization.XmlEnumAttribute("Impurity adsorption")]
    Impurityadsorption,
    
    [System.Xml.Serialization.XmlEnumAttribute("Vacuum degasification")]
    Vacuumdegasification,
    
    [System.Xml.Serialization.XmlEnumAttribute("Chemical reagent treatment")]
    Chemicalreagenttreatment,
    
    [System.Xml.Serialization.XmlEnumAttribute("Crystallization from melt")]
    Crystallizationfrommelt,
    
    [System.Xml.Serialization.XmlEnumAttribute("Crystallization from solution")]
    Crystallizationfromsolution,
    
    [System.Xml.Serialization.XmlEnumAttribute("Liquid chromatography")]
    Liquidchromatography,
    
    [System.Xml.Serialization.XmlEnumAttribute("Dried with chemical reagent")]
    Driedwithchemicalreagent,
    
    [System.Xml.Serialization.XmlEnumAttribute("Dried in a desiccator")]
    Driedinadesiccator,
    
    [System.Xml.Serialization.XmlEnumAttribute("Dried by oven heating")]
    Driedbyovenheating,
    
    [System.Xml.Serialization.XmlEnumAttribute("Dried by vacuum heating")]
    Driedbyvacuumheating,
    
    [System.Xml.Serialization.XmlEnumAttribute("De-gassed by boiling or ultrasonically")]
    Degassedbyboilingorultrasonically,
    
    [System.Xml.Serialization.XmlEnumAttribute("De-gassed by evacuation")]
    Degassedbyevacuation,
    
    [System.Xml.Serialization.XmlEnumAttribute("De-gassed by freezing and melting in vacuum")]
    Degassedbyfreezingandmeltinginvacuum,
    
    [System.Xml.Serialization.XmlEnumAttribute("Fractional crystallization")]
    Fractionalcrystallization,
    
    [System.Xml.Serialization.XmlEnumAttribute("Fractional distillation")]
    Fractionaldistillation,
    
    [System.Xml.Serialization.XmlEnumAttribute("Molecular sieve treatment")]
    Molecularsievetreatment,
    
    Unspecified,
    
    [System.Xml.Serialization.XmlEnumAttribute("Preparative gas chromatography")]
    Preparativegaschromatography,
    
    Sublimation,
    
    [System.Xml.Serialization.XmlEnumAttribute("Steam distillation")]
    Steamdistillation,
    
    [System.Xml.Serialization.XmlEnumAttribute("Solvent extraction")]
    Solventextraction,
    
    [System.Xml.Serialization.XmlEnumAttribute("Salting out of solution")]
    Saltingoutofsolution,
    
    [System.Xml.Serialization.XmlEnumAttribute("Zone refining")]
    Zonerefining,
    
    Other,
    
    [System.Xml.Serialization.XmlEnumAttribute("None used")]
    Noneused,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum ePurityAnalMethod
{
    
    [System.Xml.Serialization.XmlEnumAttribute("Chemical analysis")]
    Chemicalanalysis,
    
    [System.Xml.Serialization.XmlEnumAttribute("Difference between bubble and dew temperatures")]
    Differencebetweenbubbleanddewtemperatures,
    
    Density,
    
    DSC,
    
    Estimation,
    
    [System.Xml.Serialization.XmlEnumAttribute("Gas chromatography")]
    Gaschromatography,
    
    [System.Xml.Serialization.XmlEnumAttribute("Fraction melting in an adiabatic calorimeter")]
    Fractionmeltinginanadiabaticcalorimeter,
    
    [System.Xml.Serialization.XmlEnumAttribute("Mass spectrometry")]
    Massspectrometry,
    
    [System.Xml.Serialization.XmlEnumAttribute("NMR (proton)")]
    NMRproton,
    
    [System.Xml.Serialization.XmlEnumAttribute("NMR (other)")]
    NMRother,
    
    [System.Xml.Serialization.XmlEnumAttribute("Not known")]
    Notknown,
    
    Spectroscopy,
    
    [System.Xml.Serialization.XmlEnumAttribute("Thermal analysis using temperature-time measurement")]
    Thermalanalysisusingtemperaturetimemeasurement,
    
    [System.Xml.Serialization.XmlEnumAttribute("Acid-base titration")]
    Acidbasetitration,
    
    [System.Xml.Serialization.XmlEnumAttribute("Other types of titration")]
    Othertypesoftitration,
    
    [System.Xml.Serialization.XmlEnumAttribute("Mass loss on drying")]
    Masslossondrying,
    
    [System.Xml.Serialization.XmlEnumAttribute("Karl Fischer titration")]
    KarlFischertitration,
    
    HPLC,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ion chromatography")]
    Ionchromatography,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ion-selective electrode")]
    Ionselectiveelectrode,
    
    [System.Xml.Serialization.XmlEnumAttribute("CO2 yield in combustion products")]
    CO2yieldincombustionproducts,
    
    Other,
    
    [System.Xml.Serialization.XmlEnumAttribute("Estimated by the compiler")]
    Estimatedbythecompiler,
    
    [System.Xml.Serialization.XmlEnumAttribute("Stated by supplier")]
    Statedbysupplier,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum eRefStateType
{
    
    [System.Xml.Serialization.XmlEnumAttribute("Reference phase with the same composition at fixed temperature and pressu" +
        "re")]
    Referencephasewiththesamecompositionatfixedtemperatureandpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Reference phase with the same composition, temperature and pressure")]
    Referencephasewiththesamecompositiontemperatureandpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Reference phase at fixed temperature and the same pressure")]
    Referencephaseatfixedtemperatureandthesamepressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Reference phase at the same temperature and fixed pressure")]
    Referencephaseatthesametemperatureandfixedpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ideal gas at the same amount density, temperature, and composition")]
    Idealgasatthesameamountdensitytemperatureandcomposition,
    
    [System.Xml.Serialization.XmlEnumAttribute("Ideal mixture of pure fluid components at the same amount density, temper" +
        "ature, and composition")]
    Idealmixtureofpurefluidcomponentsatthesameamountdensitytemperatureandcomposition,
    
    [System.Xml.Serialization.XmlEnumAttribute("Phase in equilibrium with primary phase at the same temperature and press" +
        "ure")]
    Phaseinequilibriumwithprimaryphaseatthesametemperatureandpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Pure components in the same proportion at the same temperature and pressu" +
        "re")]
    Purecomponentsinthesameproportionatthesametemperatureandpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Pure solvent at the temperature of the same phase equilibrium")]
    Puresolventatthetemperatureofthesamephaseequilibrium,
    
    [System.Xml.Serialization.XmlEnumAttribute("Pure solvent at the same temperature and pressure")]
    Puresolventatthesametemperatureandpressure,
    
    [System.Xml.Serialization.XmlEnumAttribute("Pure solute at the same temperature and pressure")]
    Puresoluteatthesametemperatureandpressure,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum eSampleSource
{
    
    [System.Xml.Serialization.XmlEnumAttribute("Commercial source")]
    Commercialsource,
    
    [System.Xml.Serialization.XmlEnumAttribute("Synthesized by the authors")]
    Synthesizedbytheauthors,
    
    [System.Xml.Serialization.XmlEnumAttribute("Synthesized by others")]
    Synthesizedbyothers,
    
    [System.Xml.Serialization.XmlEnumAttribute("Standard Reference Material (SRM)")]
    StandardReferenceMaterialSRM,
    
    [System.Xml.Serialization.XmlEnumAttribute("Isolated from a natural product")]
    Isolatedfromanaturalproduct,
    
    [System.Xml.Serialization.XmlEnumAttribute("Not stated in the document")]
    Notstatedinthedocument,
    
    [System.Xml.Serialization.XmlEnumAttribute("No sample used")]
    Nosampleused,
}

[System.SerializableAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
public enum eSampleStatus
{
    
    unknown,
    
    notDescribed,
    
    previousPaper,
    
    noSample,
}

namespace TDMAccess
{
    #region Structs

    public struct DSDataType2VarMap
    {
        public int dataType;
        public int var;
    };

    public struct DSDataTypeInfo
    {
        public int _enum;
        public int allowIso;
        public int reqNCmp;
        public int reqNVar;
        public int[] reqVar;
        public string name;
        public string desc;
    };

    public struct DSVarInfo
    {
        public int _enum;
        public int isNComp;
        public string name;
        public string dim;
        public string desc;
        public int hasBasis;
        public Double lowBound;
        public Double upBound;
    };

    public struct DipprTDMCorrIdxMap
    {
        public Int64 dipprEqnNo;
        public Int64 tdmEqnNo;
        [System.Xml.Serialization.XmlArrayItem("Property")]
        public string[] unSupportedProp;
        [System.Xml.Serialization.XmlArrayItem("Property")]
        public string[] transformationReqProp;
    }

    //This structure contains the structure of the columns of the
    //dataTable for a particular dataset being selected.
    //Each selected dataset has a DataTableStructure associated with it.
    //Each column in the datatable corresponds to a selected property(variable).
    //This structure contains all the information of a property(variable) required
    //by the property utility module
    [System.Xml.Serialization.XmlRoot("DataColInformation")]
    public struct DataTableColInfo
    {
        [System.Xml.Serialization.XmlIgnore]
        public int _enum;
        [System.Xml.Serialization.XmlIgnore]
        public string name;		// Variable name
        [System.Xml.Serialization.XmlIgnore]
        public string dim;		// Variable dimension
        [System.Xml.Serialization.XmlIgnore]
        public string uom;		// Variable units of measure
        [System.Xml.Serialization.XmlIgnore]
        public string desc;		// Variable description
        [System.Xml.Serialization.XmlIgnore]
        public string cmp1;		// Variable component 1
        [System.Xml.Serialization.XmlIgnore]
        public string cmp2;		// Variable component 2
        [System.Xml.Serialization.XmlIgnore]
        public Double defUncert;	// DOL1018_CR: New member variable added to store default uncertainty
        [System.Xml.Serialization.XmlIgnore]
        public int defUncertBasis;// DOL1018_CR: New member variable added to store default uncertainty basis
        [System.Xml.Serialization.XmlIgnore]
        public Boolean tblGenVary;	// Does this variable vary over a range of values?
        [System.Xml.Serialization.XmlIgnore]
        public e_DSGENVARTYPE e_tblGenVarType;	// Generation Method
        [System.Xml.Serialization.XmlIgnore]
        public double tblGenBeg;	//	Generation value start
        [System.Xml.Serialization.XmlIgnore]
        public double tblGenEnd;	// Generation value end
        [System.Xml.Serialization.XmlIgnore]
        public Boolean tblGenDoIncr;	// Does the independent variable vary linearly?
        [System.Xml.Serialization.XmlIgnore]
        public double tblGenIncr;		// Generation value increment
        [System.Xml.Serialization.XmlIgnore]
        public int tblGenPoints;	// Number of points in generation range
        [System.Xml.Serialization.XmlIgnore]
        public string tblGenUom;	// Unit of measure of generated variable
    }

    public struct UOMProperty
    {
        public string dispName;
        public string propClass;
        public string Uom;
    }

    #endregion

    #region Enums

    public enum e_CalcOptionMode
    {
        PREDEFOPTION = 0,
        NORMAL
    };

    public enum e_DSGENVARTYPE
    {
        NOENTRY_DSGENVARTYPE = 0,
        DSGENVARTYPE_OUTPUT,
        DSGENVARTYPE_VARY,
        DSGENVARTYPE_FIX
    };

    public enum e_DSISO
    {
        NOENTRY_DSISO = -1,
        DSISO_NONE = 0,
        DSISO_T,
        DSISO_P,
        DSISO_BOTH,
        DSISO_LAST
    };

    public enum e_DSTABPAGE
    {
        NONE = -1,
        DATASETUP,
        DATABLE,
        DATAGENERATION,
        ALL,
        // Names the regression controls use: the data set tab pages (and what a page reads),
        // and a data set shown from a scenario.
        SCENARIO,
        e_DataSetup = DATASETUP, E_TB_DSSETUP = DATASETUP,
        e_DataTable = DATABLE, E_TB_DATA = DATABLE, e_DSGRID = DATABLE, UNIT_TAB = DATABLE,
        e_TableGen = DATAGENERATION, E_TB_DATAGEN = DATAGENERATION,
        DATAINPUT = ALL
    };

    //Base variable index into the fixedPropertyGroup[FIXED_REACTION_PROP_LISTS]
    //For simplifying reference
    public enum e_ReactionFixedPropIndex
    {
        HFORMSTD = 0
    };

    //Enum to tell the logarithm basis in pure components tables
    public enum e_logBasis
    {
        NONE = -1,
        LN = 1,
        LOG
    };

    //Enum to tell status of data sets and component lists at associate compile time                            
    public enum e_statusID
    {
        DS_SELVARS = 0,
        DS_COMPLIST,
        // Names the data set control uses; it shows DATA_TYPE_AVAIL's status on the components
        // list and COMPS_AVAIL's on the variables list.
        DATA_TYPE_AVAIL = DS_COMPLIST, COMPS_AVAIL = DS_SELVARS,
        E_DATASTATUS = DS_SELVARS, E_MODELSTATUS = DS_COMPLIST
    };

    //to indicate the present status of data sets 
    public enum e_status
    {
        YES = 0,
        NO,
        UNKNOWN,
        S_OK = YES, E_OK = YES, S_ERROR = NO
    };

    //to specify the database type to filter in databank selection form
    public enum e_BankCategory
    {
        ALL_EXCEPT_UNIFAC = 0,
        UNARY,
        BINARY,
        UNIFAC,
        pureComponent = UNARY, PURECOMP = UNARY, kij = BINARY, group = UNIFAC,
        PURECOMP_BINARY = ALL_EXCEPT_UNIFAC
    };

    //Enum representing the temperature region as per DIPPR-TDM correlation validity
    // Check NewTDM documentation to see the need of this enum
    public enum e_TempRegion
    {
        Temp_Undefined = 0,		// Temperature is either -1, undefined),outside decarb limit or 
        // else negative
        Temp_LT_CorrMinTemp,	// Temperature < Correlations Min Temperature
        Temp_Between_CorrMinMaxTemp,	// Temperature is between Correlations Min and Max temps
        Temp_Between_CorrMaxTempTc,	// Temperature is between Correlations Max Temp and Tc
        Temp_GT_Tc,					// Temperature is >= Tc
    };

    public enum e_keyType
    {
        KEY_COMPONENT = 0,
        KEY_NUMERIC,
        KEY_CHARACTER
    };

    #endregion

    #region Database Interface

    public interface ITDM
    {
        //Gets names of data banks
        string[] getDataBanks(string strLogicalPath, string strDbankType, string strFilePath, int AccessMode);

        //Gets components for a specified data bank
        System.Collections.ArrayList getComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, out System.Collections.ArrayList alias, out System.Collections.ArrayList formula);

        //Gets components for a specified data bank
        System.Collections.ArrayList getComponents(string strLogicalPath, string strDbName, string strDbankType, bool allAlias, string primaryFile, out System.Collections.ArrayList alias, out System.Collections.ArrayList formula, out System.Collections.ArrayList componentType, out System.Collections.ArrayList systemCompId, out int missingCmps);

        //Gets components for a data bank
        System.Collections.ArrayList getComponents(string strLogicalPath, string strDbName, bool allAlias, string primaryFile, out System.Collections.ArrayList alias, out System.Collections.ArrayList formula, out System.Collections.ArrayList componentType, out System.Collections.ArrayList systemCompId);

        //Gets data of a pure component in my databank
        //Defines
        //Component to which data is required
        //dbankName 
        //dbType
        //propertyType
        //return the integer
        int getPureComponentData(string dbankName, string dbType, int propertyType, string compName, out object propertyData);

        //Overloading getPureData with corrIndx.
        int getPureComponentData(string dbankName, string dbType, int propertyType, int corrIndx, string compName, out object propertyData);

        //Gets data of a binary component in my databank
        //Defines
        //Component1 and Component2 to which data is required
        //dbankName 
        //dbType
        //propertyname
        //compRef
        int getBinaryData(string dbankName, string strDbankType, string compRef, string[] compName, out object propertyData);

        //Gets data of a pure component in my databank, for all properties defined in Esc_Enum
        //Defines
        //Component to which data is required
        //dbankName 
        //dbType
        //propertyType
        //return the integer
        //This version is there for use when the component id in the database is known
        int getPureComponentData(string dbankName, string dbType, int propertyType, int compId, out object propertyData);

        //Overloading. added corrIndx and compId

        int getPureComponentData(string dbankName, string dbType, int propertyType, int corrIndx, int compId, out object propertyData);

        //Sets data of a pure component in any pure component databank
        int setPureCompData(string strLogicalPath, string dbankName,
            string strDbankType, int propertyType, string compName,
            object propertyData);

        //Overloading to set corrIndex
        int setPureCompData(string strLogicalPath, string dbankName,
            string strDbankType, int propertyType, string compName,
            object propertyData, int corrIndex);

        //Sets data of a binary component in any binary databank
        int setBinaryData(string strLogicalPath, string dbankName,
            string strDbankType, string compName1, string compName2,
            string propertyName, double data);

        //Sets data of an interaction parameters array in any binary databank
        int setBinaryData(string strLogicalPath, string dbankName,
            string strDbankType, string compName1, string compName2,
            string propertyName, int pos, int length, double data);

        //Sets data of a binary component in any binary databank
        int setBinaryData(string strLogicalPath, string dbankName,
            string strDbankType, string compName1, string compName2,
            string propertyName, int data);

        //Sets data of an interaction parameters array in any binary databank
        int setBinaryData(string strLogicalPath, string dbankName,
            string strDbankType, string compName1, string compName2,
            string propertyName, int pos, int length, int data);

        //Gets data of a pure component in my databank, for all properties defined in TDMXMLDatabase
        //Defines
        //Component to which data is required
        //dbName databank name
        //return the collection
        System.Collections.ArrayList GetAllTempDepPropertyData(string dbName, string aliasName);

        // Sets the databank passwords if the appropriate components are accessible
        // enum (1 = pure,    2 = binary, 3 = mixture, 4 = reaction
        bool setPassword(string password, int passType);

        //Method to get the description of all formats of a particular type of multiple bank
        //Currently this is only needed for reaction databank formats. this is implemented to 
        //get all descriptions of reaction formats
        void getMultipleBankFormatDescription(string dataBankType, out int numBankFormats,
            out string[] bankFormatDesc);
    }

    #endregion
}
