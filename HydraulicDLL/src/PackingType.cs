/*
 * PackingType holds the fixed catalog data for one packing type and derives hydraulic factors from
 * it. The constructor copies database values, fills a default when no thickness values are
 * supplied, and derives HydraulicDiameter and DryDropFactor when a negative argument shows the
 * value is missing. The classification properties (IsRing, IsPlasticBasedPacking, IsCarbonPacking
 * and the others) test Index against fixed lists or IpGroup against 3. The helper methods A1, Eps,
 * CorrFactorSigmaVisc, ConstructionTypeCode and ElementHeight combine those tests with
 * caller-supplied geometry or fluid data. Active is the only field that can change after
 * construction, so calls can come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace HydraulicDLL
{
    /// <summary>
    /// One instance per packing type; most branches below select behaviour by Index, so Index must
    /// match the numbering the switch lists were written for.
    /// </summary>
    public class PackingType
    {
        /// <summary>
        /// Stored as int although the constructor takes a short, so any short index fits; every
        /// switch below compares against this value.
        /// </summary>
        public readonly int Index;
        public readonly string TypeName;
        public readonly string SimplyfiedType;
        public readonly string SimplyfiedTypeExtended;
        public readonly string SurfaceCode;
        /// <summary>
        /// The only mutable field; no member of this class reads it, so changing it alters no
        /// computed value here.
        /// </summary>
        public bool Active;
        public readonly double Phi;
        public readonly double DefaultNTSM;
        public readonly short IpGroup;
        public readonly double A0;
        public readonly double A;
        public readonly double H1;
        public readonly double H2;
        public readonly double H3;
        public readonly double WeightFactor;
        public readonly double WeightVolume;
        public readonly double Height;
        public readonly string Helptopic;
        /// <summary>
        /// Never empty after construction: an empty thickness array becomes a single 0.0 entry, so
        /// callers can read Thickness[0] without a count check.
        /// </summary>
        public readonly List<double> Thickness;
        /// <summary>
        /// Stored as given; no member of this class reads VdIndex, HoldupExponent or Ffm.
        /// </summary>
        public readonly short VdIndex;
        public readonly double HoldupExponent;
        public readonly double Ffm;
        public readonly double HydraulicDiameter;
        public readonly double DryDropFactor;
        public readonly double Aof;
        public readonly double Bof;
        public readonly double MaxCapacity;
        public readonly double MaxPressureDropSi;
        public readonly double RingStabilityFactor;
        public readonly double RingMinThickness;
        public readonly double RingStandardThickness;
        /// <summary>
        /// The four C0/C1 coefficients are private and are read only through the C0 indexer and
        /// get_C1, which accept index 1 or 2.
        /// </summary>
        private readonly double C0_1;
        private readonly double C0_2;
        private readonly double C1_1;
        private readonly double C1_2;

        /// <summary>
        /// Copies each argument into its field; only Thickness, HydraulicDiameter and DryDropFactor
        /// get extra handling. Calling Count() on a null aThickness array throws, so callers must
        /// pass an array, even an empty one.
        /// </summary>
        public PackingType(short aIndex, bool aActive, string aTypeName, string aSimplyfiedType, string aSimplyfiedTypeExtended, string aSurfaceCode, string aHelpTopic, double aPhi, double aNTSM, short aIpGroup, double aA0, double aA, double aH1, double aH2, double aH3, double aWeightFactor, double aWeightVolume, double aHeight, double aCO_1, double aCO_2, double aC1_1, double aC1_2, double[] aThickness, short aVdIndex, double aHoldupExponent, double aFfm, double aHydraulicDiameter, double aDryDropFactor, double aAof, double aBof, double aMaxCapacity, double aMaxPressureDropSi, double aRingStabilityFactor, double aRingMinThickness, double aRingStandardThickness)
        {
            Index = aIndex;
            TypeName = aTypeName;
            SimplyfiedType = aSimplyfiedType;
            SimplyfiedTypeExtended = aSimplyfiedTypeExtended;
            SurfaceCode = aSurfaceCode;
            Active = aActive;
            Phi = aPhi;
            DefaultNTSM = aNTSM;
            IpGroup = aIpGroup;
            A0 = aA0;
            A = aA;
            H1 = aH1;
            H2 = aH2;
            H3 = aH3;
            WeightFactor = aWeightFactor;
            WeightVolume = aWeightVolume;
            Height = aHeight;
            C0_1 = aCO_1;
            C0_2 = aCO_2;
            C1_1 = aC1_1;
            C1_2 = aC1_2;
            Helptopic = aHelpTopic;
            RingStabilityFactor = aRingStabilityFactor;
            RingMinThickness = aRingMinThickness;
            RingStandardThickness = aRingStandardThickness;
            // A fresh list is built from the array's values, so later changes to the caller's
            // array do not reach Thickness.
            Thickness = new List<double>();
            // An empty array gives the single placeholder 0.0, keeping the list non-empty.
            if (aThickness.Count() == 0)
                Thickness.Add(0.0d);
            else
            {
                foreach (double i in aThickness)
                    Thickness.Add(i);
            }
            VdIndex = aVdIndex;
            HoldupExponent = aHoldupExponent;
            Ffm = aFfm;
            Aof = aAof;
            Bof = aBof;
            MaxCapacity = aMaxCapacity;
            MaxPressureDropSi = aMaxPressureDropSi;
            //Set data if DB values have not been read
            if (aHydraulicDiameter < 0d)
                HydraulicDiameter = 2.0d / aA0;
            else
            {
                // A negative argument signals a value that was not read and triggers the fallback
                // 2 / A0 above; for example A0 = 250 gives 0.008. A0 = 0 in that case would make
                // the value infinite.
                HydraulicDiameter = aHydraulicDiameter;
            }

            // Same negative-means-missing rule: a missing dry drop factor falls back to the area
            // value A.
            if (aDryDropFactor < 0d)
                DryDropFactor = aA;
            else
            {
                DryDropFactor = aDryDropFactor;
            }

        }


        /// <summary>
        /// Ring status comes only from IpGroup, not from Index; the ring-specific branches in
        /// StandardRingDensity, get_ExplicitThickness and CorrFactorSigmaVisc all depend on it.
        /// </summary>
        public bool IsRing
        {
            get
            {
                return IpGroup == 3;
            }
        }
        /// <summary>
        /// Uses the non-short-circuit &amp; operator, so both properties are always evaluated; the
        /// result is the same as with &amp;&amp;.
        /// </summary>
        public bool IsPlasticRingPacking
        {
            get
            {
                return IsRing & IsPlasticBasedPacking;
            }
        }
        /// <summary>
        /// True for every ring that is not on the IsPlasticBasedPacking index list.
        /// </summary>
        public bool IsMetalRingPacking
        {
            get
            {
                return IsRing & !IsPlasticBasedPacking;
            }
        }
        /// <summary>
        /// Offsetting by 15 turns the true cases into Index values 15, 16, 17, 34, 69 and 82 to 91.
        /// </summary>
        public bool IsPlasticBasedPacking
        {
            get
            {
                // For example Index 34 gives 34 - 15 = 19, which is a true case, while Index 18
                // gives 3 and returns false.
                switch (Index - 15)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 19:
                    case 54:
                    case 67:
                    case 68:
                    case 69:
                    case 70:
                    case 71:
                    case 72:
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                        {
                            return true;
                        }

                    // The explicitly listed false cases fall through to default, so they behave
                    // exactly like any index that is not listed, including negative results.
                    case 3:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    case 20:
                    case 22:
                    case 23:
                    case 24:
                    case 25:
                    case 26:
                    case 27:
                    case 28:
                    case 29:
                    case 30:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 41:
                    case 42:
                    case 43:
                    case 44:
                    case 45:
                    case 46:
                    case 47:
                    case 48:
                    case 49:
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 55:
                    case 57:
                    case 58:
                    case 59:
                    case 60:
                    case 61:
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    default:
                        {
                            return false;
                        }
                }
            }
        }
        /// <summary>
        /// With the offset of 72, the true cases are Index 72, 73 and 75; Index 74 (offset 2) and
        /// every other index return false. CorrFactorSigmaVisc forces the sigma factor to 1.0 for
        /// the same three indexes.
        /// </summary>
        public bool IsRombopack
        {
            get
            {
                switch (Index - 72)
                {
                    case 0:
                    case 1:
                    case 3:
                        {
                            return true;
                        }

                    case 2:
                    default:
                        {
                            return false;
                        }
                }
            }
        }
        /// <summary>
        /// Tests Index alone and never consults IpGroup, so on its own it does not exclude packings
        /// that IsRing reports as rings.
        /// </summary>
        public bool IsMetalBasedNonRingPacking
        {
            get
            {
                switch (Index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 18:
                    case 19:
                    case 20:
                    case 21:
                    case 22:
                    case 24:
                    case 29:
                    case 30:
                    case 41:
                    case 42:
                    case 45:
                    case 47:
                    case 48:
                    case 49:
                    case 60:
                    case 61:
                    case 67:
                    case 68:
                    case 72:
                    case 73:
                    case 74:
                    case 75:
                    case 76:
                    case 77:
                    case 78:
                    case 79:
                    case 81:
                    case 93:
                    case 97:
                    case 98:
                        {
                            return true;
                        }

                    // These false cases behave the same as default; any index missing from the
                    // true list returns false.
                    case 15:
                    case 17:
                    case 23:
                    case 25:
                    case 27:
                    case 28:
                    case 31:
                    case 33:
                    case 34:
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 43:
                    case 44:
                    case 46:
                    case 50:
                    case 52:
                    case 53:
                    case 54:
                    case 55:
                    case 56:
                    case 57:
                    case 58:
                    case 59:
                    case 62:
                    case 64:
                    case 65:
                    case 66:
                    case 69:
                    case 71:
                    case 80:
                    case 82:
                    case 84:
                    case 85:
                    case 86:
                    case 87:
                    case 88:
                    case 89:
                    case 90:
                    case 91:
                    case 92:
                    case 94:
                    case 96:
                    default:
                        {
                            return false;
                        }
                }
            }
        }
        /// <summary>
        /// The offset of 25 makes the true cases Index 25, 26, 27, 31, 32 and 44.
        /// ConstructionTypeCode gives code 33 to this same set below 800 mm diameter.
        /// </summary>
        public bool IsMelladurPacking
        {
            get
            {
                switch (Index - 25)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 6:
                    case 7:
                    case 19:
                        {
                            return true;
                        }

                    case 3:
                    case 5:
                    case 8:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 18:
                    default:
                        {
                            return false;
                        }
                }
            }
        }
        /// <summary>
        /// True only for Index 28, 33 and 43, the same indexes that ConstructionTypeCode always
        /// maps to code 41.
        /// </summary>
        public bool IsCarbonPacking
        {
            get
            {
                switch (Index)
                {
                    case 28:
                    case 33:
                    case 43:
                        {
                            return true;
                        }

                    default:
                        {
                            return false;
                        }
                }
            }
        }
        /// <summary>
        /// IndexerName exposes this indexer as the property C0 to languages that use named
        /// indexers; in C# it is accessed as packing[1] or packing[2].
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("C0")]
        public double this[short aIndex]
        {
            get
            {
                if (aIndex == 1)
                    return C0_1;
                else if (aIndex == 2)
                    return C0_2;
                // Any index other than 1 or 2 (0, 3 and negatives included) throws
                // ApplicationException, so callers must use 1-based positions 1 and 2.
                throw new ApplicationException(string.Format("Index {0} out of range", aIndex));
            }
        }
        /// <summary>
        /// Companion to the C0 indexer for the C1 coefficients, with the same rule that only 1 and
        /// 2 are valid.
        /// </summary>
        public double get_C1(short aIndex)
        {
            if (aIndex == 1)
                return C1_1;
            else if (aIndex == 2)
                return C1_2;
            throw new ApplicationException(string.Format("Index {0} out of range", aIndex));
        }
        /// <summary>
        /// Returns -1 for non-ring packings, so callers must treat negative values as "not
        /// applicable" rather than as a density.
        /// </summary>
        public double StandardRingDensity
        {
            get
            {
                // Worked example: A0 = 200 and RingStandardThickness = 0.3 give 100 * 0.3 / 1000 *
                // 7900 = 237.
                if (IsRing)
                    return A0 / 2.0d * RingStandardThickness / 1000.0d * 7900.0d; //Density steel
                return -1d;
            }
        }

        /// <summary>
        /// The result is either the caller's fallback rounded to two decimals or a fixed override
        /// for certain non-ring indexes.
        /// </summary>
        internal double get_ExplicitThickness(double aFallbackThickness)
        {
            // Math.Round uses banker's rounding by default, so 0.125 becomes 0.12, while 0.1234
            // also becomes 0.12.
            double ret = Math.Round(aFallbackThickness, 2);
            // Rings always keep the rounded fallback, even when their Index is one of the
            // overridden values below.
            if (!IsRing)
            {
                switch (Index)
                {
                    case 20:
                    case 21:
                    case 22:
                    case 48:
                    case 93:
                    case 80:
                        {
                            // Non-ring Index 20, 21, 22, 48, 80 or 93 ignores the fallback and
                            // returns 0.16; Index 23 returns 0.4. Other indexes keep the rounded
                            // fallback.
                            ret = 0.160d;
                            break;
                        }

                    case 23:
                        {
                            ret = 0.400d;
                            break;
                        }

                }
            }

            return ret;
        }
        /// <summary>
        /// Maps only the type name "CY" to one general name; every other TypeName is returned
        /// unchanged.
        /// </summary>
        public string GeneralPackingType
        {
            get
            {
                string packingType = TypeName;
                // The ?? "" only keeps the switch away from a null value; a null TypeName reaches
                // default and is returned as null.
                switch (packingType ?? "")
                {
                    case "CY":
                        {
                            // CY32, CY45, CY60
                            return "CY64";
                        }
                    default:
                        {
                            return TypeName;
                        }
                }
            }
        }
        /// <summary>
        /// For listed indexes, subtracts A0 times the sheet thickness scaled by 1/1000 from one;
        /// all other indexes return exactly 1.0.
        /// </summary>
        public double A1(double aSheetThickness)
        {
            switch (Index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 25:
                case 26:
                case 27:
                case 29:
                case 30:
                case 31:
                case 32:
                case 34:
                case 41:
                case 42:
                case 45:
                case 47:
                case 60:
                case 67:
                case 69:
                case 74:
                case 76:
                case 77:
                case 78:
                case 79:
                case 81:
                case 97:
                case 98:
                    {
                        // Example: A0 = 250 and aSheetThickness = 0.2 give 1 - 250 * 0.2 / 1000 =
                        // 0.95.
                        return 1.0d - A0 * aSheetThickness / 1000.0d;
                    }

                default:
                    {
                        return 1.0d;
                    }
            }
        }
        /// <summary>
        /// Uses the same formula as A1 for most of the same indexes, but gives Index 35 to 40 and
        /// 46 half the area term and scales Index 69 by 1.72. Where both methods list an index in
        /// their first group they return identical values.
        /// </summary>
        public double Eps(double aSheetThickness)
        {
            switch (Index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 25:
                case 26:
                case 27:
                case 29:
                case 30:
                case 31:
                case 32:
                case 34:
                case 41:
                case 42:
                case 45:
                case 47:
                case 60:
                case 67:
                case 74:
                case 76:
                case 77:
                case 78:
                case 79:
                case 81:
                case 97:
                case 98:
                    {
                        // Example: A0 = 250 and thickness 0.2 give 0.95, the same as A1 for that
                        // index.
                        return 1.0d - A0 * aSheetThickness / 1000.0d;
                    }

                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 46:
                    {
                        // With A0 halved, A0 = 250 and thickness 0.2 give 1 - 125 * 0.2 / 1000 =
                        // 0.975.
                        return 1.0d - A0 / 2.0d * aSheetThickness / 1000.0d;
                    }

                case 69:
                    {
                        // Index 69 is in A1's plain group but differs here: A0 = 250 and thickness
                        // 0.2 give 1 - 0.05 * 1.72 = 0.914.
                        return 1.0d - A0 * aSheetThickness / 1000.0d * 1.72d;
                    }

                default:
                    {
                        return 1.0d;
                    }
            }
        }
        /// <summary>
        /// Builds a surface-tension factor in one of three families (rings, Index 68 or 19, all
        /// others), then multiplies it by a viscosity factor. Index 76 and 77 then replace the
        /// result completely. aLiquidStream, aRhoLiquid and aDiameterM matter only in the third
        /// family, and aRhoLiquid also matters for Index 76 and 77.
        /// </summary>
        public double CorrFactorSigmaVisc(double aSigma, double aViscLiquid, double aLiquidStream, double aRhoLiquid, double aDiameterM)
        {
            double b, d, a, CFsigma, c, viscFactor;
            // Ring bands join without jumps: at sigma 3.74 the power law gives about 0.980, and
            // the upper ramp starts at 0.98 at sigma 27 and reaches 1.0 at sigma 72.
            if (IsRing)
            {
                if (aSigma < 3.74d)
                    CFsigma = 1.000122d * Math.Pow(aSigma / 5.0d, 0.07d);
                else if (aSigma > 27.0d)
                    CFsigma = 0.020d * (aSigma - 27.0d) / 45.0d + 0.98d;
                else
                {
                    CFsigma = 0.980d; //sigma correction is negligant for surface tension between 3.74 and 27
                }
            }
            else if (Index == 68 | Index == 19)
            {
                // M250.xl (Direkt Flow)
                if (aSigma < 5.0d)
                    CFsigma = 0.775d * Math.Pow(aSigma, 0.133d);
                else if (aSigma > 27.0d)
                    CFsigma = 0.83616d * Math.Pow(aSigma, 0.0416d);
                else
                {
                    // The two power laws meet this constant near the band edges: 0.775 * 5^0.133
                    // is about 0.96, and 0.83616 * 27^0.0416 is also about 0.96.
                    CFsigma = 0.960d;
                }
            }
            else
            {
                // c is the liquid volume flow (mass stream over density) divided by the column
                // cross-section pi * d^2 / 4. Example: stream 10000, density 1000 and diameter 1
                // give 10 / 0.785 = 12.7. It is computed before the sigma test even though only
                // the high-sigma cases and Index 7 use it.
                c = aLiquidStream / aRhoLiquid / (Math.PI * (aDiameterM * aDiameterM / 4.0d));

                // 0.807 * 5^0.133 is about 1.0, so this low-sigma branch joins the 1.0 used
                // between sigma 5 and 27.
                if (aSigma < 5.0d)
                    CFsigma = 0.807d * Math.Pow(aSigma, 0.133d);
                else if (aSigma > 27.0d)
                {
                    // Each named TypeName has its own curve in sigma and in the liquid load c. A
                    // null or unlisted TypeName uses the default power law, which is about 1.0 at
                    // sigma 27.
                    switch (TypeName)
                    {
                        case "M170.X":
                            {
                                // Forms of the type 1 + f(c) * (sigma - 27) / 45 equal exactly 1
                                // at sigma 27 and add the full f(c) at sigma 72; for example, the
                                // flat 0.04 branch gives 1.04 at sigma 72.
                                if (c < 50.0d)
                                    CFsigma = 1.0d + (0.0d * Math.Pow(c, 2.0d) + 0.000715d * c - 0.0059d) * (aSigma - 27.0d) / 45.0d;
                                else
                                    CFsigma = 1.0d + 0.04d * (aSigma - 27.0d) / 45.0d;
                                break;
                            }

                        case "M2X":
                            {
                                CFsigma = 1.172900d * Math.Pow(aSigma, -0.04822d);
                                break;
                            }

                        case "M2Y":
                            {
                                if (c < 15.0d)
                                {
                                    CFsigma = 1.0d + (-0.0001d * Math.Pow(c, 2.0d) + 0.008135d * c - 0.05954d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d + 0.04d * (aSigma - 27.0d) / 45.0d;
                                }

                                break;
                            }

                        case "M202.Y":
                            {
                                CFsigma = 0.749d * Math.Pow(aSigma, 0.088d);
                                break;
                            }

                        case "M250.X":
                            {

                                // Example at sigma 72: b is about 0.0025 and a is about 0.925, so
                                // c = 30 gives about 1.0, which matches the constant 1.0 used from
                                // 30 to 60.
                                if (c < 30.0d)
                                {
                                    b = 55.55E-06d * aSigma - 0.0015d;
                                    a = -1.6667d / 1000.0d * aSigma + 1045.0d / 1000.0d;
                                    CFsigma = b * c + a;
                                }
                                else if (c < 60.0d)
                                    CFsigma = 1.0d;
                                else if (c < 90.0d)
                                {
                                    // At sigma 72 and c = 60 this line gives about -0.00133 * 60 +
                                    // 1.08 = 1.0, so the curve starts level with the plateau
                                    // before it.
                                    b = -29.63E-06d * aSigma + 0.0008d;
                                    a = 1.778d / 1000.0d * aSigma + 0.952d;
                                    CFsigma = b * c + a;
                                }
                                else
                                {
                                    b = -29.63E-06d * aSigma + 0.0008d;
                                    a = 1.778d / 1000.0d * aSigma + 0.952d;
                                    // Load above 90 is clamped to 90, so the factor stays at its c
                                    // = 90 value for any larger load.
                                    CFsigma = b * 90.0d + a;
                                }

                                break;
                            }

                        case "M250.Y":
                            {
                                if (c < 57.6d)
                                {
                                    CFsigma = 1.0d + (-0.00008d * Math.Pow(c, 2.0d) + 0.0055d * c - 0.0514d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d;
                                }

                                break;
                            }

                        case "M252.Y":
                        case "M222.Y":
                            {
                                if (c < 48.0d)
                                {
                                    CFsigma = 1.0d + (-27.7E-06d * Math.Pow(c, 2.0d) + 0.002673d * c - 0.02445d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d + 0.04d * (aSigma - 27.0d) / 45.0d;
                                }

                                break;
                            }

                        case "M350.X":
                            {
                                // Starts from the default power law; between c 60 and 90 it
                                // subtracts a linear correction that is about zero at c = 60
                                // (sigma 72: 0.00303 * 60 - 0.1818 is about 0). Above 90 the
                                // correction is frozen at its c = 90 value.
                                if (c < 60.0d)
                                {
                                    CFsigma = 0.845d * Math.Pow(aSigma, 0.051d);
                                }
                                else if (c < 90.0d)
                                {
                                    CFsigma = 0.845d * Math.Pow(aSigma, 0.051d);
                                    b = 67.333E-06d * aSigma - 0.00182d;
                                    a = -4.04E-03d * aSigma + 0.10908d;
                                    CFsigma = CFsigma - (b * c + a);
                                }
                                else
                                {
                                    CFsigma = 0.845d * Math.Pow(aSigma, 0.051d);
                                    b = 67.333E-06d * aSigma - 0.00182d;
                                    a = -4.04E-03d * aSigma + 0.10908d;
                                    CFsigma = CFsigma - (b * 90.0d + a);
                                }

                                break;
                            }

                        case "M350.Y":
                            {
                                if (c < 15.0d)
                                {
                                    CFsigma = 1.0d + (-0.0001d * Math.Pow(c, 2.0d) + 0.008135d * c - 0.05954d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d + 0.04d * (aSigma - 27.0d) / 45.0d;
                                }

                                break;
                            }

                        case "M352.Y":
                            {
                                if (c < 45.0d)
                                {
                                    CFsigma = 1.0d + (-1.87E-05d * Math.Pow(c, 2.0d) + 0.003281d * c - 0.0498d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d + 0.06d * (aSigma - 27.0d) / 45.0d;
                                }

                                break;
                            }

                        case "M452.Y":
                            {
                                // b and a depend only on sigma; c is clamped to the range 5 to 20
                                // before the linear formula is applied.
                                b = 148.148E-06d * aSigma - 0.004d;
                                a = -2.2963E-03d * aSigma + 1.0621d;
                                if (c < 5.0d)
                                    CFsigma = b * 5.0d + a;
                                else if (c < 20.0d)
                                    CFsigma = b * c + a;
                                else
                                    CFsigma = b * 20.0d + a;
                                break;
                            }

                        case "M500.Y":
                            {
                                if (c < 16.0d)
                                {
                                    CFsigma = 1.0d + (0.0d * Math.Pow(c, 2.0d) + 0.0051d * c - 0.0212d) * (aSigma - 27.0d) / 45.0d;
                                }
                                else
                                {
                                    CFsigma = 1.0d + 0.06d * (aSigma - 27.0d) / 45.0d;
                                }

                                break;
                            }

                        case "M602.Y":
                            {
                                // Load is capped at 40: any c of 40 or more gives the value at c =
                                // 40.
                                if (c < 40.0d)
                                {
                                    b = 55.5556E-06d * aSigma - 0.0015d;
                                    a = -1.111E-03d * aSigma + 1030.0d / 1000.0d;
                                    CFsigma = b * c + a;
                                }
                                else
                                {
                                    b = 55.5556E-06d * aSigma - 0.0015d;
                                    a = -1.111E-03d * aSigma + 1030.0d / 1000.0d;
                                    CFsigma = b * 40.0d + a;
                                }

                                break;
                            }

                        case "M752.Y":
                            {
                                // At sigma 72 and c = 15 the first line gives about 0.012 * 15 +
                                // 0.82 = 1.0, which meets the 1.0 plateau used from 15 to 35.
                                // Above 90 the last segment is clamped at c = 90.
                                if (c < 15.0d)
                                {
                                    b = 266.67E-06d * aSigma - 0.0072d;
                                    a = -4.0E-03d * aSigma + 1108.0d / 1000.0d;
                                    CFsigma = b * c + a;
                                }
                                else if (c < 35.0d)
                                    CFsigma = 1.0d;
                                else if (c < 90.0d)
                                {
                                    b = 36.36E-06d * aSigma - 0.00098d;
                                    a = -1.273E-03d * aSigma + 1034.36d / 1000.0d;
                                    CFsigma = b * c + a;
                                }
                                else
                                {
                                    b = 36.36E-06d * aSigma - 0.00098d;
                                    a = -1.273E-03d * aSigma + 1034.36d / 1000.0d;
                                    CFsigma = b * 90.0d + a;
                                }

                                break;
                            }

                        case "MCC-2":
                        case "MCC-3":
                        case "AYPlus DC":
                            {
                                // These three type names share the default power law explicitly.
                                CFsigma = 0.845d * Math.Pow(aSigma, 0.051d);
                                break;
                            }

                        case "OF-C.36":
                            {
                                CFsigma = 1.012d - 0.444E-03d * aSigma;
                                break;
                            }

                        case "KSP11":
                            {
                                // This type ignores surface tension at high sigma.
                                CFsigma = 1.0d;
                                break;
                            }

                        default:
                            {
                                CFsigma = 0.845d * Math.Pow(aSigma, 0.051d);
                                break;
                            }
                    }
                }
                else
                {
                    CFsigma = 1.0d;
                }

                // Index 7 also scales the factor at low load in every sigma band: c = 0 multiplies
                // it by 0.91 and c = 20 by 1.0, so the two regimes join.
                if (Index == 7)
                {
                    // M350.Y20d
                    if (c < 20.0d)
                        CFsigma = CFsigma * (0.0045d * c + 0.91d);
                }

                // These indexes match the true cases of IsRombopack; the forced 1.0 replaces every
                // surface-tension result above but still receives the viscosity factor.
                if ((Index == 72) | (Index == 73) | (Index == 75))
                {
                    CFsigma = 1.0d; // Rombopak 4M, 6M, BX1;
                }
            }

            // Only viscosities above 1 reduce the factor; for example, 10 gives 10^-0.0241 = about
            // 0.946, while values of 1 or below leave it unchanged.
            if (aViscLiquid > 1.0d)
                viscFactor = 1.0d / Math.Pow(aViscLiquid, 0.0241d);
            else
            {
                viscFactor = 1.0d;
            }

            CFsigma *= viscFactor;
            // For Index 76 and 77 this overwrites everything, including the viscosity factor, with
            // a product of ratios to reference values. The reference conditions sigma 72,
            // viscosity 1 and density 1000 give exactly 1.0.
            if ((Index == 76) | (Index == 77))
                CFsigma = Math.Pow(aSigma / 72.0d, 0.068d) * Math.Pow(aViscLiquid / 1.0d, -0.014d) * Math.Pow(aRhoLiquid / 1000.0d, -0.068d); // Garvilin SORS. For SNR no correlation available. SORS is used here.
            return CFsigma;
        }
        /// <summary>
        /// Picks a construction code by diameter band (up to 300, above 300 and below 800, 800 and
        /// above) and then by Index. Carbon indexes are overridden at the end, so the bands never
        /// decide their code.
        /// </summary>
        public short ConstructionTypeCode(double aDiameterMM)
        {
            short ret;
            // Both boundaries are inclusive on the lower band: 300 mm uses this first band and 800
            // mm falls to the last one.
            if (aDiameterMM <= 300.0d)
                switch (Index - 25)
                {
                    // After the offset of 25 these are Index 25, 26, 27, 31, 32 and 44, the
                    // IsMelladurPacking set; every other index gets code 4 here.
                    case 0:
                    case 1:
                    case 2:
                    case 6:
                    case 7:
                    case 19:
                        {
                            ret = 33; // 30mm Steg
                            break;
                        }

                    default:
                        {
                            ret = 4; // 45mm
                            break;
                        }
                }
            else if (aDiameterMM < 800.0d)
                switch (Index - 15)
                {
                    // With the offset of 15 these are again Index 25, 26, 27, 31, 32 and 44, so
                    // that set keeps code 33 up to just under 800 mm.
                    case 10:
                    case 11:
                    case 12:
                    case 16:
                    case 17:
                    case 29:
                        {
                            ret = 33;
                            break;
                        }

                    // These are Index 15, 16, 17 and 34, the first four entries of the
                    // IsPlasticBasedPacking list.
                    case 0:
                    case 1:
                    case 2:
                    case 19:
                        {
                            // Splits the middle band at 555 mm: Index 16 at 600 mm gives 2, and at
                            // 500 mm it gives 1.
                            if (aDiameterMM >= 555.0d)
                                ret = 2;
                            else
                            {
                                ret = 1;
                            }

                            break;
                        }

                    default:
                        {
                            ret = 1; // 90° Geflechte
                            break;
                        }
                }
            else
            {
                // From 800 mm upward the code comes from a direct Index table; indexes not listed
                // get 2.
                switch (Index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                    case 17:
                    case 23:
                    case 24:
                    case 34:
                    case 41:
                    case 42:
                    case 45:
                    case 47:
                    case 69:
                    case 74:
                    case 78:
                    case 79:
                    case 81:
                        {
                            ret = 6;
                            break;
                        }

                    case 18:
                    case 19:
                    case 29:
                    case 30:
                    case 67:
                    case 68:
                    case 97:
                        {
                            ret = 3;
                            break;
                        }

                    case 25:
                    case 26:
                    case 27:
                    case 31:
                    case 32:
                    case 44:
                        {
                            ret = 35;
                            break;
                        }

                    case 22:
                        {
                            ret = 1;
                            break;
                        }

                    default:
                        {
                            ret = 2;
                            break;
                        }
                }
            }

            // Runs after every band, so Index 28, 33 and 43 (the IsCarbonPacking set) return 41 at
            // any diameter.
            switch (Index)
            {
                case 28:
                case 33:
                case 43:
                    {
                        ret = 41;
                        break;
                    }
            }

            return ret;
        }
        /// <summary>
        /// Returns the catalog Height except for four type names, where the materials listed for
        /// each replace it with a fixed value.
        /// </summary>
        public double ElementHeight(string aMaterial)
        {
            double ret;
            string tmpPackingTyp = TypeName;
            // Null TypeName or material becomes "" through ??, which reaches default and returns
            // Height; the match is exact and case-sensitive.
            switch (tmpPackingTyp ?? "")
            {
                case "N125.X":
                    {
                        // Only the listed materials change the result; any other material string,
                        // including a differently cased one, keeps Height.
                        switch (aMaterial ?? "")
                        {
                            case "PVDF":
                                {
                                    ret = 0.315d;
                                    break;
                                }

                            case "PFA":
                                {
                                    ret = 0.312d;
                                    break;
                                }

                            default:
                                {
                                    ret = Height;
                                    break;
                                }
                        }

                        break;
                    }

                case "N125.Y":
                    {
                        switch (aMaterial ?? "")
                        {
                            case "PVDF":
                                {
                                    ret = 0.313d;
                                    break;
                                }

                            case "PFA":
                                {
                                    ret = 0.307d;
                                    break;
                                }

                            default:
                                {
                                    ret = Height;
                                    break;
                                }
                        }

                        break;
                    }

                case "N250.X":
                    {
                        switch (aMaterial ?? "")
                        {
                            // This type has an override only for PVDF; PFA and every other
                            // material use Height.
                            case "PVDF":
                                {
                                    ret = 0.314d;
                                    break;
                                }

                            default:
                                {
                                    ret = Height;
                                    break;
                                }
                        }

                        break;
                    }

                case "N250.Y":
                    {
                        switch (aMaterial ?? "")
                        {
                            case "PVDF":
                                {
                                    ret = 0.313d;
                                    break;
                                }

                            case "PFA":
                                {
                                    ret = 0.31d;
                                    break;
                                }

                            default:
                                {
                                    ret = Height;
                                    break;
                                }
                        }

                        break;
                    }

                default:
                    {
                        ret = Height;
                        break;
                    }
            }

            return ret;
        }
    }
}
