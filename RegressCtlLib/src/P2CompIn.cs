/*
 * Holds one component's data as plain get/set properties over private fields, with no logic,
 * validation or constructor of its own. Callers fill an instance by setting properties and read it
 * back by getting them; nothing here needs any order of calls. Scalars sit in double or Int64
 * fields, and the correlation data sits in separate arrays whose lengths nothing in this class
 * keeps in step. Unset strings and arrays read as null, and unset numbers read as zero.
 */
using System;
using System.Windows.Forms;

namespace RegressCtlLib
{
    /// <summary>
    /// The class has default internal access, so only code in the same assembly can create or use
    /// it.
    /// </summary>
    class P2CompIn
    {
        /// <summary>
        /// The three string properties start null, so a reader that has not set them gets null back
        /// rather than an empty string.
        /// </summary>
        public string ComponentLibIdFill { get => m_ComponentLibIdFill; set => m_ComponentLibIdFill = value; }
        public string ComponentLibIdIn { get => m_ComponentLibIdIn; set => m_ComponentLibIdIn = value; }
        public string ComponentNameIn { get => m_ComponentNameIn; set => m_ComponentNameIn = value; }
        /// <summary>
        /// Most properties with a Fill suffix map onto fields without it, such as AcenFactorFill
        /// onto m_AcenFactor. The link is only the accessor body, so renaming either side means
        /// editing that body too.
        /// </summary>
        public double AcenFactorFill { get => m_AcenFactor; set => m_AcenFactor = value; }
        public double CritPressFill { get => m_CritPress; set => m_CritPress = value; }
        public double CritTempFill { get => m_CritTemp; set => m_CritTemp = value; }
        public double DipoleMomentFill { get => m_DipoleMoment; set => m_DipoleMoment = value; }
        public double GrossHeatValueFill { get => m_GrossHeatValue; set => m_GrossHeatValue = value; }
        /// <summary>
        /// Each long whose name ends in BasisIn sits next to the value it goes with, such as
        /// GHVBasisIn after GrossHeatValueFill. The class stores the two independently and never
        /// checks one against the other.
        /// </summary>
        public long GHVBasisIn { get => m_GHVBasisIn; set => m_GHVBasisIn = value; }
        public double HeatCombusFill { get => m_HeatCombus; set => m_HeatCombus = value; }
        public long HCombBasisIn { get => m_HCombBasisIn; set => m_HCombBasisIn = value; }
        public double HeatFusionAtNMPFill { get => m_HeatFusionAtNMP; set => m_HeatFusionAtNMP = value; }
        public long HFusionBasisIn { get => m_HFusionBasisIn; set => m_HFusionBasisIn = value; }
        public double HeatVapAtNBPFill { get => m_HeatVapAtNBP; set => m_HeatVapAtNBP = value; }
        public long HVapBasisIn { get => m_HVapBasisIn; set => m_HVapBasisIn = value; }
        public double LiqMolVolFill { get => m_LiqMolVol; set => m_LiqMolVol = value; }
        public long LiqMolVolBasisIn { get => m_LiqMolVolBasisIn; set => m_LiqMolVolBasisIn = value; }
        public double LowerHeatValueFill { get => m_LowerHeatValue; set => m_LowerHeatValue = value; }
        public long LHVBasisIn { get => m_LHVBasisIn; set => m_LHVBasisIn = value; }
        public double MolWeightFill { get => m_MolWeight; set => m_MolWeight = value; }
        public double NormBoilPtFill { get => m_NormBoilPt; set => m_NormBoilPt = value; }
        /// <summary>
        /// Unlike its neighbours, this property's backing field keeps the Fill suffix:
        /// m_NormMeltPtFill.
        /// </summary>
        public double NormMeltPtFill { get => m_NormMeltPtFill; set => m_NormMeltPtFill  = value; }
        /// <summary>
        /// PhaseFill stays zero until it is set, and no range is enforced on it.
        /// </summary>
        public long PhaseFill { get => m_Phase; set => m_Phase = value; }
        public double RackettParamFill { get => m_RackettParam; set => m_RackettParam = value; }
        public double RadGyrationFill { get => m_RadGyration; set => m_RadGyration = value; }
        public double SolParamFill { get => m_SolParam; set => m_SolParam = value; }
        public double SpecGravityFill { get => m_SpecGravity; set => m_SpecGravity = value; }
        public double StdFreeEnFormFill { get => m_StdFreeEnForm; set => m_StdFreeEnForm = value; }
        public long HGFormBasisIn { get => m_HGFormBasisIn; set => m_HGFormBasisIn = value; }
        public double StdHeatFormFill { get => m_StdHeatForm; set => m_StdHeatForm = value; }
        public double TripPtPressFill { get => m_TripPtPress; set => m_TripPtPress = value; }
        public double TripPtTempFill { get => m_TripPtTemp; set => m_TripPtTemp = value; }
        public double VDWaalsAreaFill { get => m_VDWaalsArea; set => m_VDWaalsArea = value; }
        public double VDWaalsVolFill { get => m_VDWaalsVol; set => m_VDWaalsVol = value; }
        public double CritVolFill { get => m_CritVol; set => m_CritVol = value; }
        public long CrVolumeBasisIn { get => m_CrVolumeBasisIn; set => m_CrVolumeBasisIn = value; }
        public double CritCompressFill { get => m_CritCompressFill; set => m_CritCompressFill = value; }
        /// <summary>
        /// Array properties store and return the very reference they are given. A caller that
        /// changes an element after setting or getting the array therefore sees the change here
        /// too, and the reverse also holds.
        /// </summary>
        public int[] TDPropDataFlag { get => m_TDPropDataFlag; set => m_TDPropDataFlag = value; }
        /// <summary>
        /// Nothing checks that CorrelCoeff1 through CorrelCoeff15 share a length with each other or
        /// with CorrelType. A reader that walks them by one shared index must check lengths itself,
        /// or risk an IndexOutOfRangeException.
        /// </summary>
        public double[] CorrelCoeff1 { get => m_CorrelCoeff1; set => m_CorrelCoeff1 = value; }
        public double[] CorrelCoeff2 { get => m_CorrelCoeff2; set => m_CorrelCoeff2 = value; }
        public double[] CorrelCoeff3 { get => m_CorrelCoeff3; set => m_CorrelCoeff3 = value; }
        public double[] CorrelCoeff4 { get => m_CorrelCoeff4; set => m_CorrelCoeff4 = value; }
        public double[] CorrelCoeff5 { get => m_CorrelCoeff5; set => m_CorrelCoeff5 = value; }
        public double[] CorrelCoeff6 { get => m_CorrelCoeff6; set => m_CorrelCoeff6 = value; }
        public double[] CorrelCoeff7 { get => m_CorrelCoeff7; set => m_CorrelCoeff7 = value; }
        public double[] CorrelCoeff8 { get => m_CorrelCoeff8; set => m_CorrelCoeff8 = value; }
        public double[] CorrelCoeff9 { get => m_CorrelCoeff9; set => m_CorrelCoeff9 = value; }
        public double[] CorrelCoeff10 { get => m_CorrelCoeff10; set => m_CorrelCoeff10 = value; }
        public double[] CorrelCoeff11 { get => m_CorrelCoeff11; set => m_CorrelCoeff11 = value; }
        public double[] CorrelCoeff12 { get => m_CorrelCoeff12; set => m_CorrelCoeff12 = value; }
        public double[] CorrelCoeff13 { get => m_CorrelCoeff13; set => m_CorrelCoeff13 = value; }
        public double[] CorrelCoeff14 { get => m_CorrelCoeff14; set => m_CorrelCoeff14 = value; }
        public double[] CorrelCoeff15 { get => m_CorrelCoeff15; set => m_CorrelCoeff15 = value; }
        /// <summary>
        /// CorrelType, CorrelLogBasis and CorrelMolBasis are int arrays, while the scalar bases
        /// above are long. Copying a long basis into one of these arrays needs an explicit cast.
        /// </summary>
        public int[] CorrelType { get => m_CorrelType; set => m_CorrelType = value; }
        /// <summary>
        /// The unit arrays hold strings. Both the arrays and their elements may be null.
        /// </summary>
        public string[] CorrelTempUOM { get => m_CorrelTempUOM; set => m_CorrelTempUOM = value; }
        public string[] CorrelPropUOM { get => m_CorrelPropUOM; set => m_CorrelPropUOM = value; }
        public int[] CorrelLogBasis { get => m_CorrelLogBasis; set => m_CorrelLogBasis = value; }
        /// <summary>
        /// CorrelTMin and CorrelTMax are two separate arrays, and nothing checks that a minimum
        /// lies below its maximum.
        /// </summary>
        public double[] CorrelTMin { get => m_CorrelTMin; set => m_CorrelTMin = value; }
        public double[] CorrelTMax { get => m_CorrelTMax; set => m_CorrelTMax = value; }
        public int[] CorrelMolBasis { get => m_CorrelMolBasis; set => m_CorrelMolBasis = value; }

        /// <summary>
        /// These explicit null initializers give the same result as the default, so removing them
        /// changes nothing.
        /// </summary>
        string m_ComponentLibIdFill = null;
        string m_ComponentLibIdIn = null;
        string m_ComponentNameIn = null;
        /// <summary>
        /// Numeric fields have no initializer, so a new object reports 0 for every number. A reader
        /// cannot tell that apart from a real zero value.
        /// </summary>
        double m_AcenFactor;
        double m_CritPress;
        double m_CritTemp;
        double m_DipoleMoment;
        double m_GrossHeatValue;
        Int64 m_GHVBasisIn;
        double m_HeatCombus;
        Int64 m_HCombBasisIn;
        double m_HeatFusionAtNMP;
        Int64 m_HFusionBasisIn;
        double m_HeatVapAtNBP;
        Int64 m_HVapBasisIn;
        double m_LiqMolVol;
        Int64 m_LiqMolVolBasisIn;
        double m_LowerHeatValue;
        Int64 m_LHVBasisIn;
        double m_MolWeight;
        double m_NormBoilPt;
        double m_NormMeltPtFill;
        Int64 m_Phase;
        double m_RackettParam;
        double m_RadGyration;
        double m_SolParam;
        double m_SpecGravity;
        double m_StdFreeEnForm;
        /// <summary>
        /// This field is public as well as wrapped by HGFormBasisIn. Code in the assembly can write
        /// it through either route, and both routes see the same value.
        /// </summary>
        public Int64 m_HGFormBasisIn;
        double m_StdHeatForm;
        double m_TripPtPress;
        double m_TripPtTemp;
        double m_VDWaalsArea;
        double m_VDWaalsVol;
        double m_CritVol;
        Int64 m_CrVolumeBasisIn;
        double m_CritCompressFill;
        /// <summary>
        /// Like every array field, m_TDPropDataFlag stays null until its setter runs. Indexing
        /// TDPropDataFlag on a fresh object therefore throws a NullReferenceException.
        /// </summary>
        int[] m_TDPropDataFlag;
        double[] m_CorrelCoeff1;
        double[] m_CorrelCoeff2;
        double[] m_CorrelCoeff3;
        double[] m_CorrelCoeff4;
        double[] m_CorrelCoeff5;
        double[] m_CorrelCoeff6;
        double[] m_CorrelCoeff7;
        double[] m_CorrelCoeff8;
        double[] m_CorrelCoeff9;
        double[] m_CorrelCoeff10;
        double[] m_CorrelCoeff11;
        double[] m_CorrelCoeff12;
        double[] m_CorrelCoeff13;
        double[] m_CorrelCoeff14;
        double[] m_CorrelCoeff15;
        int[] m_CorrelType;
        string[] m_CorrelTempUOM;
        string[] m_CorrelPropUOM;
        int[] m_CorrelLogBasis;
        double[] m_CorrelTMin;
        double[] m_CorrelTMax;
        /// <summary>
        /// This is the last field, and no member of the class reads it except the CorrelMolBasis
        /// accessors.
        /// </summary>
        int[] m_CorrelMolBasis;

    }
}
