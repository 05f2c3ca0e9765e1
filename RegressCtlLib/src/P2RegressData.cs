/*
 * Holds one regression data set as plain read/write properties: identifiers, counts of components,
 * properties, pressures, temperatures and other value groups, basis and unit settings, component
 * index lists and numeric data arrays. No property validates its value or keeps the counts in step
 * with the arrays, so whatever fills the object must keep them consistent. Three parallel tables
 * indexed by PropertyType supply a property's name, unit name and unit class. Two more parallel
 * tables let p2ToUsrvUnits translate short unit codes into longer unit strings. A second class
 * stores one unit string per physical dimension and does nothing else with them.
 */
using System;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace RegressCtlLib
{
    /// <summary>
    /// Container class of the Regression data from P2 (.dat).
    /// </summary>
    public class P2RegressData
    {
        #region AIM Constants
        /// <summary>
        /// Sentinel for an unset double. ConstantPressure and ConstantTemperature start at this
        /// value, so a reader can tell a value that was never assigned from a real zero by
        /// comparing against it. Being a huge negative number, it is not mistaken for a measured
        /// value.
        /// </summary>
        const double MISSING = -1.5e+35;
        /// <summary>
        /// Every property in this class passes straight through to its backing field, with no range
        /// checks, notifications or side effects. Setting one never updates another; for example,
        /// setting NumOfPressures does not resize PressureData.
        /// </summary>
        public int SetType
        {
            get { return m_SetType; }
            set { m_SetType = value; }
        }

        public string SetID
        {
            get { return m_SetID; }
            set { m_SetID = value; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public string DataSource
        {
            get { return m_DataSource; }
            set { m_DataSource = value; }
        }

        /// <summary>
        /// NumOfCompsInSet and NumOfExplicitComps are not checked against the lengths of
        /// SetComponentIndex and ExplicitCompIndex, so a count and its array can disagree if they
        /// are set separately.
        /// </summary>
        public int NumOfCompsInSet
        {
            get { return m_NumOfCompsInSet; }
            set { m_NumOfCompsInSet = value; }
        }

        public int NumOfExplicitComps
        {
            get { return m_NumOfExplicitComps; }
            set { m_NumOfExplicitComps = value; }
        }

        public int FormatType
        {
            get { return m_FormatType; }
            set { m_FormatType = value; }
        }

        public int NumOfProperties
        {
            get { return m_NumOfProperties; }
            set { m_NumOfProperties = value; }
        }

        /// <summary>
        /// The counts from here to NumOfYs start at zero and are independent of the data arrays
        /// below. A zero count with a null array is the default state.
        /// </summary>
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

        /// <summary>
        /// NumOfRows and NumOfColumns are stored exactly as given. The data arrays are
        /// one-dimensional, so mapping a row and column onto an array position is left to the
        /// caller.
        /// </summary>
        public int NumOfRows
        {
            get { return m_NumOfRows; }
            set { m_NumOfRows = value; }
        }

        public int NumOfColumns
        {
            get { return m_NumOfColumns; }
            set { m_NumOfColumns = value; }
        }

        /// <summary>
        /// The non-pure row counts sit alongside the other counts and, like them, are never
        /// compared with NumOfRows or with any array length.
        /// </summary>
        public int NumOfNonPureXRows
        {
            get { return m_NumOfNonPureXRows; }
            set { m_NumOfNonPureXRows = value; }
        }

        public int NumOfNonPureXXRows
        {
            get { return m_NumOfNonPureXXRows; }
            set { m_NumOfNonPureXXRows = value; }
        }

        public int NumOfNonPureYRows
        {
            get { return m_NumOfNonPureYRows; }
            set { m_NumOfNonPureYRows = value; }
        }

        /// <summary>
        /// PropertyType is used directly as an index into propertyName, propertyUOM and
        /// propertyUOMClass, which hold nine entries each. Only 0 to 8 are valid for the get
        /// methods; any other value makes them throw IndexOutOfRangeException. The default 0
        /// selects the first, placeholder entry of each table.
        /// </summary>
        public int PropertyType
        {
            get { return m_PropertyType; }
            set { m_PropertyType = value; }
        }

        public int PropertyPhase
        {
            get { return m_PropertyPhase; }
            set { m_PropertyPhase = value; }
        }

        /// <summary>
        /// The UOM-typed unit properties start null, and nothing here creates them. Code reading
        /// PropertyInUnits, PressureInUnits and the other UOM properties must handle null until a
        /// caller assigns one.
        /// </summary>
        public UOM PropertyInUnits
        {
            get { return m_PropertyInUnits; }
            set { m_PropertyInUnits = value; }
        }

        /// <summary>
        /// getPropertyUOMClass reads PropertyInBasis. Only the value 2 keeps the ENERGY/MASS and
        /// PETRODENSITY classes; every other value, including the default 0, switches them to their
        /// molar counterparts.
        /// </summary>
        public int PropertyInBasis
        {
            get { return m_PropertyInBasis; }
            set { m_PropertyInBasis = value; }
        }

        public UOM PressureInUnits
        {
            get { return m_PressureInUnits; }
            set { m_PressureInUnits = value; }
        }

        public UOM TemperatureInUnits
        {
            get { return m_TemperatureInUnits; }
            set { m_TemperatureInUnits = value; }
        }

        public UOM EnthalpyInUnits
        {
            get { return m_EnthalpyInUnits; }
            set { m_EnthalpyInUnits = value; }
        }

        /// <summary>
        /// EnthalpyInBasis and SpecVolumeInBasis are separate from PropertyInBasis;
        /// getPropertyUOMClass consults only PropertyInBasis.
        /// </summary>
        public int EnthalpyInBasis
        {
            get { return m_EnthalpyInBasis; }
            set { m_EnthalpyInBasis = value; }
        }

        public UOM SpecVolumeInUnits
        {
            get { return m_SpecVolumeInUnits; }
            set { m_SpecVolumeInUnits = value; }
        }

        public int SpecVolumeInBasis
        {
            get { return m_SpecVolumeInBasis; }
            set { m_SpecVolumeInBasis = value; }
        }

        /// <summary>
        /// ConstPresFlag and ConstTempFlag are plain integers, independent of ConstantPressure and
        /// ConstantTemperature. Setting a flag does not assign the matching constant, which stays
        /// at MISSING until it is set.
        /// </summary>
        public int ConstPresFlag
        {
            get { return m_ConstPresFlag; }
            set { m_ConstPresFlag = value; }
        }

        public int ConstTempFlag
        {
            get { return m_ConstTempFlag; }
            set { m_ConstTempFlag = value; }
        }

        /// <summary>
        /// Array properties store and return the caller's array reference itself, and null is
        /// accepted. Changes made through a returned array are therefore visible to everything
        /// holding this object.
        /// </summary>
        public string[] SetComponentIndex
        {
            get { return m_SetComponentIndex; }
            set { m_SetComponentIndex = value; }
        }

        public string[] ExplicitCompIndex
        {
            get { return m_ExplicitCompIndex; }
            set { m_ExplicitCompIndex = value; }
        }

        public string[] RemainderComp
        {
            get { return m_RemainderComp; }
            set { m_RemainderComp = value; }
        }

        /// <summary>
        /// ConstantPressure and ConstantTemperature start at MISSING rather than 0, so compare them
        /// against that sentinel before using them in a calculation.
        /// </summary>
        public double ConstantPressure
        {
            get { return m_ConstantPressure; }
            set { m_ConstantPressure = value; }
        }

        public double ConstantTemperature
        {
            get { return m_ConstantTemperature; }
            set { m_ConstantTemperature = value; }
        }

        /// <summary>
        /// Every data array is null until assigned, not zero-length. Code reading PropertyData
        /// through YData must test for null before taking Length or indexing.
        /// </summary>
        public double[] PropertyData
        {
            get { return m_PropertyData; }
            set { m_PropertyData = value; }
        }

        public double[] PressureData
        {
            get { return m_PressureData; }
            set { m_PressureData = value; }
        }

        public double[] TemperatureData
        {
            get { return m_TemperatureData; }
            set { m_TemperatureData = value; }
        }

        public double[] EnthalpyData
        {
            get { return m_EnthalpyData; }
            set { m_EnthalpyData = value; }
        }

        public double[] VolumeData
        {
            get { return m_VolumeData; }
            set { m_VolumeData = value; }
        }

        public double[] ActCoeffData
        {
            get { return m_ActCoeffData; }
            set { m_ActCoeffData = value; }
        }

        public double[] XData
        {
            get { return m_XData; }
            set { m_XData = value; }
        }

        public double[] X1Data
        {
            get { return m_X1Data; }
            set { m_X1Data = value; }
        }

        public double[] X2Data
        {
            get { return m_X2Data; }
            set { m_X2Data = value; }
        }

        public double[] YData
        {
            get { return m_YData; }
            set { m_YData = value; }
        }


        //Unit Manager function 
        public string getPropertyName()
        {
            // Returns the display name for PropertyType. For example, PropertyType 1 returns
            // "VaporPressure", and the default 0 returns the placeholder first entry.
            return propertyName[PropertyType];
        }

        //Unit Manager function 
        public string getPropertyUOM()
        {
            // Returns the unit-name entry for PropertyType from propertyUOM. Index 0 is the only
            // one that yields an empty string, and indexes 4 and 5 share the entry "Enthalpy".
            return propertyUOM[PropertyType];
        }

        //Unit Manager Function 
        public string getPropertyUOMClass()
        {
            // Starts from the class-table entry, then may swap it for a molar class. For example,
            // PropertyType 4 with PropertyInBasis 1 reads "ENERGY/MASS" and returns "ENERGY/MOLE",
            // while the same type with basis 2 returns "ENERGY/MASS" unchanged. Types 0 and 3
            // return an empty string.
            String rtValue = propertyUOMClass[PropertyType];


            // Only the two mass-based classes are rewritten. Every other class, such as "PRES" for
            // type 1 or "VISC" for type 7, passes through whatever the basis is.
            if (PropertyInBasis != 2)
            {
                if (rtValue == "ENERGY/MASS")
                    rtValue = "ENERGY/MOLE";

            }

            // Type 2 maps "PETRODENSITY" to "MOLARDENSITY" under the same rule that any basis
            // other than 2 switches classes. The two checks match different class strings, so at
            // most one rewrite applies per call.
            if (PropertyInBasis != 2)
            {
                if (rtValue == "PETRODENSITY")
                    rtValue = "MOLARDENSITY";
            }

            return rtValue;

        }

        //Unit Manager Function 
        public string p2ToUsrvUnits(string p2UOM)
        {
            // A null code skips the search and is returned as null.
            if (p2UOM != null)
            {
                // p2Units and usrvUnits are parallel arrays: the index that matches in one selects
                // the result in the other. Both must keep the same length and order when entries
                // are added, and the first match wins.
                for (int i = 0; i < p2Units.Length; i++)
                {
                    // Both sides are lowercased before comparing, so "w/mk", "W/MK" and "w/MK" all
                    // match index 2 and return "W/m-K".
                    if (p2Units[i].ToLower() == p2UOM.ToLower())
                        return usrvUnits[i];
                }
            }

            // An unrecognised code comes back unchanged; for example, "ABC" returns "ABC". Callers
            // cannot tell from the result alone whether a translation happened.
            return p2UOM;
        }
        #endregion

        #region Declare local AIM variables.
        /// <summary>
        /// Backing fields for the properties above. Integers start at 0, and strings, string
        /// arrays, UOM references and data arrays start null. The two constants start at MISSING.
        /// </summary>
        int m_SetType = 0;
        string m_SetID = null;
        string m_Description = null;
        string m_DataSource = null;
        int m_NumOfCompsInSet = 0;
        int m_NumOfExplicitComps = 0;
        int m_FormatType = 0;
        int m_NumOfProperties = 0;
        int m_NumOfPressures = 0;
        int m_NumOfTemps = 0;
        int m_NumOfEnthalpies = 0;
        int m_NumOfSpecVolumes = 0;
        int m_NumOfGammas = 0;
        int m_NumOfXs = 0;
        int m_NumOfXXs = 0;
        int m_NumOfYs = 0;
        int m_NumOfRows = 0;
        int m_NumOfColumns = 0;
        int m_NumOfNonPureXRows = 0;
        int m_NumOfNonPureXXRows = 0;
        int m_NumOfNonPureYRows = 0;
        int m_PropertyType = 0;
        int m_PropertyPhase = 0;
        UOM m_PropertyInUnits = null;
        int m_PropertyInBasis = 0;
        UOM m_PressureInUnits = null;
        UOM m_TemperatureInUnits = null;
        UOM m_EnthalpyInUnits = null;
        int m_EnthalpyInBasis = 0;
        UOM m_SpecVolumeInUnits = null;
        int m_SpecVolumeInBasis = 0;
        int m_ConstPresFlag = 0;
        int m_ConstTempFlag = 0;
        string[] m_SetComponentIndex = null;
        string[] m_ExplicitCompIndex = null;
        string[] m_RemainderComp = null;
        double m_ConstantPressure = MISSING;
        double m_ConstantTemperature = MISSING;
        double[] m_PropertyData = null;
        double[] m_PressureData = null;
        double[] m_TemperatureData = null;
        double[] m_EnthalpyData = null;
        double[] m_VolumeData = null;
        double[] m_ActCoeffData = null;
        double[] m_XData = null;
        double[] m_X1Data = null;
        double[] m_X2Data = null;
        double[] m_YData = null;

        // Unit Manager Data
        string[] propertyName = { "MIssing", "VaporPressure", "Density", "HeatCapacity",
                                    "Enthalpy", "LatentHeat", "ThermalConductivity", "Viscosity", "SurfaceTension"};

        /// <summary>
        /// propertyName, propertyUOM and propertyUOMClass are parallel tables of nine entries each,
        /// indexed by PropertyType. Adding a property type means adding an entry at the same
        /// position in all three; otherwise the get methods return mismatched values or throw.
        /// </summary>
        string[] propertyUOM = { "","Pressure","VaporDensity","CP",
                                    "Enthalpy","Enthalpy","ThermalConductivity","Viscosity","SurfaceTension"};

        /// <summary>
        /// Entries 0 and 3 are empty strings, so getPropertyUOMClass returns "" for those types.
        /// Only "ENERGY/MASS" and "PETRODENSITY" are subject to the basis rewrite.
        /// </summary>
        string[] propertyUOMClass = { "","PRES","PETRODENSITY","",
                                        "ENERGY/MASS","ENERGY/MASS","Cond","VISC","SURF"};

        /// <summary>
        /// Short unit codes matched case-insensitively by p2ToUsrvUnits; entry i pairs with
        /// usrvUnits[i], and each array holds 26 entries. The loop is bounded by this array's
        /// length, so usrvUnits must never be shorter or the lookup throws.
        /// </summary>
        string[] p2Units = { "CAL/S","BTU/H","W/MK","W/MC","KW/MK","KW/MC","CAL/H",
                             "KC/H", "IN/S","M2/S","G/CM","D/CM","PDL/I", "N/M","CP","POIS",
                             "K/MS","K/MM", "K/MH", "K/MD", "LB/FS", "LB/FM", "LB/FH", 
			                 "LB/FD", "LBS/F", "PAS"};

        /// <summary>
        /// Result strings returned by p2ToUsrvUnits, in the same order as p2Units. For example,
        /// "CP" at index 14 returns "cP", "PAS" at index 25 returns "Pa-sec", and "pois" returns
        /// "POIS" with its case restored.
        /// </summary>
        string[] usrvUnits = {"cal/sec-cm-C","BTU/hr-ft-F","W/m-K","W/m-C","kW/m-K","kW/m-C","cal/hr-m-C",
                                "kcal/hr-m-C","in2/sec","m2/sec","g/cm","Dyne/cm","PDL/in", "N/m","cP","POIS",
                                "kg/m-sec","kg/m-min","kg/m-hr","kg/m-day","lb/ft-sec","lb/ft-min","lb/ft-hr",
			                 "lb/ft-day","lb-sec/ft2","Pa-sec"};

        #endregion


    }

    /// <summary>
    /// Container class of the Regression data from P2 (.dim).
    /// </summary>
    public class P2RegressWDim
    {
        #region AIM Constants
        const double MISSING = -1.5e+35;
        /// <summary>
        /// Each property stores one unit string per dimension and passes straight through with no
        /// validation or translation. Unlike P2RegressData, this class has no lookup method that
        /// consults these values.
        /// </summary>
        public string AbsolutePressure
        {
            get { return m_AbsolutePressure; }
            set { m_AbsolutePressure = value; }
        }

        public string AbsoluteTemp
        {
            get { return m_AbsoluteTemp; }
            set { m_AbsoluteTemp = value; }
        }

        public string Area
        {
            get { return m_Area; }
            set { m_Area = value; }
        }

        public string CP
        {
            get { return m_CP; }
            set { m_CP = value; }
        }

        public string DimensionSystem
        {
            get { return m_DimensionSystem; }
            set { m_DimensionSystem = value; }
        }

        public string Duty
        {
            get { return m_Duty; }
            set { m_Duty = value; }
        }

        public string Energy
        {
            get { return m_Energy; }
            set { m_Energy = value; }
        }

        public string Enthalpy
        {
            get { return m_Enthalpy; }
            set { m_Enthalpy = value; }
        }

        public string Entropy
        {
            get { return m_Entropy; }
            set { m_Entropy = value; }
        }

        public string EquivalentVolume
        {
            get { return m_EquivalentVolume; }
            set { m_EquivalentVolume = value; }
        }

        public string FineLength
        {
            get { return m_FineLength; }
            set { m_FineLength = value; }
        }

        public string FoulingCoeff
        {
            get { return m_FoulingCoeff; }
            set { m_FoulingCoeff = value; }
        }

        public string GasVolumeRate
        {
            get { return m_GasVolumeRate; }
            set { m_GasVolumeRate = value; }
        }

        public string HeatTransferCoeff
        {
            get { return m_HeatTransferCoeff; }
            set { m_HeatTransferCoeff = value; }
        }

        /// <summary>
        /// Each In-prefixed property has its own backing field, separate from the unprefixed one
        /// with a similar name, such as InDuty and Duty. Assigning one leaves the other at null.
        /// </summary>
        public string InDuty
        {
            get { return m_InDuty; }
            set { m_InDuty = value; }
        }

        public string InEnergy
        {
            get { return m_InEnergy; }
            set { m_InEnergy = value; }
        }

        public string InFineLength
        {
            get { return m_InFineLength; }
            set { m_InFineLength = value; }
        }

        public string InFoulingCoeff
        {
            get { return m_InFoulingCoeff; }
            set { m_InFoulingCoeff = value; }
        }

        public string InHeatTransferCoeff
        {
            get { return m_InHeatTransferCoeff; }
            set { m_InHeatTransferCoeff = value; }
        }

        public string InKineticViscosity
        {
            get { return m_InKineticViscosity; }
            set { m_InKineticViscosity = value; }
        }

        public string InLength
        {
            get { return m_InLength; }
            set { m_InLength = value; }
        }

        public string InLiquidDensity
        {
            get { return m_InLiquidDensity; }
            set { m_InLiquidDensity = value; }
        }

        public string InLiquidVolume
        {
            get { return m_InLiquidVolume; }
            set { m_InLiquidVolume = value; }
        }

        public string InPetroDensity
        {
            get { return m_InPetroDensity; }
            set { m_InPetroDensity = value; }
        }

        public string InPressure
        {
            get { return m_InPressure; }
            set { m_InPressure = value; }
        }

        public string InSpecificHeat
        {
            get { return m_InSpecificHeat; }
            set { m_InSpecificHeat = value; }
        }

        public string InSpecificVaporVol
        {
            get { return m_InSpecificVaporVol; }
            set { m_InSpecificVaporVol = value; }
        }

        public string InSpecificVolume
        {
            get { return m_InSpecificVolume; }
            set { m_InSpecificVolume = value; }
        }

        public string InStdGaugePressure
        {
            get { return m_InStdGaugePressure; }
            set { m_InStdGaugePressure = value; }
        }

        public string InStdPressure
        {
            get { return m_InStdPressure; }
            set { m_InStdPressure = value; }
        }

        public string InStdTemperature
        {
            get { return m_InStdTemperature; }
            set { m_InStdTemperature = value; }
        }

        public string InStdVolume
        {
            get { return m_InStdVolume; }
            set { m_InStdVolume = value; }
        }

        public string InSurfaceTension
        {
            get { return m_InSurfaceTension; }
            set { m_InSurfaceTension = value; }
        }

        public string InTemperature
        {
            get { return m_InTemperature; }
            set { m_InTemperature = value; }
        }

        public string InThermConductivity
        {
            get { return m_InThermConductivity; }
            set { m_InThermConductivity = value; }
        }

        public string InTime
        {
            get { return m_InTime; }
            set { m_InTime = value; }
        }

        public string InVaporDensity
        {
            get { return m_InVaporDensity; }
            set { m_InVaporDensity = value; }
        }

        public string InVaporVolume
        {
            get { return m_InVaporVolume; }
            set { m_InVaporVolume = value; }
        }

        public string InViscosity
        {
            get { return m_InViscosity; }
            set { m_InViscosity = value; }
        }

        public string InWeight
        {
            get { return m_InWeight; }
            set { m_InWeight = value; }
        }

        public string InWork
        {
            get { return m_InWork; }
            set { m_InWork = value; }
        }

        public string InverseLength
        {
            get { return m_InverseLength; }
            set { m_InverseLength = value; }
        }

        public string KineticViscosity
        {
            get { return m_KineticViscosity; }
            set { m_KineticViscosity = value; }
        }

        public string Length
        {
            get { return m_Length; }
            set { m_Length = value; }
        }

        public string LiquidDensity
        {
            get { return m_LiquidDensity; }
            set { m_LiquidDensity = value; }
        }

        public string LiquidVolume
        {
            get { return m_LiquidVolume; }
            set { m_LiquidVolume = value; }
        }

        public string LiquidVolumeRate
        {
            get { return m_LiquidVolumeRate; }
            set { m_LiquidVolumeRate = value; }
        }

        public string MolarRate
        {
            get { return m_MolarRate; }
            set { m_MolarRate = value; }
        }

        public string PetroDensity
        {
            get { return m_PetroDensity; }
            set { m_PetroDensity = value; }
        }

        public string PressDifference
        {
            get { return m_PressDifference; }
            set { m_PressDifference = value; }
        }

        public string Pressure
        {
            get { return m_Pressure; }
            set { m_Pressure = value; }
        }

        public string ReportSpecified
        {
            get { return m_ReportSpecified; }
            set { m_ReportSpecified = value; }
        }

        public string SpecificHeat
        {
            get { return m_SpecificHeat; }
            set { m_SpecificHeat = value; }
        }

        public string SpecificVaporVolume
        {
            get { return m_SpecificVaporVolume; }
            set { m_SpecificVaporVolume = value; }
        }

        public string SpecificVolume
        {
            get { return m_SpecificVolume; }
            set { m_SpecificVolume = value; }
        }

        public string StdGaugePressure
        {
            get { return m_StdGaugePressure; }
            set { m_StdGaugePressure = value; }
        }

        public string StdPressure
        {
            get { return m_StdPressure; }
            set { m_StdPressure = value; }
        }

        public string StdTemperature
        {
            get { return m_StdTemperature; }
            set { m_StdTemperature = value; }
        }

        public string StdVolume
        {
            get { return m_StdVolume; }
            set { m_StdVolume = value; }
        }

        public string SurfaceTension
        {
            get { return m_SurfaceTension; }
            set { m_SurfaceTension = value; }
        }

        public string TempDifference
        {
            get { return m_TempDifference; }
            set { m_TempDifference = value; }
        }

        public string Temperature
        {
            get { return m_Temperature; }
            set { m_Temperature = value; }
        }

        public string ThermalConductivity
        {
            get { return m_ThermalConductivity; }
            set { m_ThermalConductivity = value; }
        }

        public string Time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public string UA
        {
            get { return m_UA; }
            set { m_UA = value; }
        }

        public string VaporDensity
        {
            get { return m_VaporDensity; }
            set { m_VaporDensity = value; }
        }

        public string VaporVolume
        {
            get { return m_VaporVolume; }
            set { m_VaporVolume = value; }
        }

        public string Viscosity
        {
            get { return m_Viscosity; }
            set { m_Viscosity = value; }
        }

        public string Weight
        {
            get { return m_Weight; }
            set { m_Weight = value; }
        }

        public string WeightRate
        {
            get { return m_WeightRate; }
            set { m_WeightRate = value; }
        }

        public string Work
        {
            get { return m_Work; }
            set { m_Work = value; }
        }
        #endregion

        #region Declare local variables that holds the input values.
        /// <summary>
        /// All backing fields start null, so any dimension that was never assigned reads back as
        /// null rather than an empty string. Callers formatting these values must handle that.
        /// </summary>
        string m_AbsolutePressure = null;
        string m_AbsoluteTemp = null;
        string m_Area = null;
        string m_CP = null;
        string m_DimensionSystem = null;
        string m_Duty = null;
        string m_Energy = null;
        string m_Enthalpy = null;
        string m_Entropy = null;
        string m_EquivalentVolume = null;
        string m_FineLength = null;
        string m_FoulingCoeff = null;
        string m_GasVolumeRate = null;
        string m_HeatTransferCoeff = null;
        string m_InDuty = null;
        string m_InEnergy = null;
        string m_InFineLength = null;
        string m_InFoulingCoeff = null;
        string m_InHeatTransferCoeff = null;
        string m_InKineticViscosity = null;
        string m_InLength = null;
        string m_InLiquidDensity = null;
        string m_InLiquidVolume = null;
        string m_InPetroDensity = null;
        string m_InPressure = null;
        string m_InSpecificHeat = null;
        string m_InSpecificVaporVol = null;
        string m_InSpecificVolume = null;
        string m_InStdGaugePressure = null;
        string m_InStdPressure = null;
        string m_InStdTemperature = null;
        string m_InStdVolume = null;
        string m_InSurfaceTension = null;
        string m_InTemperature = null;
        string m_InThermConductivity = null;
        string m_InTime = null;
        string m_InVaporDensity = null;
        string m_InVaporVolume = null;
        string m_InViscosity = null;
        string m_InWeight = null;
        string m_InWork = null;
        string m_InverseLength = null;
        string m_KineticViscosity = null;
        string m_Length = null;
        string m_LiquidDensity = null;
        string m_LiquidVolume = null;
        string m_LiquidVolumeRate = null;
        string m_MolarRate = null;
        string m_PetroDensity = null;
        string m_PressDifference = null;
        string m_Pressure = null;
        string m_ReportSpecified = null;
        string m_SpecificHeat = null;
        string m_SpecificVaporVolume = null;
        string m_SpecificVolume = null;
        string m_StdGaugePressure = null;
        string m_StdPressure = null;
        string m_StdTemperature = null;
        string m_StdVolume = null;
        string m_SurfaceTension = null;
        string m_TempDifference = null;
        string m_Temperature = null;
        string m_ThermalConductivity = null;
        string m_Time = null;
        string m_UA = null;
        string m_VaporDensity = null;
        string m_VaporVolume = null;
        string m_Viscosity = null;
        string m_Weight = null;
        string m_WeightRate = null;
        string m_Work = null;
        #endregion

    }
}
