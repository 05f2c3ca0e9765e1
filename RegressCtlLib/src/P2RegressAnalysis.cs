/*
 * Holds the inputs, settings and results of one regression analysis as private fields, each
 * reached through a public property whose getter returns the field and whose setter stores the
 * given value as is. No member computes, converts, validates or cross-checks anything, so a count
 * such as NumOfEstimParams and an array such as EstimParam can disagree and nothing here notices.
 * The class declares no constructor, so ints and doubles start at 0 and strings, arrays and UOM
 * references start at null until assigned. Array and UOM properties pass the stored reference in
 * and out, so every holder of that reference shares the same state.
 */
namespace RegressCtlLib
{
    public class P2RegressAnalysis
    {
        // Private member variables

        private string m_AnalysisID;
        private string m_Description;
        /// <summary>
        /// Counters are plain ints with no range checks. They are 0 before anything is assigned,
        /// and negative or very large values are stored exactly as given. Nothing in this class
        /// reads them, so whether a count matches the length of a related array is not checked
        /// here.
        /// </summary>
        private int m_NumOfDataSets;
        private int m_NumOfRawDataRows;
        private int m_NumOfNonPureData;

        private int m_NumOfComponents;
        /// <summary>
        /// m_NumOfCompsInAnalysis is kept apart from m_NumOfComponents. Neither is derived from the
        /// other, so setting one leaves the other unchanged.
        /// </summary>
        private int m_NumOfCompsInAnalysis;

        /// <summary>
        /// m_MinDataRowsSatisfied is an int rather than a bool, so any integer is stored, not just
        /// 0 and 1. A new object reports 0.
        /// </summary>
        private int   m_MinDataRowsSatisfied;
        private int   m_CorrelationNum;
        private string m_CorrelationComp;
        private string m_ModelLabel;
        private int   m_PhaseForParamSet1;
        private int   m_PhaseForParamSet2;

        /// <summary>
        /// m_ThermoMethodNum is a string, while the neighbouring method fields are ints. Nothing
        /// converts between them, so changing one does not update the others. Its default is null,
        /// not an empty string.
        /// </summary>
        private string m_ThermoMethodNum;
        private int    m_KVThermoMethod;
        private int    m_ThermoMethod;
        private int    m_NumLiqPhases;
        private int    m_VLLEThermoMeth;
        private int    m_HMixMethod;

        private int  m_MaxIterations;
        private int  m_PropertyPhase;
        /// <summary>
        /// UOM fields hold references. Until assigned they are null, not a UOM with empty CLASS and
        /// UNIT, so reading .CLASS or .UNIT through one on a new object throws
        /// NullReferenceException. Assigning the same UOM instance to two fields makes them share
        /// it, so a change through one shows in both.
        /// </summary>
        private UOM  m_PropertyOutUnits;
        private int  m_PropertyOutBasis;
        private UOM  m_TemperatureOutUnits;
        private UOM  m_CorrelTempUnits;
        private int  m_VerifyFlag;

        private int m_NumOfUnaryParams;
        private int m_NumOfBinaryParams;
        private int m_NumOfBinParMod1;
        /// <summary>
        /// The pair counters are independent ints. The class does not keep any one of them within
        /// the range of another, and none of them sizes an array.
        /// </summary>
        private int m_NumOfBinaryPairs;
        private int m_NumOfRecipBinPairs;
        private int m_NumOfPermitBinPairs;

        private int m_NumOfEstimParams;
        /// <summary>
        /// m_EstimParamInUnits and m_FixedParamInUnits are ints, unlike the UOM-typed unit fields.
        /// They therefore hold a number, not a CLASS/UNIT pair, and nothing here maps between the
        /// two forms.
        /// </summary>
        private int m_EstimParamInUnits;
        
        private int m_NumOfFixedParams;
        private int m_FixedParamInUnits;

        /// <summary>
        /// Each of these counts sits beside one scalar group below (m_AzeoTempData,
        /// m_MutSolTempData, m_InfDilTempData and their partners). The object therefore holds
        /// values for only one such set at a time, whatever the count says.
        /// </summary>
        private int m_NumOfAzeotropeSets;
        private int m_NumOfMutualSolSets;
        private int m_NumOfInfDilSets;

        private int    m_ViewIndepVariable;
        private string m_ViewIndepComp;
        /// <summary>
        /// m_NumOfViewDependVars is a count beside the arrays m_ViewDependVariable and
        /// m_ViewDependComp. Those arrays are assigned separately, so they may differ in length
        /// from each other and from the count.
        /// </summary>
        private int    m_NumOfViewDependVars;
        private int    m_CalcHistPrintFlag;
        private int    m_ExpDataStateFlag;
        private int    m_CalculationStatus;
        private int    m_ResultsStoreStatus;
        private int    m_ParameterStoreFlag;
        private int    m_OptimizationMethod;

        /// <summary>
        /// These per-quantity counts stand beside the ...DataCalc fields near the end. Most of
        /// those are single doubles, so a count above 1 has a matching store only for the
        /// array-typed temperature, X1 and X2 fields.
        /// </summary>
        private int m_NumOfProperties;
        private int m_NumOfPressures;
        private int m_NumOfTemps;
        private int m_NumOfEnthalpies;
        private int m_NumOfSpecVolumes;
        private int m_NumOfGammas;
        private int m_NumOfXs;
        private int m_NumOfXXs;
        private int m_NumOfYs;

        /// <summary>
        /// The data-set fields are scalars. Only one data set's ID, number, row count and settings
        /// are held at once, however large m_NumOfDataSets is.
        /// </summary>
        private string m_DataSetID;
        private int    m_DataSetNum;
        private int    m_ObjectiveFunction;
        private int    m_ModelClass;
        private int    m_RegressionType;
        private int    m_DataRowsInDataSet;
        private string m_AutoDescription;
        /// <summary>
        /// m_CompInDataSets holds ints and m_ExplicitCompOrder holds strings. Neither is checked
        /// against m_NumOfCompsInDataSet or against the other.
        /// </summary>
        private int[]  m_CompInDataSets;
        private int    m_NumOfCompsInDataSet;
        private string[] m_ExplicitCompOrder;

        /// <summary>
        /// m_EstimParam, m_EstimBinaryCmp1 and m_EstimBinaryCmp2 are assigned separately. Nothing
        /// here ensures that index i in one lines up with index i in the others, or that they share
        /// a length. The fixed-parameter trio below follows the same pattern.
        /// </summary>
        private int[]    m_EstimParam;
        private string[] m_EstimBinaryCmp1;
        private string[] m_EstimBinaryCmp2;

        private int[] m_FixedParam;
        private string[] m_FixedBinaryCmp1;
        private string[] m_FixedBinaryCmp2;
        
        /// <summary>
        /// The Azeo, MutualSol/MutSol and InfDil groups each combine UOM references, a pair of
        /// component strings and doubles. Components are strings here but ints in m_CompInDataSets,
        /// and no lookup in this class ties the two forms together.
        /// </summary>
        private UOM    m_AzeoBasis;
        private UOM    m_AzeoPresUnits;
        private UOM    m_AzeoTempUnits;
        private string m_AzeoBinaryCmp1;
        private string m_AzeoBinaryCmp2;
        
        private UOM    m_MutualSolBasis;
        private UOM    m_MutualSolTempUnits;
        private string m_MutSolBinaryCmp1;
        private string m_MutSolBinaryCmp2;
        
        private UOM    m_InfDilTempUnits;
        private string m_InfDilBinaryCmp1;
        private string m_InfDilBinaryCmp2;
        
        /// <summary>
        /// m_RecipBinParamPair is a single int, and the permitted pair is a single pair of strings,
        /// while m_NumOfRecipBinPairs and m_NumOfPermitBinPairs are counts. As with the other
        /// scalar groups, only one entry is held.
        /// </summary>
        private int    m_RecipBinParamPair;
        private string m_PermittedBinaryCmp1;
        private string m_PermittedBinaryCmp2;

        /// <summary>
        /// The flag arrays are int arrays, so any value may sit in an element. Their setters accept
        /// a null array and an empty array alike.
        /// </summary>
        private int[] m_ParamFixFlag;
        private int[] m_ParamInitSetFlag;
        private int   m_PairParamInitSource;

        private int[]    m_ViewDependVariable;
        private string[] m_ViewDependComp;

        private int[]    m_DumpFlag;
        private int[]    m_DataAvailability;

        /// <summary>
        /// m_ObjectiveTolerance starts at 0.0, and no sign or range check applies to it.
        /// </summary>
        private double m_ObjectiveTolerance;
        
        private double[] m_EstimUnaryParamValue;
        private double[] m_EstimBinaryParamVal;

        private double[] m_FixedParamValue;

        private double m_AzeoTempData;
        private double m_AzeoPresData;
        private double m_AzeoXi;

        private double m_MutSolTempData;
        private double m_MutSolXi1;
        private double m_MutSolXj2;

        private double m_InfDilTempData;
        private double m_InfDilGammai;
        private double m_InfDilGammaj;

        private double[] m_ZaldeLinInternalEstim;
        /// <summary>
        /// m_ParamInitialValue, m_ParamCalcValue and m_ParamStdDev are separate arrays. The class
        /// does not size them to m_NumOfEstimParams or copy between them, so reading index i works
        /// only if an array of length greater than i has been assigned; otherwise it throws.
        /// </summary>
        private double[] m_ParamInitialValue;
        private double[] m_ParamCalcValue;
        private double[] m_ParamStdDev;

        /// <summary>
        /// Among the ...DataCalc results, temperature, X1 and X2 are arrays and the rest are single
        /// doubles that start at 0.0. A 0.0 read back therefore cannot, by itself, distinguish an
        /// unset value from a stored zero.
        /// </summary>
        private double  m_PropertyDataCalc;
        private double  m_PressureDataCalc;
        private double[] m_TemperatureDataCalc;
        private double m_EnthalpyDataCalc;
        private double m_VolumeDataCalc;
        private double m_ActCoeffDataCalc;
        private double m_XDataCalc;
        private double[] m_X1DataCalc;
        private double[] m_X2DataCalc;
        private double m_YDataCalc;


        // Public Properties Procedures

        public string AnalysisID
        {
            get { return m_AnalysisID; }    
            set { m_AnalysisID = value; }
        }
        
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        
        /// <summary>
        /// Like every property here, this setter stores the value with no side effect. Assigning
        /// NumOfDataSets does not resize or clear any array or data-set field.
        /// </summary>
        public int NumOfDataSets
        {
            get { return m_NumOfDataSets; }
            set { m_NumOfDataSets = value; }
        }
        
        public int NumOfRawDataRows
        {
            get { return m_NumOfRawDataRows; }
            set { m_NumOfRawDataRows = value; }
        }
        
        public int NumOfNonPureData
        {
            get { return m_NumOfNonPureData; }
            set { m_NumOfNonPureData = value; }
        }
        
        public int NumOfComponents
        {
            get { return m_NumOfComponents; }
            set { m_NumOfComponents = value; }
        }
        
        public int NumOfCompsInAnalysis
        {
            get { return m_NumOfCompsInAnalysis; }
            set { m_NumOfCompsInAnalysis = value; }
        }
        
        public int MinDataRowsSatisfied
        {
            get { return m_MinDataRowsSatisfied; }
            set { m_MinDataRowsSatisfied = value; }
        }
        
        public int CorrelationNum
        {
            get { return m_CorrelationNum; }
            set { m_CorrelationNum = value; }
        }
        
        public string CorrelationComp
        {
            get { return m_CorrelationComp; }
            set { m_CorrelationComp = value; }
        }
        
        public string ModelLabel
        {
            get { return m_ModelLabel; }
            set { m_ModelLabel = value; }
        }
        
        public int PhaseForParamSet1
        {
            get { return m_PhaseForParamSet1; }
            set { m_PhaseForParamSet1 = value; }
        }
        
        public int PhaseForParamSet2
        {
            get { return m_PhaseForParamSet2; }
            set { m_PhaseForParamSet2 = value; }
        }
        
        /// <summary>
        /// The getter may return null on a new object, since the string field has no initial value.
        /// </summary>
        public string ThermoMethodNum
        {
            get { return m_ThermoMethodNum; }
            set { m_ThermoMethodNum = value; }
        }

        public int KVThermoMethod
        {
            get { return m_KVThermoMethod; }
            set { m_KVThermoMethod = value; }
        }

        public int ThermoMethod
        {
            get { return m_ThermoMethod; }
            set { m_ThermoMethod = value; }
        }
        
        public int NumLiqPhases
        {
            get { return m_NumLiqPhases; }
            set { m_NumLiqPhases = value; }
        }
        
        public int VLLEThermoMeth
        {
            get { return m_VLLEThermoMeth; }
            set { m_VLLEThermoMeth = value; }
        }
        
        public int HMixMethod
        {
            get { return m_HMixMethod; }
            set { m_HMixMethod = value; }
        }
        
        public int MaxIterations
        {
            get { return m_MaxIterations; }
            set { m_MaxIterations = value; }
        }
        
        public int PropertyPhase
        {
            get { return m_PropertyPhase; }
            set { m_PropertyPhase = value; }
        }
        
        public UOM PropertyOutUnits
        {
            // The getter returns the stored UOM reference, so setting UNIT on the returned object
            // changes this analysis's units directly. It returns null until a UOM has been
            // assigned.
            get { return m_PropertyOutUnits; }
            set { m_PropertyOutUnits = value; }
        }
        
        public int PropertyOutBasis
        {
            get { return m_PropertyOutBasis; }
            set { m_PropertyOutBasis = value; }
        }
        
        public UOM TemperatureOutUnits
        {
            get { return m_TemperatureOutUnits; }
            set { m_TemperatureOutUnits = value; }
        }
        
        public UOM CorrelTempUnits
        {
            get { return m_CorrelTempUnits; }
            set { m_CorrelTempUnits = value; }
        }
        
        public int VerifyFlag
        {
            get { return m_VerifyFlag; }
            set { m_VerifyFlag = value; }
        }
        
        public int NumOfUnaryParams
        {
            get { return m_NumOfUnaryParams; }
            set { m_NumOfUnaryParams = value; }
        }
        
        public int NumOfBinaryParams
        {
            get { return m_NumOfBinaryParams; }
            set { m_NumOfBinaryParams = value; }
        }
        
        public int NumOfBinParMod1
        {
            get { return m_NumOfBinParMod1; }
            set { m_NumOfBinParMod1 = value; }
        }
        
        public int NumOfBinaryPairs
        {
            get { return m_NumOfBinaryPairs; }
            set { m_NumOfBinaryPairs = value; }
        }
        
        public int NumOfRecipBinPairs
        {
            get { return m_NumOfRecipBinPairs; }
            set { m_NumOfRecipBinPairs = value; }
        }
        
        public int NumOfPermitBinPairs
        {
            get { return m_NumOfPermitBinPairs; }
            set { m_NumOfPermitBinPairs = value; }
        }
        
        public int NumOfEstimParams
        {
            get { return m_NumOfEstimParams; }
            set { m_NumOfEstimParams = value; }
        }
        
        public int EstimParamInUnits
        {
            get { return m_EstimParamInUnits; }
            set { m_EstimParamInUnits = value; }
        }
        
        public int NumOfFixedParams
        {
            get { return m_NumOfFixedParams; }
            set { m_NumOfFixedParams = value; }
        }
        
        public int FixedParamInUnits
        {
            get { return m_FixedParamInUnits; }
            set { m_FixedParamInUnits = value; }
        }
        
        public int NumOfAzeotropeSets
        {
            get { return m_NumOfAzeotropeSets; }
            set { m_NumOfAzeotropeSets = value; }
        }
        
        public int NumOfMutualSolSets
        {
            get { return m_NumOfMutualSolSets; }
            set { m_NumOfMutualSolSets = value; }
        }
        
        public int NumOfInfDilSets
        {
            get { return m_NumOfInfDilSets; }
            set { m_NumOfInfDilSets = value; }
        }
        
        public int ViewIndepVariable
        {
            get { return m_ViewIndepVariable; }
            set { m_ViewIndepVariable = value; }
        }
        
        public string ViewIndepComp
        {
            get { return m_ViewIndepComp; }
            set { m_ViewIndepComp = value; }
        }
        
        public int NumOfViewDependVars
        {
            get { return m_NumOfViewDependVars; }
            set { m_NumOfViewDependVars = value; }
        }
        
        public int CalcHistPrintFlag
        {
            get { return m_CalcHistPrintFlag; }
            set { m_CalcHistPrintFlag = value; }
        }
        
        public int ExpDataStateFlag
        {
            get { return m_ExpDataStateFlag; }
            set { m_ExpDataStateFlag = value; }
        }
        
        public int CalculationStatus
        {
            get { return m_CalculationStatus; }
            set { m_CalculationStatus = value; }
        }
        
        public int ResultsStoreStatus
        {
            get { return m_ResultsStoreStatus; }
            set { m_ResultsStoreStatus = value; }
        }
        
        public int ParameterStoreFlag
        {
            get { return m_ParameterStoreFlag; }
            set { m_ParameterStoreFlag = value; }
        }
        
        public int OptimizationMethod
        {
            get { return m_OptimizationMethod; }
            set { m_OptimizationMethod = value; }
        }
        
        public int NumOfProperties
        {
            get { return m_NumOfProperties; }
            set { m_NumOfProperties = value; }
        }
        
        public int NumOfPressures
        {
            get { return m_NumOfPressures; }
            set { m_NumOfPressures = value; }
        }
        
        public int NumOfTemps
        {
            get { return m_NumOfTemps; }
            set { m_NumOfTemps = value; }
        }
        
        public int NumOfEnthalpies
        {
            get { return m_NumOfEnthalpies; }
            set { m_NumOfEnthalpies = value; }
        }
        
        public int NumOfSpecVolumes
        {
            get { return m_NumOfSpecVolumes; }
            set { m_NumOfSpecVolumes = value; }
        }
        
        public int NumOfGammas
        {
            get { return m_NumOfGammas; }
            set { m_NumOfGammas = value; }
        }
        
        public int NumOfXs
        {
            get { return m_NumOfXs; }
            set { m_NumOfXs = value; }
        }
        
        public int NumOfXXs
        {
            get { return m_NumOfXXs; }
            set { m_NumOfXXs = value; }
        }
        
        public int NumOfYs
        {
            get { return m_NumOfYs; }
            set { m_NumOfYs = value; }
        }
        
        public string DataSetID
        {
            get { return m_DataSetID; }
            set { m_DataSetID = value; }
        }
        
        public int DataSetNum
        {
            get { return m_DataSetNum; }
            set { m_DataSetNum = value; }
        }
        
        public int ObjectiveFunction
        {
            get { return m_ObjectiveFunction; }
            set { m_ObjectiveFunction = value; }
        }
        
        public int ModelClass
        {
            get { return m_ModelClass; }
            set { m_ModelClass = value; }
        }
        
        public int RegressionType
        {
            get { return m_RegressionType; }
            set { m_RegressionType = value; }
        }
        
        public int DataRowsInDataSet
        {
            get { return m_DataRowsInDataSet; }
            set { m_DataRowsInDataSet = value; }
        }
        
        public string AutoDescription
        {
            get { return m_AutoDescription; }
            set { m_AutoDescription = value; }
        }
        
        public int[] CompInDataSets
        {
            // The getter hands back the stored array, not a copy. For example, writing
            // CompInDataSets[0] = 5 through the returned array changes this object's state.
            get { return m_CompInDataSets; }
            // The setter keeps the caller's array itself, so later edits by the caller show up
            // here as well.
            set { m_CompInDataSets = value; }
        }
        
        public int NumOfCompsInDataSet
        {
            get { return m_NumOfCompsInDataSet; }
            set { m_NumOfCompsInDataSet = value; }
        }
        
        public string[] ExplicitCompOrder
        {
            get { return m_ExplicitCompOrder; }
            set { m_ExplicitCompOrder = value; }
        }
        
        public int[] EstimParam
        {
            // Returns the stored array by reference, or null if none was set. Its length is not
            // tied to NumOfEstimParams.
            get { return m_EstimParam; }
            set { m_EstimParam = value; }
        }
        
        public string[] EstimBinaryCmp1
        {
            get { return m_EstimBinaryCmp1; }
            set { m_EstimBinaryCmp1 = value; }
        }
        
        public string[] EstimBinaryCmp2
        {
            get { return m_EstimBinaryCmp2; }
            set { m_EstimBinaryCmp2 = value; }
        }
        
        public int[] FixedParam
        {
            get { return m_FixedParam; }
            set { m_FixedParam = value; }
        }
        
        public string[] FixedBinaryCmp1
        {
            get { return m_FixedBinaryCmp1; }
            set { m_FixedBinaryCmp1 = value; }
        }
        
        public string[] FixedBinaryCmp2
        {
            get { return m_FixedBinaryCmp2; }
            set { m_FixedBinaryCmp2 = value; }
        }
        
        public UOM AzeoBasis
        {
            // The getter returns null until a UOM is assigned, even though a freshly constructed
            // UOM would report empty strings.
            get { return m_AzeoBasis; }
            set { m_AzeoBasis = value; }
        }
        
        public UOM AzeoPresUnits
        {
            get { return m_AzeoPresUnits; }
            set { m_AzeoPresUnits = value; }
        }
        
        public UOM AzeoTempUnits
        {
            get { return m_AzeoTempUnits; }
            set { m_AzeoTempUnits = value; }
        }
        
        public string AzeoBinaryCmp1
        {
            get { return m_AzeoBinaryCmp1; }
            set { m_AzeoBinaryCmp1 = value; }
        }
        
        public string AzeoBinaryCmp2
        {
            get { return m_AzeoBinaryCmp2; }
            set { m_AzeoBinaryCmp2 = value; }
        }
        
        public UOM MutualSolBasis
        {
            get { return m_MutualSolBasis; }
            set { m_MutualSolBasis = value; }
        }
        
        public UOM MutualSolTempUnits
        {
            get { return m_MutualSolTempUnits; }
            set { m_MutualSolTempUnits = value; }
        }
        
        public string MutSolBinaryCmp1
        {
            get { return m_MutSolBinaryCmp1; }
            set { m_MutSolBinaryCmp1 = value; }
        }
        
        public string MutSolBinaryCmp2
        {
            get { return m_MutSolBinaryCmp2; }
            set { m_MutSolBinaryCmp2 = value; }
        }
        
        public UOM InfDilTempUnits
        {
            get { return m_InfDilTempUnits; }
            set { m_InfDilTempUnits = value; }
        }
        
        public string InfDilBinaryCmp1
        {
            get { return m_InfDilBinaryCmp1; }
            set { m_InfDilBinaryCmp1 = value; }
        }
        
        public string InfDilBinaryCmp2
        {
            get { return m_InfDilBinaryCmp2; }
            set { m_InfDilBinaryCmp2 = value; }
        }
        
        public int RecipBinParamPair
        {
            get { return m_RecipBinParamPair; }
            set { m_RecipBinParamPair = value; }
        }
        
        public string PermittedBinaryCmp1
        {
            get { return m_PermittedBinaryCmp1; }
            set { m_PermittedBinaryCmp1 = value; }
        }
        
        public string PermittedBinaryCmp2
        {
            get { return m_PermittedBinaryCmp2; }
            set { m_PermittedBinaryCmp2 = value; }
        }
        
        public int[] ParamFixFlag
        {
            // ParamFixFlag and ParamInitSetFlag may be given the same array object. If so, writing
            // through one property's array changes what the other returns.
            get { return m_ParamFixFlag; }
            set { m_ParamFixFlag = value; }
        }
        
        public int[] ParamInitSetFlag
        {
            get { return m_ParamInitSetFlag; }
            set { m_ParamInitSetFlag = value; }
        }

        public int PairParamInitSource
        {
            get { return m_PairParamInitSource; }
            set { m_PairParamInitSource = value; }
        }
        
        public int[] ViewDependVariable
        {
            get { return m_ViewDependVariable; }
            set { m_ViewDependVariable = value; }
        }
        
        public string[] ViewDependComp
        {
            get { return m_ViewDependComp; }
            set { m_ViewDependComp = value; }
        }
        
        public int[] DumpFlag
        {
            get { return m_DumpFlag; }
            set { m_DumpFlag = value; }
        }
        
        public int[] DataAvailability
        {
            get { return m_DataAvailability; }
            set { m_DataAvailability = value; }
        }
        
        public double ObjectiveTolerance
        {
            get { return m_ObjectiveTolerance; }
            set { m_ObjectiveTolerance = value; }
        }
        
        public double[] EstimUnaryParamValue
        {
            get { return m_EstimUnaryParamValue; }
            set { m_EstimUnaryParamValue = value; }
        }
        
        public double[] EstimBinaryParamVal
        {
            // EstimBinaryParamVal and EstimUnaryParamValue are independent arrays. Storing into
            // one does not touch the other, and neither is tied to NumOfUnaryParams or
            // NumOfBinaryParams.
            get { return m_EstimBinaryParamVal; }
            set { m_EstimBinaryParamVal = value; }
        }
        
        public double[] FixedParamValue
        {
            get { return m_FixedParamValue; }
            set { m_FixedParamValue = value; }
        }
        
        public double AzeoTempData
        {
            get { return m_AzeoTempData; }
            set { m_AzeoTempData = value; }
        }
        
        public double AzeoPresData
        {
            get { return m_AzeoPresData; }
            set { m_AzeoPresData = value; }
        }
        
        public double AzeoXi
        {
            get { return m_AzeoXi; }
            set { m_AzeoXi = value; }
        }
        
        public double MutSolTempData
        {
            get { return m_MutSolTempData; }
            set { m_MutSolTempData = value; }
        }
        
        public double MutSolXi1
        {
            get { return m_MutSolXi1; }
            set { m_MutSolXi1 = value; }
        }
        
        public double MutSolXj2
        {
            get { return m_MutSolXj2; }
            set { m_MutSolXj2 = value; }
        }
        
        public double InfDilTempData
        {
            get { return m_InfDilTempData; }
            set { m_InfDilTempData = value; }
        }
        
        public double InfDilGammai
        {
            get { return m_InfDilGammai; }
            set { m_InfDilGammai = value; }
        }

        public double InfDilGammaj
        {
            get { return m_InfDilGammaj; }
            set { m_InfDilGammaj = value; }
        }
        
        public double[] ZaldeLinInternalEstim
        {
            // Stored and returned by reference like the other double arrays. No values are filled
            // in by this class.
            get { return m_ZaldeLinInternalEstim; }
            set { m_ZaldeLinInternalEstim = value; }
        }
        
        public double[] ParamInitialValue
        {
            get { return m_ParamInitialValue; }
            set { m_ParamInitialValue = value; }
        }
        
        public double[] ParamCalcValue
        {
            get { return m_ParamCalcValue; }
            set { m_ParamCalcValue = value; }
        }
        
        public double[] ParamStdDev
        {
            get { return m_ParamStdDev; }
            set { m_ParamStdDev = value; }
        }
        
        public double PropertyDataCalc
        {
            get { return m_PropertyDataCalc; }
            set { m_PropertyDataCalc = value; }
        }
        
        public double PressureDataCalc
        {
            get { return m_PressureDataCalc; }
            set { m_PressureDataCalc = value; }
        }
        
        public double[] TemperatureDataCalc
        {
            // TemperatureDataCalc is an array even though PressureDataCalc beside it is a scalar.
            // It starts unassigned, so a null check is needed before indexing a new object's
            // value.
            get { return m_TemperatureDataCalc; }
            set { m_TemperatureDataCalc = value; }
        }
        
        public double EnthalpyDataCalc
        {
            get { return m_EnthalpyDataCalc; }
            set { m_EnthalpyDataCalc = value; }
        }
        
        public double VolumeDataCalc
        {
            get { return m_VolumeDataCalc; }
            set { m_VolumeDataCalc = value; }
        }
        
        public double ActCoeffDataCalc
        {
            get { return m_ActCoeffDataCalc; }
            set { m_ActCoeffDataCalc = value; }
        }
        
        public double XDataCalc
        {
            get { return m_XDataCalc; }
            set { m_XDataCalc = value; }
        }
        
        public double[] X1DataCalc
        {
            // X1DataCalc and X2DataCalc are separate arrays with no shared length rule, while
            // XDataCalc stays a single double.
            get { return m_X1DataCalc; }
            set { m_X1DataCalc = value; }
        }
        
        public double[] X2DataCalc
        {
            get { return m_X2DataCalc; }
            set { m_X2DataCalc = value; }
        }
        
        public double YDataCalc
        {
            // A single double with no array form, unlike X1DataCalc and X2DataCalc. It reads 0.0
            // until set.
            get { return m_YDataCalc; }
            set { m_YDataCalc = value; }
        }
    }
}
