/*
 * Holds a pure component's properties in typed records that each derive from PureComponentData.
 * The group records (basic, critical, molecular constants, other, alpha, COSTALD) keep their
 * values in properties of their own. Their index enums say where each value sits in the
 * fixed-property array that AllPureCompData lays out in e_fixedPropIndex. AllPureCompData keeps no
 * value fields: every property reads and writes one slot of its array. The enums take their
 * numbers from one another (e_fixedPropIndex from FixedCompData and HeatFormnCompData, the group
 * enums from e_fixedPropIndex), so renumbering one moves the slots the others use.
 */
namespace TDMAccess
{
    /// <summary>
    /// Basic identification data of a pure component: ids, CAS number, formula and the basic
    /// fixed properties.
    /// </summary>
    public class BasicCompData : PureComponentData
    {
        /// <summary>Positions in the fixed-property array (AllPureCompData.e_fixedPropIndex).</summary>
        public enum BasicPropIndex
        {
            /// <summary>
            /// These three slots come through e_fixedPropIndex from FixedCompData.FixedPropIndex,
            /// so their numbers are whatever that enum gives MW, NMP and NBP.
            /// </summary>
            MW = (int)AllPureCompData.e_fixedPropIndex.FP_MW,
            NMP = (int)AllPureCompData.e_fixedPropIndex.FP_TM,
            NBP = (int)AllPureCompData.e_fixedPropIndex.FP_TB
        }

        public BasicCompData() { }

        /// <summary>
        /// Only the name and ZaldelinId are carried over from pureDat; every property here starts
        /// at its default (0 or null) and must be filled separately.
        /// </summary>
        public BasicCompData(PureComponentData pureDat)
        {
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }

        /// <summary>
        /// A property apart from the inherited ZaldelinId that the copying constructor sets; it
        /// stays 0 until assigned.
        /// </summary>
        public long zaldelinID { get; set; }
        public string ALIAS { get; set; }
        public int CASNO { get; set; }
        public string MOLFORMULA { get; set; }
        public double MW { get; set; }
        public double NMP { get; set; }
        public double NBP { get; set; }
    }

    /// <summary>Critical properties of a pure component.</summary>
    public class CriticalCompData : PureComponentData
    {
        public enum CritPropIndex
        {
            /// <summary>
            /// These resolve to fixed-array slots 1 to 4; for example, AllPureCompData.TC reads
            /// CritPropIndex.TC, which is FP_TC = 1, so it reads values[1].
            /// </summary>
            TC = (int)AllPureCompData.e_fixedPropIndex.FP_TC,
            PC = (int)AllPureCompData.e_fixedPropIndex.FP_PC,
            VC = (int)AllPureCompData.e_fixedPropIndex.FP_VC,
            ZC = (int)AllPureCompData.e_fixedPropIndex.FP_CRITICAL_COMPRESSIBILITY
        }

        public CriticalCompData() { }

        /// <summary>
        /// As in BasicCompData, only the name and ZaldelinId are copied; TC, PC, VC and ZC start at
        /// 0.
        /// </summary>
        public CriticalCompData(PureComponentData pureDat)
        {
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }

        public double TC { get; set; }
        public double PC { get; set; }
        public double VC { get; set; }
        public double ZC { get; set; }
    }

    /// <summary>Molecular constants of a pure component.</summary>
    public class MolConstCompData : PureComponentData
    {
        public enum MolConstIndex
        {
            /// <summary>
            /// These resolve to fixed-array slots 11 to 14 through e_fixedPropIndex.
            /// </summary>
            RADIUS = (int)AllPureCompData.e_fixedPropIndex.FP_RADIUS,
            VDWV = (int)AllPureCompData.e_fixedPropIndex.FP_VDWV,
            VDWA = (int)AllPureCompData.e_fixedPropIndex.FP_VDWA,
            DIELECTRIC = (int)AllPureCompData.e_fixedPropIndex.FP_DIELECTRIC
        }

        public MolConstCompData() { }

        public MolConstCompData(PureComponentData pureDat)
        {
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }

        public double RADIUS { get; set; }
        public double VDWV { get; set; }
        public double VDWA { get; set; }
        public double DIELECTRIC { get; set; }
    }

    /// <summary>Other fixed properties of a pure component.</summary>
    public class OtherPropCompData : PureComponentData
    {
        public enum OtherPropIndex
        {
            /// <summary>
            /// These resolve to slots 5, 6 and 16 to 22. PARACHOR has no entry here, although this
            /// class has a PARACHOR property; AllPureCompData takes its slot straight from
            /// e_fixedPropIndex.PARACHOR (15).
            /// </summary>
            ACENTRIC = (int)AllPureCompData.e_fixedPropIndex.FP_ACENTRIC_FACTOR,
            DIPOLE = (int)AllPureCompData.e_fixedPropIndex.FP_DIPOLE,
            SOLUPARA = (int)AllPureCompData.e_fixedPropIndex.FP_SOLUPARA,
            AUTOIGNITION = (int)AllPureCompData.e_fixedPropIndex.FP_AUTOIGNITION,
            FLASHPOINT = (int)AllPureCompData.e_fixedPropIndex.FP_FLASHPOINT,
            LOFLAMM = (int)AllPureCompData.e_fixedPropIndex.FP_LOFLAMM,
            HIFLAMM = (int)AllPureCompData.e_fixedPropIndex.FP_HIFLAMM,
            TTP = (int)AllPureCompData.e_fixedPropIndex.FP_T_TRIPLE_POINT,
            PTP = (int)AllPureCompData.e_fixedPropIndex.FP_P_TRIPLE_POINT
        }

        public OtherPropCompData() { }

        public OtherPropCompData(PureComponentData pureDat)
        {
            this.CompName = pureDat.CompName;
            this.ZaldelinId = pureDat.ZaldelinId;
        }

        public double ACENTRIC { get; set; }
        public double DIPOLE { get; set; }
        public double PARACHOR { get; set; }
        public double SOLUPARA { get; set; }
        public double AUTOIGNITION { get; set; }
        public double FLASHPOINT { get; set; }
        public double LOFLAMM { get; set; }
        public double HIFLAMM { get; set; }
        public double TTP { get; set; }
        public double PTP { get; set; }
    }

    /// <summary>Alpha-function data of a pure component, one column per equation of state.</summary>
    public class AlphaCompData : PureComponentData
    {
        /// <summary>
        /// All four arrays start null until assigned.
        /// </summary>
        public long[] EOS { get; set; }
        public long[] FORM { get; set; }
        public double[,] COEFF { get; set; }
        public double[] DEVIATION { get; set; }
    }

    /// <summary>COSTALD liquid density data of a pure component.</summary>
    public class CostaldCompData : PureComponentData
    {
        /// <summary>
        /// These values are held here and not linked to the fixed array, so this Tc and ACENTRIC
        /// can differ from the TC and ACENTRIC slots of AllPureCompData.
        /// </summary>
        public double Tc { get; set; }
        public double ACENTRIC { get; set; }
        public double CHARVOL { get; set; }
    }

    /// <summary>
    /// Layout of the whole pure-component property record: the positions of the fixed properties
    /// in the fixed-property array, and the codes of the property groups kept beside it.
    /// </summary>
    public class AllPureCompData : PureComponentData
    {
        /// <summary>Size of the fixed-property array.</summary>
        public const int FIXED_PROP_COUNT = 100;

        /// <summary>
        /// The one store of every property below. The reference is readonly, but its elements are
        /// written through the setters.
        /// </summary>
        private readonly double[] values;

        /// <summary>
        /// Every one of the 100 slots starts at the same fill value rather than 0, so a slot that
        /// is never written reads back as that value.
        /// </summary>
        public AllPureCompData()
        {
            values = new double[FIXED_PROP_COUNT];
            for (int i = 0; i < values.Length; i++)
                values[i] = -1.5e+35;
        }

        /// <summary>A component's properties over its fixed-property array.</summary>
        public AllPureCompData(PureComponentData pureDat, double[] fixedData)
        {
            // fixedData is kept as the caller's array itself, not copied, so setters here change
            // the caller's array. A null array fails on the first property access. An array
            // shorter than a slot index throws IndexOutOfRangeException when that property is
            // used.
            CompName = pureDat.CompName;
            ZaldelinId = pureDat.ZaldelinId;
            values = fixedData;
        }

        /// <summary>The fixed-property array the properties read and write.</summary>
        public double[] FixedData()
        {
            // Returns the live array, so a change through it shows in the properties and the other
            // way round.
            return values;
        }

        /// <summary>
        /// MW to MVOL25C index through FixedCompData.FixedPropIndex. The properties after them go
        /// through the group enums, which resolve to the same slots as e_fixedPropIndex; two
        /// properties naming the same slot would share one value.
        /// </summary>
        public double MW { get { return values[(int)FixedCompData.FixedPropIndex.MW]; } set { values[(int)FixedCompData.FixedPropIndex.MW] = value; } }
        public double NMP { get { return values[(int)FixedCompData.FixedPropIndex.NMP]; } set { values[(int)FixedCompData.FixedPropIndex.NMP] = value; } }
        public double NBP { get { return values[(int)FixedCompData.FixedPropIndex.NBP]; } set { values[(int)FixedCompData.FixedPropIndex.NBP] = value; } }
        public double SG60F { get { return values[(int)FixedCompData.FixedPropIndex.SG60F]; } set { values[(int)FixedCompData.FixedPropIndex.SG60F] = value; } }
        public double MVOL25C { get { return values[(int)FixedCompData.FixedPropIndex.MVOL25C]; } set { values[(int)FixedCompData.FixedPropIndex.MVOL25C] = value; } }
        public double TC { get { return values[(int)CriticalCompData.CritPropIndex.TC]; } set { values[(int)CriticalCompData.CritPropIndex.TC] = value; } }
        public double PC { get { return values[(int)CriticalCompData.CritPropIndex.PC]; } set { values[(int)CriticalCompData.CritPropIndex.PC] = value; } }
        public double VC { get { return values[(int)CriticalCompData.CritPropIndex.VC]; } set { values[(int)CriticalCompData.CritPropIndex.VC] = value; } }
        public double ZC { get { return values[(int)CriticalCompData.CritPropIndex.ZC]; } set { values[(int)CriticalCompData.CritPropIndex.ZC] = value; } }
        public double RADIUS { get { return values[(int)MolConstCompData.MolConstIndex.RADIUS]; } set { values[(int)MolConstCompData.MolConstIndex.RADIUS] = value; } }
        public double VDWV { get { return values[(int)MolConstCompData.MolConstIndex.VDWV]; } set { values[(int)MolConstCompData.MolConstIndex.VDWV] = value; } }
        public double VDWA { get { return values[(int)MolConstCompData.MolConstIndex.VDWA]; } set { values[(int)MolConstCompData.MolConstIndex.VDWA] = value; } }
        public double DIELECTRIC { get { return values[(int)MolConstCompData.MolConstIndex.DIELECTRIC]; } set { values[(int)MolConstCompData.MolConstIndex.DIELECTRIC] = value; } }
        /// <summary>
        /// HFORMATION and HFUSIONNMP share slots with FP_HSTD and FP_HFUSION, since
        /// e_fixedPropIndex defines those two from these indexes.
        /// </summary>
        public double GFORMATION { get { return values[(int)HeatFormnCompData.HeatFormnIndex.GFORMATION]; } set { values[(int)HeatFormnCompData.HeatFormnIndex.GFORMATION] = value; } }
        public double HFORMATION { get { return values[(int)HeatFormnCompData.HeatFormnIndex.HFORMATION]; } set { values[(int)HeatFormnCompData.HeatFormnIndex.HFORMATION] = value; } }
        public double HCOMBUST { get { return values[(int)HeatFormnCompData.HeatFormnIndex.HCOMBUST]; } set { values[(int)HeatFormnCompData.HeatFormnIndex.HCOMBUST] = value; } }
        public double HFUSIONNMP { get { return values[(int)HeatFormnCompData.HeatFormnIndex.HFUSIONNMP]; } set { values[(int)HeatFormnCompData.HeatFormnIndex.HFUSIONNMP] = value; } }
        public double HVAPNBP { get { return values[(int)HeatFormnCompData.HeatFormnIndex.HVAPNBP]; } set { values[(int)HeatFormnCompData.HeatFormnIndex.HVAPNBP] = value; } }
        public double ACENTRIC { get { return values[(int)OtherPropCompData.OtherPropIndex.ACENTRIC]; } set { values[(int)OtherPropCompData.OtherPropIndex.ACENTRIC] = value; } }
        public double DIPOLE { get { return values[(int)OtherPropCompData.OtherPropIndex.DIPOLE]; } set { values[(int)OtherPropCompData.OtherPropIndex.DIPOLE] = value; } }
        /// <summary>
        /// Indexed straight from e_fixedPropIndex (slot 15) because OtherPropIndex has no PARACHOR
        /// member.
        /// </summary>
        public double PARACHOR { get { return values[(int)e_fixedPropIndex.PARACHOR]; } set { values[(int)e_fixedPropIndex.PARACHOR] = value; } }
        public double SOLUPARA { get { return values[(int)OtherPropCompData.OtherPropIndex.SOLUPARA]; } set { values[(int)OtherPropCompData.OtherPropIndex.SOLUPARA] = value; } }
        public double AUTOIGNITION { get { return values[(int)OtherPropCompData.OtherPropIndex.AUTOIGNITION]; } set { values[(int)OtherPropCompData.OtherPropIndex.AUTOIGNITION] = value; } }
        public double FLASHPOINT { get { return values[(int)OtherPropCompData.OtherPropIndex.FLASHPOINT]; } set { values[(int)OtherPropCompData.OtherPropIndex.FLASHPOINT] = value; } }
        public double LOFLAMM { get { return values[(int)OtherPropCompData.OtherPropIndex.LOFLAMM]; } set { values[(int)OtherPropCompData.OtherPropIndex.LOFLAMM] = value; } }
        public double HIFLAMM { get { return values[(int)OtherPropCompData.OtherPropIndex.HIFLAMM]; } set { values[(int)OtherPropCompData.OtherPropIndex.HIFLAMM] = value; } }
        public double TTP { get { return values[(int)OtherPropCompData.OtherPropIndex.TTP]; } set { values[(int)OtherPropCompData.OtherPropIndex.TTP] = value; } }
        public double PTP { get { return values[(int)OtherPropCompData.OtherPropIndex.PTP]; } set { values[(int)OtherPropCompData.OtherPropIndex.PTP] = value; } }

        /// <summary>
        /// Explicit slots are 1 to 6, 11 to 22 and 25 to 27. FP_MW, FP_TM, FP_TB, FP_HSTD and
        /// FP_HFUSION take their numbers from FixedCompData and HeatFormnCompData. Every member
        /// must stay below FIXED_PROP_COUNT (100) for the properties above to stay inside the
        /// default array.
        /// </summary>
        public enum e_fixedPropIndex
        {
            FP_MW = (int)FixedCompData.FixedPropIndex.MW,
            FP_TC = 1,
            FP_PC = 2,
            FP_VC = 3,
            FP_CRITICAL_COMPRESSIBILITY = 4,
            FP_ACENTRIC_FACTOR = 5,
            FP_DIPOLE = 6,
            FP_TM = (int)FixedCompData.FixedPropIndex.NMP,
            FP_TB = (int)FixedCompData.FixedPropIndex.NBP,
            FP_RADIUS = 11,
            FP_VDWV = 12,
            FP_VDWA = 13,
            FP_DIELECTRIC = 14,
            PARACHOR = 15,
            FP_SOLUPARA = 16,
            FP_AUTOIGNITION = 17,
            FP_FLASHPOINT = 18,
            FP_LOFLAMM = 19,
            FP_HIFLAMM = 20,
            FP_T_TRIPLE_POINT = 21,
            FP_P_TRIPLE_POINT = 22,
            FP_HSTD = (int)HeatFormnCompData.HeatFormnIndex.HFORMATION,
            FP_DENSC = 25,
            FP_LIQDENS = 26,
            FP_RACKETTZRA = 27,
            FP_HFUSION = (int)HeatFormnCompData.HeatFormnIndex.HFUSIONNMP
        }

        /// <summary>Property groups that are kept in banks of their own.</summary>
        public enum e_miscPropIndex
        {
            /// <summary>
            /// A PureCompDataType code, not a slot of the fixed array; COSTALD values are held in
            /// CostaldCompData instead.
            /// </summary>
            MP_COSTALD = (int)PureCompDataType.COSTALD
        }
    }
}
