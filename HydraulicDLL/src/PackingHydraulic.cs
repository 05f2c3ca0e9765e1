/*
 * Wraps a packing hydraulic calculation in an object that COM clients can create and drive through
 * numbered properties. Callers set Param1 to Param10, call CalcStart, then read Param11 to
 * Param16. CalcStart copies the stored inputs into locals, prepares MdlPackingCalc, and looks up a
 * packing entry by Param1. It then calls FlutCalc followed by PreDrp and writes the results back
 * into the fields behind Param11 to Param16. Values set into those output properties are never
 * read by CalcStart, and each call overwrites them.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;

namespace HydraulicDLL
{
    /// <summary>
    /// ClassInterfaceType.None stops COM from generating a class interface, so late-bound clients
    /// reach members only through _PackingHydraulic.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("ca405798-6146-4e4f-9e6d-a0d75a29f55f")]
    [ComClass(PackingHydraulic.ClassId, PackingHydraulic.InterfaceId, PackingHydraulic.EventsId)]

    public class PackingHydraulic : PackingHydraulic._PackingHydraulic
    {
        /// <summary>
        /// ClassId repeats the class's Guid attribute, and InterfaceId repeats the Guid on
        /// _PackingHydraulic, so changing one copy without the other gives the COM registration
        /// conflicting identities.
        /// </summary>
        public const string ClassId = "ca405798-6146-4e4f-9e6d-a0d75a29f55f";
        public const string InterfaceId = "2cfc2bf6-13ed-4721-b962-d2579bfb5b47";
        public const string EventsId = "7433246d-f434-4bc8-87c9-8834d95a74dd";


        /// <summary>
        /// CalcStart uses this value directly as the index into MdlPackingCalc.PackingTypes, with
        /// no range check of its own.
        /// </summary>
        int aIPTYP;
        double aID;
        double aSF;
        double aRateG;
        double aRateL;
        double aRhoG;
        double aRhoL;
        double aViscG;
        double aViscL;
        double aSurfT;
        double aFFactor;
        /// <summary>
        /// This field and the four after it are written by CalcStart, and aPackName is set from the
        /// selected packing entry.
        /// </summary>
        double aLiqLoad;
        double aCapacity;
        double aPressDrop;
        double aHoldup;
        string aPackName;

        public PackingHydraulic()
        {
        }

        public int Param1
        {
            get { return aIPTYP; }
            set { aIPTYP = value; }
        }

        public double Param2
        {
            get { return aID; }
            set { aID = value; }
        }

        public double Param3
        {
            get { return aSF; }
            set { aSF = value; }
        }

        public double Param4
        {
            get { return aRateG; }
            set { aRateG = value; }
        }

        public double Param5
        {
            get { return aRateL; }
            set { aRateL = value; }
        }

        public double Param6
        {
            get { return aRhoG; }
            set { aRhoG = value; }
        }

        public double Param7
        {
            get { return aRhoL; }
            set { aRhoL = value; }
        }

        public double Param8
        {
            get { return aViscG; }
            set { aViscG = value; }
        }

        public double Param9
        {
            get { return aViscL; }
            set { aViscL = value; }
        }

        public double Param10
        {
            get { return aSurfT; }
            set { aSurfT = value; }
        }

        /// <summary>
        /// COM sees the property numbers and DispIds, not the field order, so Param11 maps to
        /// aCapacity even though aFFactor is declared first.
        /// </summary>
        public double Param11
        {
            get { return aCapacity; }
            set { aCapacity = value; }
        }

        public double Param12
        {
            get { return aFFactor; }
            set { aFFactor = value; }
        }

        public double Param13
        {
            get { return aLiqLoad; }
            set { aLiqLoad = value; }
        }

        public double Param14
        {
            get { return aPressDrop; }
            set { aPressDrop = value; }
        }

        public double Param15
        {
            get { return aHoldup; }
            set { aHoldup = value; }
        }

        public string Param16
        {
            get { return aPackName; }
            set { aPackName = value; }
        }

        /// <summary>
        /// Several locals here are declared but never used, and url is the only calculation input
        /// that does not come from a property.
        /// </summary>
        public void CalcStart()
        {
            double dp = default(double),
                   sup = default(double),
                   kch = default(double),
                   liqload = default(double),
                   htp = default(double),
                   c = default(double);
            double UG = aRateG,
                   ff = default(double),
                   lu = default(double);
            double UL = aRateL;
            PackingType xPack;
            double pg = aRhoG,
                   pl = aRhoL,
                   url;
            double flg = aSurfT;
            double mug = aViscG,
                   mulo = aViscL;
            double sf = aSF;
            double id = aID;

            // Runs on every call, before the index lookup, so PackingTypes is populated whenever
            // it is read.
            MdlPackingCalc.InitPack();

            xPack = MdlPackingCalc.PackingTypes[aIPTYP];

            url = 0.1;

            // Both branches make the same FlutCalc call. The ring branch passes ff to PreDrp and
            // then divides c and dp by sf, for example c = 2.0 with sf = 1.25 gives 1.6. The other
            // branch passes ff/lu and leaves both unscaled, so Param3 affects ring entries only.
            if (xPack.IsRing)
            {
                MdlPackingCalc.FlutCalc(xPack, url, pg, pl, UG,
                    UL, id, flg, mulo, ref c, ref kch, ref lu, ref htp, ref ff,
                    ref liqload);
                MdlPackingCalc.PreDrp(ff, htp, xPack.Index, liqload, pg,
                    pl, mulo, mug, flg, lu, ref dp, ref sup);
                c = c / sf;
                // Because these are doubles, an sf of zero gives infinity or NaN here rather than
                // throwing an exception.
                dp = dp / sf;
            }
            else
            {
                MdlPackingCalc.FlutCalc(xPack, url, pg, pl, UG,
                    UL, id, flg, mulo, ref c, ref kch, ref lu, ref htp, ref ff,
                    ref liqload);
                // If lu comes back as zero, ff/lu becomes infinity or NaN instead of throwing, and
                // that value flows into PreDrp.
                MdlPackingCalc.PreDrp(ff/lu, htp, xPack.Index, liqload, pg,
                    pl, mulo, mug, flg, lu, ref dp, ref sup);
            }
            aCapacity = c;
            aFFactor = ff;
            aLiqLoad = liqload;
            aPressDrop = dp;
            aHoldup = sup;

            aPackName = xPack.TypeName;
        }

        /// <summary>
        /// The DispIds fix each member's late-bound identity, so clients that call by number break
        /// if a member is renumbered or reordered.
        /// </summary>
        [Guid("2cfc2bf6-13ed-4721-b962-d2579bfb5b47"), ComVisible(true)]
        public interface _PackingHydraulic
        {
            [DispId(1)]
            int Param1 { [DispId(1)]get; [DispId(1)]set; }
            [DispId(2)]
            double Param2 { [DispId(2)]get; [DispId(2)]set; }
            [DispId(3)]
            double Param3 { [DispId(3)]get; [DispId(3)]set; }
            [DispId(4)]
            double Param4 { [DispId(4)]get; [DispId(4)]set; }
            [DispId(5)]
            double Param5 { [DispId(5)]get; [DispId(5)]set; }
            [DispId(6)]
            double Param6 { [DispId(6)]get; [DispId(6)]set; }
            [DispId(7)]
            double Param7 { [DispId(7)]get; [DispId(7)]set; }
            [DispId(8)]
            double Param8 { [DispId(8)]get; [DispId(8)]set; }
            [DispId(9)]
            double Param9 { [DispId(9)]get; [DispId(9)]set; }
            [DispId(10)]
            double Param10 { [DispId(10)]get; [DispId(10)]set; }
            [DispId(11)]
            double Param11 { [DispId(11)]get; [DispId(11)]set; }
            [DispId(12)]
            double Param12 { [DispId(12)]get; [DispId(12)]set; }
            [DispId(13)]
            double Param13 { [DispId(13)]get; [DispId(13)]set; }
            [DispId(14)]
            double Param14 { [DispId(14)]get; [DispId(14)]set; }
            [DispId(15)]
            double Param15 { [DispId(15)]get; [DispId(15)]set; }
            [DispId(16)]
            string Param16 { [DispId(16)]get; [DispId(16)]set; }

            /// <summary>
            /// DispId 17 follows the sixteen property IDs, and clients must call it before reading
            /// the output properties.
            /// </summary>
            [DispId(17)]
            void CalcStart();

        }

    }
}
