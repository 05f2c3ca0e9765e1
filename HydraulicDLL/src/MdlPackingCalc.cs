/*
 * Computes gas-load capacity (flooding), pressure drop and liquid holdup for column packings
 * described by a static table of PackingType entries. InitPack must run first: it builds
 * PackingTypes, which FlutCalc checks and which PreDrp and the two lookup methods read. FlutCalc
 * iterates a capacity correlation and returns, through ref parameters, the actual load factor, the
 * capacity, their percent ratio and a reference load. It also stores the packing's Eps in the
 * shared field mEps. PreDrp reads that field, so for corrugated entries it needs a prior FlutCalc
 * call for the same packing and sheet thickness.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace HydraulicDLL
{
    /// <summary>
    /// All state lives in two static fields, so every caller shares one table and one mEps value.
    /// </summary>
    static class MdlPackingCalc
    {

        /// <summary>
        /// Keyed by packing index (the first SetPackingData argument), not by position, and the
        /// keys have gaps such as 19 and 20. It is null until InitPack runs, and each InitPack call
        /// replaces it with a new dictionary.
        /// </summary>
        public static Dictionary<int, PackingType> PackingTypes;

        /// <summary>
        /// Eps of the last packing and sheet thickness passed to FlutCalc. PreDrp's corrugated
        /// branch takes its log and divides by its 2.5th power, so a zero value (no prior FlutCalc
        /// call) makes the pressure drop infinite or NaN.
        /// </summary>
        static double mEps;


        /// <summary>
        /// Finds the capacity load factor for aPack in a column of diameter aDiameterM. The liquid
        /// flow passed to CorrFactorSigmaVisc is scaled by X1, the ratio of capacity to actual gas
        /// load from the previous pass, so the correction is evaluated near the capacity point.
        /// Passes repeat until X1 changes by less than 0.1 % or ten passes have run. aOutF2 is the
        /// actual load, aOutFmax the capacity after the diameter factor aOutFkorr, aOutF1 their
        /// ratio in percent, aOutLl the liquid load per area, and aOutFmaxl a reference load from
        /// the inverse step.
        /// </summary>
        public static void FlutCalc(PackingType aPack, double aSheetThickness, double aRhoG, double aRhoL, double aGStr, double aLStr, double aDiameterM,
                                   double aSigma, double aVisL, ref double aOutF1, ref double aOutFmax, ref double aOutFkorr, ref double aOutFmaxl, ref double aOutF2, ref double aOutLl)
        {

            // Set by A1 inside the loop; the inverse step after the loop uses the value from the
            // last pass.
            double A = 0.0;
            // Liquid-flow multiplier. Starting at 1 means the first pass uses the real liquid
            // flow.
            double X1 = 1.0;
            // Kept outside the loop so that the inverse step reuses the last pass's correction
            // factor.
            double f_corr = 0.0;


            //------------- Sonderfaelle abfangen --------------------------------
            if (PackingTypes == null)
                throw new DataException("Packing data not initialised");


            //---------------- Berechnung Fluten ---------------------------------------------------
            double FmaxOld; // Alter Wert fuer f maximal, verwendet fuer Abbruch bei konstantem Wert
            // Holds several quantities in turn: first (sqrt(rhoL/rhoG)/StrVerh)^0.5, then the
            // capacity factor before the diameter correction. The inverse step reads this last
            // value.
            double FmaxF6 = 0.0; // Hilfsvariable;
            double h, Fmax, StrVerh, Apackung, Fmaxl, FmaxL1;
            int I;
            int IMax;

            // Liquid-to-gas flow ratio. With aGStr = 0 and aLStr > 0 it is infinite, the first
            // branch below then yields a zero capacity, and aOutF1 ends as 0/0 = NaN.
            StrVerh = aLStr / aGStr;
            // Second pass counter. It passes 10 on the tenth pass, the same point at which the for
            // loop ends.
            IMax = 1;

            for (I = 1; I <= 10; I++)
            {
                // Liquid flow times X1. The first pass uses the actual flow; later passes use the
                // flow scaled by the previous capacity-to-load ratio, e.g. X1 = 1.6 means 60 %
                // more liquid.
                f_corr = aPack.CorrFactorSigmaVisc(aSigma, aVisL, aLStr * X1, aRhoL,// 'fm^3/m^2
                aDiameterM);
                // h is the correction factor that multiplies each capacity curve. After the loop
                // it is reused for a different quantity.
                h = f_corr;
                // Reset on every pass, so entries and diameters that skip the diameter block
                // report a factor of 1.
                aOutFkorr = 1;

                // Packing scale factor for this sheet thickness; it multiplies the squared curve
                // value here and again in the inverse step.
                A = aPack.A1(aSheetThickness);
                // With liquid present, capacity comes from the largest of the packing's curves
                // h*C1(k)*x/(x+aPack[k]), where x = FmaxF6 falls as the liquid ratio rises.
                if (StrVerh > 0.0)
                {
                    // Example: rhoL/rhoG = 400 and StrVerh = 2 give sqrt(400)/2 = 10, and the next
                    // line makes x = sqrt(10) ≈ 3.16.
                    FmaxF6 = Math.Sqrt(aRhoL / aRhoG) / StrVerh;
                    FmaxF6 = Math.Sqrt(FmaxF6);
                    Fmax = h * aPack.get_C1(2) / (FmaxF6 + aPack[2]);
                    Apackung = h * aPack.get_C1(1) / (FmaxF6 + aPack[1]) * FmaxF6;
                    FmaxL1 = h * aPack.get_C1(2) / (FmaxF6 + aPack[2]) * FmaxF6;
                    // Keep whichever of the two curves gives the larger value.
                    if (FmaxL1 > Apackung)
                        Apackung = FmaxL1;
                    // Index 41, which InitPack registers, adds a third curve with fixed
                    // coefficients 0.37 and 0.8. That curve only matters where it exceeds both
                    // others.
                    if (aPack.Index == 41)
                    {
                        FmaxL1 = h * 0.37 / (FmaxF6 + 0.8);
                        FmaxL1 = FmaxL1 * FmaxF6;
                        if (FmaxL1 > Apackung)
                            Apackung = FmaxL1;
                    }
                    // Index 47 likewise adds a curve, here with 0.397 and 0.815.
                    if (aPack.Index == 47)
                    {
                        FmaxL1 = h * 0.397 / (FmaxF6 + 0.815);
                        FmaxL1 = FmaxL1 * FmaxF6;
                        if (FmaxL1 > Apackung)
                            Apackung = FmaxL1;
                    }
                }
                else if (aPack.get_C1(2) > 0.0)
                    Apackung = aPack.get_C1(2);
                else
                {
                    // When the liquid ratio is not positive, the packing's constant is used
                    // directly (C1(2) when positive, else C1(1)) without the factor h.
                    Apackung = aPack.get_C1(1);
                }

                // The curve value is squared, then multiplied by A and by sqrt((rhoL-rhoG)/rhoG),
                // which is what dividing by sqrt(rhoG/(rhoL-rhoG)) amounts to.
                Apackung = Apackung * Apackung;
                // Equal densities make this 0, and rhoL below rhoG gives NaN. Multiplying by
                // sqrt(rhoG) on the next line turns the result into a gas load factor.
                Fmax = Apackung * A / Math.Sqrt(aRhoG / (aRhoL - aRhoG));
                FmaxF6 = Fmax * Math.Sqrt(aRhoG);
                // Capacity before the diameter factor; it is replaced below when the diameter
                // block applies.
                aOutFmax = FmaxF6;

                // Stored in the shared field that PreDrp reads, so the value from the most recent
                // FlutCalc call is the one PreDrp uses.
                mEps = aPack.Eps(aSheetThickness);
                // The diameter correction applies only to non-ring entries other than indices 72,
                // 73 and 75, and only below 1 m. At 1 m and above, aOutFkorr stays 1.
                if (!(aPack.IsRing || (aPack.Index == 72) || (aPack.Index == 73) || (aPack.Index == 75)))
                {
                    if (aDiameterM < 1.0)
                    {
                        double phi, s, C_F, K_F;
                        // phi is in degrees and is converted with phi/180*pi for Math.Sin.
                        s = 2.0 / aPack.A0;
                        phi = aPack.Phi;
                        // C_F is Liss times D and K_F is Kiss times D squared, so C_F/K_F reduces
                        // to (Liss/Kiss)/D. F_1 is the same expression at D = 1, so F_2/F_1 is 1
                        // at 1 m and falls as D shrinks.
                        C_F = 2.0 * aDiameterM * Math.Sin(phi / 180.0 * Math.PI) / Math.Pow(s, 2.0);
                        K_F = Math.Sin(2.0 * phi / 180.0 * Math.PI) / (1.37 * Math.Pow(s, 3.0)) * (Math.Pow(aDiameterM, 2.0) * Math.PI / 4.0);
                        double Liss, Kiss, F_1, F_2;
                        Liss = 2.0 * Math.Sin(phi / 180.0 * Math.PI) / Math.Pow(s, 2.0);
                        Kiss = Math.Sin(2.0 * phi / 180.0 * Math.PI) / (1.37 * Math.Pow(s, 3.0)) * (Math.PI / 4.0);
                        // Example: A0 = 100 and phi = 45 give s = 0.02 and Liss/Kiss =
                        // 4*1.37*s/(pi*cos phi) ≈ 0.0493, so F_1 ≈ 0.951. At D = 0.5 m, F_2 ≈ 1 -
                        // 0.0987 = 0.901 and aOutFkorr = (0.948)^0.8 ≈ 0.958.
                        F_1 = 1.0 - Liss / Kiss;
                        F_2 = 1.0 - C_F / K_F;
                        aOutFkorr = Math.Pow(F_2 / F_1, 0.8);
                        // The factor scales the capacity, not the actual load, so a factor below 1
                        // raises aOutF1 for small columns.
                        aOutFmax = aOutFkorr * FmaxF6;
                    }
                }


                // Column cross-section pi*D^2/4 in m^2, e.g. 0.785 for D = 1 m.
                Fmaxl = Math.PI * (aDiameterM * aDiameterM / 4.0); // m^2
                // If aGStr is a mass flow per hour, dividing by 3600, the area and sqrt(rhoG)
                // gives gas velocity times sqrt(rhoG), the load factor that is compared with the
                // capacity.
                aOutF2 = aGStr / 3600.0 / Fmaxl / Math.Sqrt(aRhoG);
                // Percent of capacity: a load of 2.1 against a capacity of 3.0 gives 70.
                aOutF1 = 100.0 * aOutF2 / aOutFmax;

                // Fluessigkeitsbelastung
                aOutLl = StrVerh * aGStr / (Fmaxl * aRhoL);

                // The previous multiplier is kept for the convergence test.
                FmaxOld = X1;
                // New multiplier, capacity over actual load, applied to the liquid flow on the
                // next pass.
                X1 = aOutFmax / aOutF2;

                // Stop once the multiplier changes by less than 0.1 %; e.g. going from 1.5500 to
                // 1.5508 is a 0.05 % change.
                if (Math.Abs(X1 / FmaxOld - 1.0) < 1E-3)
                {
                    break;
                }

                IMax = IMax + 1;
                if (IMax > 10)
                {
                    break;
                }
            }

            // ---------------------  inverse Berechnung des Lastfaktors ----------------------   
            double InvF2;
            // aOutFmax is FmaxF6 times aOutFkorr, so F1/100*FmaxF6 equals aOutF2/aOutFkorr. InvF2
            // is therefore the actual load without the diameter factor, times StrVerh and
            // sqrt(rhoG/rhoL), divided by A.
            InvF2 = StrVerh * aOutF1 / 100.0 * FmaxF6 * Math.Sqrt(aRhoG / aRhoL) / A;
            // h now holds sqrt(InvF2/sqrt(rhoL-rhoG)), which the linear forms below subtract in
            // place of the x used inside the loop.
            h = InvF2 / Math.Sqrt(aRhoL - aRhoG);
            h = Math.Sqrt(h);
            double FmaxL0;
            // ' berechne max. Last fuer Wirkungsquerschnitt
            FmaxL0 = f_corr * aPack.get_C1(1) - aPack[1] * h;
            FmaxL1 = f_corr * aPack.get_C1(2) - aPack[2] * h;
            if (FmaxL1 > FmaxL0)
                FmaxL0 = FmaxL1;
            if (aPack.Index == 41)
            {
                FmaxL1 = f_corr * 0.37 - 0.8 * h;
                if (FmaxL1 > FmaxL0)
                    FmaxL0 = FmaxL1;
            }
            if (aPack.Index == 47)
            {
                FmaxL1 = f_corr * 0.397 - 0.815 * h;
                if (FmaxL1 > FmaxL0)
                    FmaxL0 = FmaxL1;
            }
            // Squared and scaled the same way as the capacity inside the loop, but without the
            // diameter factor.
            FmaxL0 = FmaxL0 * FmaxL0;
            // ' max spezifischer Belastungsfaktor [ms^1]
            aOutFmaxl = FmaxL0 * A / Math.Sqrt(aRhoG / (aRhoL - aRhoG)) * Math.Sqrt(aRhoG); // OutFmaxl ist Bezugsgroesse
        }
        /// <summary>
        /// Returns the pressure drop aOutDpm and holdup aOutHl for table key aIpTyp at gas load
        /// aFvd and per-hour liquid load aWlL. Ring entries and indices 19, 68, 76 and 77 use a
        /// quadratic law built from P.A. Other entries with positive Aof use a dry friction law
        /// with Aof, Bof and the hydraulic diameter. All remaining entries get -999. Above the load
        /// point Ffm*aFmaxL, each modelled branch switches to a cubic in log space that reaches 12
        /// at aFvd = aFmaxL (3 for indices 19 and 68).
        /// </summary>
        public static void PreDrp(double aFvd, double aFmaxL, int aIpTyp, double aWlL, double aRhoG, double aRhoL, double aVisL, double aVisG,
                                 double aSigma, double aFkorr, ref double aOutDpm, ref double aOutHl)
        {

            double VfTrop, Deltap, KappaL, F;
            double Cf, lr1;
            double Re;
            double rw2;
            double FLGrt;


            // A key not added by InitPack makes the dictionary indexer throw KeyNotFoundException.
            // A table that was never built (InitPack not run) throws NullReferenceException.
            PackingType P = PackingTypes[aIpTyp];

            double Lft;
            // Hilfsvariable
            double lr = 0;

            // u and rw1 stay 0 when there is no liquid, which makes k exactly 1 further down.
            double u = 0;
            double rw, rw1 = 0;

            double LftBel;
            double fHdl; // Profilfaktor

            // Konstanten
            double Mu = Math.Pow((1000.0 * aVisL / aRhoL), 0.25);
            // 14/sigma clamped to the range 1 to 9: sigma = 20 gives 1, sigma = 7 gives 2 and
            // sigma = 1 gives 9. sigma = 0 gives infinity, which is clamped to 9. Only the special
            // group below uses this value.
            VfTrop = 14.0 / aSigma;
            VfTrop = Math.Min(9.0, VfTrop);
            VfTrop = Math.Max(1.0, VfTrop);
            //    /* Mu^.25 */

            // Flutgrenze
            double FFluoi;
            double wlL;

            // Per-hour liquid load converted to per second. The holdup branch tests it against
            // zero, so a zero or negative load takes the no-liquid path.
            wlL = aWlL / 3600.0;


            // Holdup
            if (wlL > 0.0)
            {
                // Natural log of the per-hour load. -0.69315 is ln 0.5, so the quadratic-in-log
                // form applies to loads above 0.5.
                var XLlwl = Math.Log(wlL * 3600.0); // [m3/(m2h)], Loge(WlF)
                // Example: H1 = 0.02716, H2 = 0.23687, H3 = 0.49938, load 10 and Mu = 1 give ln 10
                // = 2.3026 and exponent 0.1440 + 0.5454 + 0.4994 = 1.1888, so KappaL =
                // exp(1.1888)/100 ≈ 0.0328. Below 0.5, the value at 0.5 is scaled by load/0.5, so
                // the two pieces meet at 0.5 and the holdup falls linearly to 0.
                if (XLlwl > -0.69315)
                    KappaL = Math.Exp(P.H1 * Math.Pow(XLlwl, 2.0) + P.H2 * XLlwl + P.H3) / 100.0 * Mu;
                else // *** Trade off fuer  Wl < 0.5
                    KappaL = Math.Exp(P.H1 * 0.69315 * 0.69315 + P.H2 * -0.69315 + P.H3) / 100.0 * Mu * Math.Exp(XLlwl) / 0.5;

                // Only index 97 gets a holdup correction, and it grows with KappaL: KappaL = 0.03
                // gives 63.1*0.03 + 0.575 ≈ 2.47. Every other entry uses 1.
                double KappaLCorr = 1.0;
                if (P.Index == 97)
                    KappaLCorr = 63.1 * KappaL + 0.575;


                // u is the per-second liquid load over the corrected holdup. rw is the gas term
                // aFvd/sqrt(rhoG)*aFkorr over the free fraction 1 - KappaL*KappaLCorr.
                u = wlL / (KappaL * KappaLCorr);
                rw = aFvd / Math.Sqrt(aRhoG) * aFkorr / (1.0 - KappaL * KappaLCorr);
                // Above a gas density of 1.2 the liquid term is damped by (1.2/rhoG)^0.27; e.g.
                // rhoG = 12 gives 0.1^0.27 ≈ 0.537.
                if (aRhoG > 1.2)
                    rw1 = Math.Pow((1.2 / aRhoG), 0.27);
                else
                    rw1 = 1.0;

                double t;
                // Wetting factor t^1.8/(1 - holdup)^HoldupExponent. With aFvd = 0, rw is 0, so t
                // and F become infinite.
                t = (u * rw1 + rw) / rw;
                F = Math.Pow(t, 1.8) / (Math.Pow(1.0 - KappaL * KappaLCorr, P.HoldupExponent));
            }
            else
            {
                // No liquid means zero holdup and a neutral factor of 1.
                KappaL = 0;
                F = 1;
            }

            // Flentrop-Tropfengroesse
            FFluoi = aWlL / Math.Pow(aSigma, 0.25) * Math.Pow(2.0 * P.A0, 0.5);

            // Druckverlust gem.OM3
            // Profilfaktoren
            switch (P.TypeName)
            {
                // FFluoi, computed above as aWlL/sigma^0.25*sqrt(2*A0), selects a profile factor
                // by type name. Above a threshold T the factor is (FFluoi/T)^e, written as
                // 10^(e*log10(FFluoi/T)) and capped at 10; at or below T it is 1. For T = 350 and
                // e = 2.88, FFluoi = 500 gives 1.4286^2.88 ≈ 2.79, and the cap is reached near
                // FFluoi = 2.22*T.
                case "M2Y":
                case "M202.Y":
                case "M250.Y":
                case "M252.Y":
                case "M350.Y":
                case "M500.Y":
                case "M750.Y":
                case "M452.Y":
                case "M752.Y":
                    if (FFluoi > 350)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 350))));
                    }
                    else
                    {
                        fHdl = 1;
                    }

                    break;
                // Lower threshold 230 with a flatter exponent of 1.9.
                case "M222.Y":
                    if (FFluoi > 230)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 1.9 * Math.Log10(FFluoi / 230))));
                    }
                    else
                    {
                        fHdl = 1;
                    }

                    break;
                // Threshold 300 with exponent 2, so FFluoi = 600 gives exactly 4.
                case "M2X":
                    if (FFluoi > 300)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2 * Math.Log10(FFluoi / 300))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // Threshold 400 with the common exponent 2.88.
                case "M250.X":
                    if (FFluoi > 400)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 400))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // Threshold 380 with exponent 2.88.
                case "M352.Y":
                    if (FFluoi > 380)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 380))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // Threshold 320 with exponent 2.2.
                case "M602.Y":
                    if (FFluoi > 320)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.2 * Math.Log10(FFluoi / 320))));
                    }
                    else
                    {
                        fHdl = 1;
                    }

                    break;
                case "MCC-2":
                    if (FFluoi > 330)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 330))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // Threshold 390 with exponent 2.5.
                case "MCC-3":
                    if (FFluoi > 390)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.5 * Math.Log10(FFluoi / 390))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                case "MCC-4":
                    if (FFluoi > 500)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 500))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // The lowest threshold, 150, so this type reaches the cap of 10 near FFluoi = 334.
                case "AYPlus DC":
                    if (FFluoi > 150)
                    {
                        fHdl = Math.Min(10.0, (Math.Pow(10, 2.88 * Math.Log10(FFluoi / 150))));
                    }
                    else
                    {
                        fHdl = 1;
                    }
                    break;
                // Unlisted type names use threshold 450 and exponent 2.88 without the min cap, and
                // above 1000 the factor is set to 10. Since (1000/450)^2.88 ≈ 9.97, the step at
                // 1000 is small.
                default:
                    if (FFluoi > 1000)
                        fHdl = 10;
                    else if (FFluoi > 450)
                        fHdl = Math.Pow(10, 2.88 * Math.Log10(FFluoi / 450));
                    else
                        fHdl = 1;

                    break;
            }

            // Gas term at the load point Ffm*aFmaxL. It is built like rw, but divides by 1 -
            // KappaL without KappaLCorr.
            LftBel = aFmaxL * P.Ffm / Math.Sqrt(aRhoG) * aFkorr / (1.0 - KappaL);

            double k;

            // Anfahren des Fluts
            k = Math.Pow((u * rw1 + LftBel) / LftBel, 1.8);
            // FLGrt is the wetting factor at the load point. It equals F when aFvd = Ffm*aFmaxL
            // and KappaLCorr is 1, which lets the corrugated branch join its two pieces. With no
            // liquid it is 1.
            FLGrt = k / (Math.Pow((1.0 - KappaL), P.HoldupExponent));

            // Korrektur bei Systemen mit sigma > 27 mN/m
            if (aSigma > 27.0)
            {
                // For sigma above 27, both F and FLGrt are multiplied by 1 ± (sigma - 27)*c/45
                // with a type-specific c, so at sigma = 72 the factor is 1 + c, e.g. 1.1 for c =
                // 0.1. Listed names with an empty case and all unlisted names stay unchanged.
                // Scaling both values keeps the two pressure-drop pieces meeting at the load
                // point.
                string s = P.TypeName;
                switch (s)
                {
                    case "M125.X":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.1 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.1 / 45.0);
                        break;
                    case "M170.X":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        break;
                    case "M2X":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        break;
                    case "M2Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.07 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.07 / 45.0);
                        break;
                    case "M202.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.15 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.15 / 45.0);
                        break;
                    case "M250.X":
                        break;
                    case "M250.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.35 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.35 / 45.0);
                        break;
                    case "M252.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.12 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.12 / 45.0);
                        break;
                    case "M350.X":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        break;
                    case "M350.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        break;
                    case "M352.Y":
                        break;
                    case "M452.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.25 / 45.0);
                        break;
                    case "M500.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.07 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.07 / 45.0);
                        break;
                    case "M602.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.45 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.45 / 45.0);
                        break;
                    case "M752.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.2 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.2 / 45.0);
                        break;
                    case "MCC-2":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.05 / 45.0);
                        break;
                    case "MCC-3":
                        // Minus sign: here the factor lowers the result as sigma rises, e.g. 0.9
                        // at sigma = 72.
                        FLGrt = FLGrt * (1.0 - (aSigma - 27.0) * 0.1 / 45.0);
                        F = F * (1.0 - (aSigma - 27.0) * 0.1 / 45.0);
                        break;
                    case "MCC-4":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.1 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.1 / 45.0);
                        break;
                    case "AYPlus DC":
                        FLGrt = FLGrt * (1.0 - (aSigma - 27.0) * 0.15 / 45.0);
                        F = F * (1.0 - (aSigma - 27.0) * 0.15 / 45.0);
                        break;
                    case "M222.Y":
                        FLGrt = FLGrt * (1.0 + (aSigma - 27.0) * 0.2 / 45.0);
                        F = F * (1.0 + (aSigma - 27.0) * 0.2 / 45.0);
                        break;
                }
            }

            // Grenzwellenzahl einfacher
            double n, n_flut;
            // Limit wave number from rhoL, sigma (mN/m to N/m through 1E-03) and liquid viscosity
            // (times 0.001). Example: rhoL = 1000, sigma = 72 and visL = 1 give
            // (1000*0.072^3/(9.81*1E-12))^(1/8) ≈ 21.0, times 0.261 ≈ 5.48.
            n_flut = 0.261 * Math.Pow(aRhoL * Math.Pow((aSigma * 1E-03), 3.0) / (9.81 * Math.Pow((aVisL * 0.001), 4.0)), (1.0 / 8.0));
            // Actual wave number from the per-second load; e.g. A0 = 250 and aWlL = 20 give
            // 0.00556*1000/(2*250*0.001) ≈ 11.1. When n does not exceed the limit, the profile
            // factor is reset to 1.
            n = wlL * aRhoL / (2.0 * P.A0 * aVisL * 0.001);
            if (n <= n_flut)
                fHdl = 1;
            // *** spezielle Gruppe ***
            if (P.IsRing || P.Index == 19 || P.Index == 68 || P.Index == 76 || P.Index == 77)
            {
                double lb, eb;
                // Defaults for special-group indices with no case below. lr also stays at its
                // initial 0, so for such indices F reduces to (1/(1 - KappaL))^1.5.
                lb = 1.0;
                eb = 1.0;
                // Per-index constants: lr sets the growth 10^(lr*aWlL) with liquid load, lb is a
                // multiplier (VfTrop for several groups), and eb weights the holdup.
                switch (P.Index)
                {
                    case 35:
                    case 36:
                    case 37:
                    case 38:
                    case 39:
                    case 40:
                    case 46: // 20 er Ringe
                        lr = 0.005;
                        lb = VfTrop;

                        break;
                    case 50:
                    case 51:
                    case 52:
                    case 53:
                    case 54: // 20 orientierte Ringe
                        lr = 0.004;
                        lb = VfTrop;
                        break;
                    case 55:
                    case 56:
                    case 57:
                    case 58:
                    case 59: // 35 er Ringe
                        lr = 0.0065;
                        lb = VfTrop;
                        break;
                    case 62:
                    case 63:
                    case 64:
                    case 65:
                    case 66:
                    case 70:
                    case 71: // 90 er Ringe
                        lr = 0.0055;
                        lb = VfTrop;
                        break;
                    case 19: // CRF 25
                    case 68: // Flexiring 25
                        lr = 0.004;
                        // eb = 11.23 enters as 1/(1 - KappaL*eb), so KappaL must stay below about
                        // 0.089 for a finite, positive factor.
                        eb = 11.23;
                        break;
                    case 76:
                        lr = 0.003;
                        eb = 11.23;
                        break;
                    case 77:
                        lr = 0.001;
                        eb = 11.23;
                        break;
                    case 82:
                        // lr grows linearly above a load of 65: aWlL = 85 gives 0.004 + 20*0.00005
                        // = 0.005, and so 10^(lr*aWlL) = 10^0.425 ≈ 2.66.
                        if (aWlL <= 65.0)
                            lr = 0.004;
                        else
                            lr = 0.004 + (aWlL - 65.0) * 0.00005;
                        break;
                    case 83:
                        if (aWlL <= 65.0)
                            lr = 0.0045;
                        else
                            lr = 0.0045 + (aWlL - 65.0) * 0.00004;
                        break;
                    case 84:
                        // This group uses a threshold of 50 instead of 65.
                        if (aWlL <= 50.0)
                            lr = 0.0055;
                        else
                            lr = 0.0055 + (aWlL - 50.0) * 0.000015;
                        break;
                    case 85:
                        if (aWlL <= 65.0)
                            lr = 0.0052;
                        else
                            lr = 0.0052 + (aWlL - 65.0) * 0.0000094;
                        break;
                    case 86:
                        lr = 0.0059;
                        break;
                    case 87:
                        lr = 0.0053;
                        break;
                    case 88:
                        lr = 0.007;
                        break;
                    case 89:
                        lr = 0.0045;
                        break;
                    case 90:
                        lr = 0.0052;
                        break;
                    case 91:
                        lr = 0.0051;
                        break;
                    case 92:
                        lr = 0.004;
                        lb = VfTrop;
                        break;
                    case 94:
                    case 95:
                    case 96:
                        lr = 0.004;
                        lb = VfTrop;
                        break;
                }

                // This replaces F, including any sigma correction applied above, and FLGrt takes
                // the same value. Example: KappaL = 0.05, eb = 1, lr = 0.005, aWlL = 40 and lb = 1
                // give 1.0526^1.5 ≈ 1.080, times 10^0.2 ≈ 1.585, so F ≈ 1.712.
                F = Math.Pow((1.0 / (1.0 - KappaL * eb)), 1.5);
                F = F * Math.Pow(10.0, (lr * aWlL));
                F = F * lb;
                FLGrt = F;
                double dpgr;
                // dpgr = 1 makes the 2.5*log10(dpgr) term below vanish.
                dpgr = 1.0;
                // Load point. Below it, the pressure drop follows A*aFvd^2*F.
                Deltap = P.Ffm * aFmaxL;
                rw = 2.0; // Profilfaktor fuer Kurve 4
                double LLgr, SubLim, xLim, L5, L6, L7, LllBel;
                // LLgr ends as log10(A*Deltap^2*F), the log of the quadratic law at the load
                // point.
                LLgr = P.A * Math.Pow(Deltap, rw);
                SubLim = Math.Log10(LLgr);
                LLgr = SubLim - 2.5 * Math.Log10(dpgr) + Math.Log10(F);
                // Log distance from the load point to aFmaxL, log10(1/Ffm); e.g. 0.347 for Ffm =
                // 0.45.
                xLim = -Math.Log10(P.Ffm);
                // L7 = 2*xLim gives the cubic, in the normalized coordinate, the same slope 2 that
                // the quadratic law has at the load point.
                L7 = rw * xLim;
                // L6 is chosen so that L6 + L7 + LLgr = log10(12), which makes the curve reach 12
                // at aFvd = aFmaxL.
                L6 = Math.Log10(12.0) - L7 - LLgr;
                if (P.Index == 68 || P.Index == 19)
                {
                    // Indices 68 and 19 end at 3 instead of 12.
                    L6 = Math.Log10(3.0) - L7 - LLgr;
                }

                // The cubic has no quadratic term.
                L5 = 0.0;
                // Below the load point the quadratic law applies. At aFvd = Ffm*aFmaxL both
                // branches give the same value.
                if (aFvd < P.Ffm * aFmaxL)
                {
                    LllBel = Math.Log10(P.A * Math.Pow(aFvd, 2.0));
                    aOutDpm = Math.Pow(10.0, LllBel) * F;
                }
                else
                {
                    // Normalized position, 0 at the load point and 1 at aFvd = aFmaxL; e.g. Ffm =
                    // 0.45 and aFvd = 0.7*aFmaxL give log10(1.556)/0.347 ≈ 0.553.
                    lr1 = (Math.Log10(aFvd) - Math.Log10(P.Ffm * aFmaxL)) / xLim;
                    LLgr = L6 * Math.Pow(lr1, 3.0) + L5 * Math.Pow(lr1, 2.0) + L7 * lr1 + LLgr;
                    LllBel = Math.Pow(10.0, LLgr);
                    aOutDpm = LllBel;
                }
            }
            else
            {
                // Indices 49 and 61 never get a profile factor.
                if (P.Index == 49 || P.Index == 61)
                {
                    // /* Kurve 180 */
                    fHdl = 1;
                }

                // Entries whose Aof is 0 or less have no model here and receive the marker -999.
                if (P.Aof > 0.0) // corrugated packing
                {
                    double L1, L2, L4, L5, L6, L7, xLim, Log_55;
                    // Reynolds number at the load point, using the gas velocity Lft/sqrt(rhoG),
                    // the hydraulic diameter and aVisG in mPa s, hence the factor 1000. rw2 = Aof
                    // + Bof/Re is the friction law.
                    Re = aFmaxL * P.Ffm * P.HydraulicDiameter * Math.Sqrt(aRhoG) / aVisG * 1000.0; //MPa s to Pa s
                    Lft = aFmaxL * P.Ffm;
                    rw2 = P.Aof + P.Bof / Re;
                    // Dry pressure drop at the load point: Lft^2*rw2/Dh/100*DryDropFactor.
                    Cf = Lft * Lft * rw2 / P.HydraulicDiameter / 100 * P.DryDropFactor;
                    // L1 is the log-log slope of that dry law at Lft, i.e. d(Cf)/d(Lft)*Lft/Cf. It
                    // is 2 for a pure Aof term, 1 for a pure Bof/Re term, and in between
                    // otherwise.
                    L1 = (P.Bof * (aVisG / (1000.0 * Math.Sqrt(aRhoG) * P.HydraulicDiameter * P.HydraulicDiameter)) + 2.0 * P.Aof * Lft / P.HydraulicDiameter) * (Lft) / Cf;
                    L1 = L1 / 100 * P.DryDropFactor;
                    L2 = Math.Log10(Cf);
                    // L6 is log10 of the wet value at the load point, Cf/mEps^2.5*FLGrt*fHdl. It
                    // matches the lower branch at aFvd = Ffm*aFmaxL whenever FLGrt equals F.
                    L6 = L2 - 2.5 * Math.Log10(mEps) + Math.Log10(FLGrt) + Math.Log10(fHdl);

                    xLim = -Math.Log10(P.Ffm);
                    // Index 24 uses a straight line in log space from the load point to 12. L7
                    // simplifies to log10(12) - L6 because xLim equals -log10(Ffm).
                    if (P.Index == 24)
                    {
                        L4 = 0;
                        L7 = (Math.Log10(12.0) - L6) / (-Math.Log10(P.Ffm)) * xLim;
                    }
                    else
                    {
                        // Otherwise the cubic keeps the dry-law slope at the load point, and L4
                        // lifts its end to log10(12).
                        L7 = L1 * xLim;
                        L4 = Math.Log10(12.0) - L7 - L6;
                        // A negative L4 would bend the cubic downward; e.g. L6 = 0.5 and L7 = 0.7
                        // give L4 = 1.0792 - 1.2 < 0, so the straight line is used instead.
                        if (L4 < 0)
                        {
                            L4 = 0;
                            L7 = (Math.Log10(12.0) - L6) / (-Math.Log10(P.Ffm)) * xLim;
                        }
                    }

                    L5 = 0.0;
                    if (aFvd < P.Ffm * aFmaxL)
                    {
                        // Below the load point, Re and the dry law are evaluated at aFvd itself,
                        // then divided by mEps^2.5 and multiplied by the wet factors F and fHdl.
                        Re = aFvd * Math.Sqrt(aRhoG) * P.HydraulicDiameter / aVisG * 1000.0; //MPa s to Pa s
                        Log_55 = Math.Log10((P.Aof + P.Bof / Re) * aFvd * aFvd / P.HydraulicDiameter / 100 * P.DryDropFactor);
                        aOutDpm = Math.Pow(10, Log_55) / Math.Pow(mEps, 2.5) * F * fHdl;
                    }
                    else
                    {
                        // lr is reused here as the normalized position, 0 at the load point and 1
                        // at aFvd = aFmaxL. Values above 1 extrapolate the cubic past 12.
                        lr = (Math.Log10(aFvd) - Math.Log10(P.Ffm * aFmaxL)) / xLim;
                        double dLW = L4 * Math.Pow(lr, 3.0) + L5 * Math.Pow(lr, 2.0) + L7 * lr + L6;
                        aOutDpm = Math.Pow(10.0, dLW);
                    }
                }
                else
                {
                    // Marker for entries with no pressure-drop model; the holdup formula below
                    // still runs on it.
                    aOutDpm = -999;
                }
            }

            // Holdup rises with pressure drop as KappaL/(1 - dp/12)^0.15: dp = 6 gives 0.5^0.15 ≈
            // 0.901, so about 1.11*KappaL. At dp = 11.882 the formula gives about 2*KappaL, the
            // value the else branch returns, so there is no jump. The -999 marker gives 84.25^0.15
            // ≈ 1.94, so about 0.51*KappaL.
            if (aOutDpm < 11.882)
                aOutHl = KappaL / Math.Pow(1.0 - aOutDpm / 12.0, 0.15);
            else
            {
                aOutHl = 2.0 * KappaL;
            }
        }


        /// <summary>
        /// Given a text representation of packing type, return the index
        /// </summary>
        /// <param name="aPackTxt"></param>
        /// <returns></returns>
        public static Int16 Packtxt2Index(string aPackTxt)
        {
            // Linear scan using exact, case-sensitive string equality on TypeName. The first match
            // in dictionary enumeration order wins, though the names InitPack registers all
            // differ.
            foreach (KeyValuePair<int, PackingType> item in PackingTypes)
            {
                if (item.Value.TypeName == aPackTxt)
                    return (Int16)item.Key;
            }

            // -1 means no match. The key is cast to Int16, which holds every key InitPack uses (0
            // to 98).
            return -1;
        }



        /// <summary>
        /// Same scan as Packtxt2Index, but returns the entry itself, or null when no TypeName
        /// matches. Both methods throw NullReferenceException if InitPack has not run.
        /// </summary>
        public static PackingType Packtxt2PackObject(string aPackText)
        {
            foreach (KeyValuePair<int, PackingType> item in PackingTypes)
            {
                if (item.Value.TypeName == aPackText)
                    return item.Value;
            }

            return null;

        }

        /// <summary>
        /// Builds one PackingType from the arguments in order and adds it under aIndex.
        /// Dictionary.Add throws ArgumentException on a repeated index, and PackingTypes must
        /// already exist. The last three arguments default to 0, which the entries with shorter
        /// argument lists rely on.
        /// </summary>
        static void SetPackingData(Int16 aIndex, bool aActive, string aType, string aSimplyfiedType, string aSimplyfiedTypeExtended,
                            string aSurfaceCode, string aHelpTopic, double aPhi, double aNTSM, Int16 aIpGroup,
                            double aA0, double aA, double aH1, double aH2, double aH3,
                            double aWeightFactor, double aWeightVolume, double aHeight,
                            double aCo1, double aCo2, double aC11, double aC12,
                            double[] aThickness, Int16 aVdIndex, double aHoldupExponent, double aFfm,
                            double aHydraulicDiameter, double aDryDropFactor, double aAof, double aBof, double aMaxCapacity, double aMaxPressureDropSi, double aRingStabilityFactor = 0, double aRingMinThickness = 0, double aRingStandardThickness = 0)
        {
            PackingType P = new PackingType(aIndex, aActive, aType, aSimplyfiedType, aSimplyfiedTypeExtended, aSurfaceCode, aHelpTopic,
                                            aPhi, aNTSM, aIpGroup, aA0, aA, aH1, aH2, aH3, aWeightFactor, aWeightVolume, aHeight, aCo1, aCo2, aC11, aC12,
                                            aThickness, aVdIndex, aHoldupExponent, aFfm, aHydraulicDiameter, aDryDropFactor,
                                            aAof, aBof, aMaxCapacity, aMaxPressureDropSi, aRingStabilityFactor, aRingMinThickness, aRingStandardThickness);
            PackingTypes.Add(aIndex, P);
        }

        /// <summary>
        /// Every FlutCalc, PreDrp and lookup call depends on this having run.
        /// </summary>
        public static void InitPack()
        {
            // A new dictionary on each call, so calling twice does not hit duplicate keys.
            PackingTypes = new Dictionary<int, PackingType>();

            // 0.13/cos^3 and 20/cos^3 of 30, 36, 42.5 and 45 degrees; e.g. cos 30° = 0.866, cubed
            // 0.6495, gives 0.2002 and 30.79. Each entry that uses them passes, in the aAof and
            // aBof positions, the pair whose angle equals its aPhi argument.
            double correction90 = 0.13 / Math.Pow(Math.Cos(30.0 / 180 * Math.PI), 3);
            double correction125 = 0.13 / Math.Pow(Math.Cos(36.0 / 180 * Math.PI), 3);
            double correction170 = 0.13 / Math.Pow(Math.Cos(42.5 / 180 * Math.PI), 3);
            double correction2X = 0.13 / Math.Pow(Math.Cos(45.0 / 180 * Math.PI), 3);

            double HfFactor90 = 20 / Math.Pow(Math.Cos(30.0 / 180 * Math.PI), 3);
            double HfFactor125 = 20 / Math.Pow(Math.Cos(36.0 / 180 * Math.PI), 3);
            double HfFactor170 = 20 / Math.Pow(Math.Cos(42.5 / 180 * Math.PI), 3);
            double HfFactor2X = 20 / Math.Pow(Math.Cos(45.0 / 180 * Math.PI), 3);


            // Arguments are positional: index, active flag, type name (the text the lookups
            // match), two display texts, surface code, help topic, then aPhi, aNTSM, aIpGroup,
            // aA0, aA, aH1 to aH3, aWeightFactor, aWeightVolume, aHeight, aCo1, aCo2, aC11, aC12,
            // the thickness array, aVdIndex, aHoldupExponent, aFfm, aHydraulicDiameter,
            // aDryDropFactor, aAof, aBof, aMaxCapacity and aMaxPressureDropSi.
            SetPackingData(0, true, "M64.X",//M64.X
                       "Mellapak",
                       "Mellapak 64.X",
                       "W",
                       "Mellapak",
                       30,
                       0.45,
                       1, 32,
                       1,
                       0.03979,
                       0.12674,
                       -0.23582,
                       28.5,
                       0,
                       0.225,
                       0.85,
                       2.7,
                       0.54,
                       0.675,
                       new[] { 0.3 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);
            // Same layout with the 42.5-degree pair. Every entry that uses a computed angle pair
            // passes -1 in both the hydraulic-diameter and dry-drop positions.
            SetPackingData(1, true, "M64.Y",//M64.Y
                       "Mellapak",
                       "Mellapak 64.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       0.6,
                       1, 32,
                       1,
                       0.03979,
                       0.12674,
                       -0.235832,
                       28.5,
                       0.0,
                       0.212,
                       0.85,
                       2.7,
                       0.46,
                       0.62,
                       new[] { 0.3 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);


            // Four values in the thickness array; FlutCalc's A1 and Eps each take one sheet
            // thickness.
            SetPackingData(2, true, "M125.X",//M125.X
                       "Mellapak",
                       "Mellapak 125.X",
                       "W",
                       "Mellapak",
                       30,
                       0.9,
                       1,
                       58,
                       1,
                       0.03932,
                       0.12963,
                       0.24671,
                       51.6,
                       0.0,
                       0.224,
                       0.85,
                       2.7,
                       0.506,
                       0.64,
                       new[] { 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);

            SetPackingData(3, true, "M125.Y",//M125.Y
                       "Mellapak",
                       "Mellapak 125.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       1.2,
                       1,
                       58,
                       1,
                       0.03932,
                       0.12963,
                       0.24671,
                       51.6,
                       0.0,
                       0.211,
                       0.85,
                       2.7,
                       0.425,
                       0.58,
                       new[] { 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);



            SetPackingData(4, true, "M170.Y",//M170.Y
                       "Mellapak",
                       "Mellapak 170.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       1.75,
                       1,
                       85,
                       1,
                       0.02463,
                       0.23937,
                       0.37008,
                       82.3,
                       0,
                       0.216,
                       0.85,
                       2.7,
                       0.404,
                       0.545,
                       new[] { 0.15, 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            SetPackingData(5, true, "M170.X",//M170.X
                       "Mellapak",
                       "Mellapak 170.X",
                       "W",
                       "Mellapak",
                       30,
                       1.2,
                       1,
                       85,
                       1,
                       0.02463,
                       0.23937,
                       0.37008,
                       82.3,
                       0,
                       0.228,
                       0.85,
                       2.7,
                       0.475,
                       0.614,
                       new[] { 0.15, 0.2, 0.3, 0.4, 0.6 },
                       4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);

            SetPackingData(6, true, "M2Y",//M2Y
                       "Mellapak",
                       "Mellapak 2Y",
                       "W",
                       "Mellapak",
                       42.5,
                       2.3,
                       1,
                       102.5,
                       1,
                       0.02716,
                       0.23687,
                       0.49938,
                       95.6,
                       0,
                       0.21,
                       0.85,
                       2.7,
                       0.395,
                       0.534,
                       new[] { 0.1, 0.15, 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            // Shares aA0 and aH1 to aH3 with index 6, but passes aPhi 30, the 30-degree pair and
            // aFfm 0.65 instead of 0.45.
            SetPackingData(7, true, "M2X",//M2X
                       "Mellapak",
                       "Mellapak 2X",
                       "W",
                       "Mellapak",
                       30,
                       1.5,
                       1,
                       102.5,
                       1,
                       0.02716,
                       0.23687,
                       0.49938,
                       95.6,
                       0,
                       0.223,
                       0.85,
                       2.7,
                       0.46,
                       0.6,
                       new[] { 0.1, 0.15, 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.65, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);

            SetPackingData(8, true, "M250.X",//M250.X
                       "Mellapak",
                       "Mellapak 250.X",
                       "W",
                       "Mellapak",
                       30,
                       2,
                       1,
                       125, 1,
                       0.02447,
                       0.27254,
                       0.59216,
                       113.9,
                       0,
                       0.223,
                       0.85,
                       2.7,
                       0.43,
                       0.58,
                       new[] { 0.1, 0.15, 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);



            SetPackingData(9, true, "M250.Y",//M250.Y
                       "Mellapak",
                       "Mellapak 250.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       2.5,
                       1,
                       125, 1,
                       0.02447,
                       0.27254,
                       0.59216,
                       113.9,
                       0,
                       0.21,
                       0.85,
                       2.7,
                       0.38,
                       0.51,
                       new[] { 0.1, 0.15, 0.2, 0.3, 0.4, 0.6 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);
            SetPackingData(10, true, "M350.X",//M350.X
                       "Mellapak",
                       "Mellapak 350.X",
                       "W",
                       "Mellapak",
                       30,
                       2.7,
                       1,
                       175,
                       1,
                       0.03283,
                       0.22552,
                       0.89907,
                       158.2,
                       0,
                       0.224,
                       0.85,
                       2.7,
                       0.4,
                       0.52,
                       new[] { 0.1, 0.15, 0.2, 0.3 }, 2, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);



            SetPackingData(11, true, "M350.Y",//M350.Y
                       "Mellapak",
                       "Mellapak 350.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       3.5,
                       1,
                       175, 1,
                       0.03283,
                       0.22552,
                       0.89907,
                       158.2,
                       0,
                       0.21,
                       0.85,
                       2.7,
                       0.35,
                       0.475,
                       new[] { 0.1, 0.15, 0.2, 0.3 }, 2, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);
            // aIpGroup 2 and aVdIndex 2 here, whereas indices 0 to 9 all pass 1 and 4.
            SetPackingData(12, true, "M500.X",//M500.X
                       "Mellapak",
                       "Mellapak 500.X",
                       "W",
                       "Mellapak",
                       30,
                       3.0,
                       2,
                       250,
                       1,
                       0.03177,
                       0.22809,
                       1.18979,
                       221.5,
                       0,
                       0.222,
                       1.04,
                       2.7,
                       0.38,
                       0.47,
                       new[] { 0.1, 0.15, 0.2, 0.3 }, 2, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);



            SetPackingData(13, true, "M500.Y",//M500.Y
                       "Mellapak",
                       "Mellapak 500.Y",
                       "W",
                       "Mellapak",
                       42.5,
                       4.0, 2, 250,
                       1,
                       0.03177,
                       0.22809,
                       1.18979,
                       221.5,
                       0,
                       0.205,
                       0.95,
                       2.7,
                       0.33,
                       0.426,
                       new[] { 0.1, 0.15, 0.2, 0.3 }, 2, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);
            SetPackingData(14, true, "M750.Y",//M750.Y
                       "Mellapak",
                       "Mellapak 750.Y",
                       "L",// wegen Verwechslungsgefahr
                       "Mellapak",
                       42.5,
                       5.0, 2, 375,
                       1,
                       0.03781,
                       0.22063,
                       1.37738,
                       322.8,
                       0,
                       0.208,
                       0.95,
                       2.7,
                       0.317,
                       0.385,
                       new[] { 0.1, 0.15, 0.2, 0.3 }, 1, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            // Indices 15 to 17 and 34 use surface code P and pass a single thickness value each.
            SetPackingData(15, true, "N125.Y", "Plastic Mellapak",//Plastic Mellapak"
                       "Plastic Mellapak 125.Y", "P", "Plastic Mellapak",
                       42.5,
                       1.2,
                       1, 62.5, 1,
                       0.03932,
                       0.12963,
                       0.24671,
                       75.0,
                       0,
                       0.317, 0.85, 2.7,
                       0.425, 0.58, new[] { 1.2 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);


            SetPackingData(16, true, "N250.X", "Plastic Mellapak",//Plastic Mellapak"
                       "Plastic Mellapak 250.X", "P", "Plastic Mellapak",
                       30,
                       1.8,
                       1, 125.0,
                       1,
                       0.02447,
                       0.27254,
                       0.59216,
                       106.0,
                       0,
                       0.319, 0.85, 2.7,
                       0.43, 0.58, new[] { 1.1 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);

            SetPackingData(17, true, "N250.Y", "Plastic Mellapak",//Plastic Mellapak"
                       "Plastic Mellapak 250.Y", "P", "Plastic Mellapak",
                       42.5,
                       2.25,
                       1, 125.0,
                       1,
                       0.02447,
                       0.27254,
                       0.59216,
                       125.0,
                       0,
                       0.317, 0.85, 2.7,
                       0.38, 0.51, new[] { 1.2 }, 4, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            // Entries with help topic "Grids" (18, 29, 30, 67, 97) pass 1.25 or 1.6 in the aA
            // position and the thickness list 1.0, 1.5, 2.0, 0.5.
            SetPackingData(18, true, "MG64.X", //Mellagrid 64.X
                      "Mellagrid",
                      "Mellagrid 64.X",
                      "-",
                      "Grids",
                      30,
                      0.5,
                      1, 32,
                      1.25,
                      0.03979,
                      0.12674,
                      -0.23582,
                      32,
                      0.0,
                      0.225,
                      0.85,
                      2.7,
                      0.54, 0.675, new[] { 1.0, 1.5, 2.0, 0.5 },
                      4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);

            // First entry with its own hydraulic diameter (0.008), dry-drop factor 1, and Aof and
            // Bof literals instead of a computed angle pair.
            SetPackingData(21, true, "BX",//AF5 1BX
                       "Gauze packing",
                       "Gauze Packing BX",
                       "-", "Gauze Packing",
                       30,
                       5,
                       2, 250, -15.5, 0.01427, 0.32281, 1.43553, 28.29, 0.0, 0.17, 1.04, 2.82, 0.386, 0.54, new[] { 0.16 },
                       1, 2.5, 0.45, 0.008, 1, 0.1826773837398461, 42.13580530057764, 80, 3, 0, 0, 0);

            // aVdIndex is 0 here.
            SetPackingData(22, true, "CY", //AF5 3CY
                     "Gauze packing",
                     "Gauze Packing CY",
                     "-", "Gauze Packing",
                     42.5,
                     8,
                     2, 350, 1.44, 0.01639, 0.3224, 1.66583, 40.92, 0.0, 0.16, 1.04, 2.7, 0.318, 0.39, new[] { 0.16 }, 0,
                     2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            // Empty thickness array.
            SetPackingData(28, true, "MC350.Y", "Mellacarbon", "Mellacarbon 350.Y", "-", "MELLACARBON",
                42.5, 4.2, 1, 175,
                1.48, 0.01427, 0.32281, 1.43553, 0.0, 110, 0.2, 0.85, 2.7, 0.366, 0.482, new double[] { }, 2, 2.5, 0.45, -1, -1, correction170, HfFactor170, 80, 3, 0, 0, 0);

            SetPackingData(29, true, "MG64.Y", //Mellagrid 64.Y
                      "Mellagrid",
                      "Mellagrid 64.Y",
                      "-",
                      "Grids",
                      45,
                      0.5,
                      1, 32,
                      1.25,
                      0.03979,
                      0.12674,
                      -0.23582,
                      32,
                      0.0,
                      0.13,
                      0.85,
                      2.7,
                      0.444, 0.609, new[] { 1.0, 1.5, 2.0, 0.5 },
                      4, 2.5, 0.45, -1, -1, correction2X, HfFactor2X, 80, 3, 0, 0, 0);

            SetPackingData(30, true, "MG40.Y", //Mellagrid 40.Y
                      "Mellagrid",
                      "Mellagrid 40.Y",
                      "-",
                      "Grids",
                      45,
                      0.5,
                      1, 20,
                      1.25,
                      0.02654,
                      0.08454,
                      -0.15729,
                      20,
                      0.0,
                      0.205,
                      0.85,
                      2.7,
                      0.459, 0.619, new[] { 1.0, 1.5, 2.0, 0.5 },
                      4, 2.5, 0.45, -1, -1, correction2X, HfFactor2X, 80, 3, 0, 0, 0);
            SetPackingData(34, true, "N125.X", "Plastic Mellapak",//Plastic Mellapak"
                       "Plastic Mellapak 125.X", "P", "Plastic Mellapak",
                       30,
                       1,
                       1, 55.0,
                       1,
                       0.03932,
                       0.12963,
                       0.24671,
                       69.0,
                       0,
                       0.317, 0.85, 2.7,
                       0.506, 0.64, new[] { 1.2 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);


            // Index 41, which gets an extra capacity curve in FlutCalc. No ring arguments are
            // passed, so they default to 0. aFfm is 0.6, which places PreDrp's load point at
            // 0.6*aFmaxL.
            SetPackingData(41, true, "M252.Y", "MellapakPlus", "MellapakPlus 252.Y", "W", "MellapakPlus",
                42.5,
                2.5,
                1, 125.0,
                1,
                0.02447,
                0.27254,
                0.59216,
                113.9,
                0.0,
                0.216, 1.4, 2.5,
                0.47, 0.54, new[] { 0.1, 0.15, 0.2 }, 4, 2.5, 0.6, 0.016, -1, 0.2779,
                50,
                90, 5.5);

            // aPhi 50 and a dry-drop factor of 1.3 here.
            SetPackingData(42, true, "M752.Y", "MellapakPlus",
                "MellapakPlus 752.Y", "W",
                "MellapakPlus", 50,
                5,
                2, 250.0,
                1,
                0.03177,
                0.22809,
                1.18979,
                221.5,
                0.0,
                0.199, 1.4, 2.5,
                0.38, 0.44, new[] { 0.1, 0.15, 0.2 }, 2, 2.5, 0.6, 0.008, 1.3, 0.35,
                81.25,
                90, 5.5);

            SetPackingData(43, true, "MC250.Y", "Mellacarbon", "Mellacarbon 250.Y", "-", "MELLACARBON",
                45, 2.5, 1, 125.0,
                1.57, 0.02447, 0.27254, 0.59216, 0.0, 58, 0.2, 0.85, 2.7, 0.398, 0.493, new double[] { }, 4, 2.5, 0.45, -1, -1, correction2X, HfFactor2X, 80, 3, 0, 0, 0);

            SetPackingData(45, true, "M452.Y", "MellapakPlus", "MellapakPlus 452.Y", "W", "MellapakPlus",
                46,
                3.7,
                1, 175.0,
                1,
                0.03283,
                0.22552,
                0.89907,
                158.2,
                0.0,
                0.213, 1.4, 2.5,
                0.425, 0.503, new[] { 0.1, 0.15, 0.2 }, 2, 2.5, 0.45, 0.0114, 1, 0.345,
                50,
                90, 5.5);

            // Index 47, the second entry with an extra capacity curve in FlutCalc.
            SetPackingData(47, true,
                "M202.Y", "MellapakPlus", //Mellapak"
                "MellapakPlus 202.Y", "W", "MellapakPlus",
                40.5,
                2,
                1, 93,
                1,
                0.02447,
                0.27254,
                0.59216,
                83.3,
                0.0,
                0.218, 1.327, 2.475,
                0.4821, 0.5727, new[] { 0.1, 0.15, 0.2 }, 4, 2.5, 0.6, 0.0216, -1, 0.155,
                50,
                90, 5.5);

            SetPackingData(48, true,
                "BXPlus", //AF5 1BX
                "GauzePlus packing",
                "Gauze Packing BXPlus",
                "-", "Gauze Packing",
                30,
                5,
                2, 225, 1,
                0.01427, 0.32281, 1.43553, 28.4, 0.0, 0.172, 1.04, 2.82, 0.39, 0.51, new[] { 0.16 }, 1, 2.5, 0.6, 0.008, 1, 0.11,
                42.1,
                80, 3, 0, 0, 0);
            SetPackingData(60, true,
                "M352.Y", "MellapakPlus",
                "MellapakPlus 352.Y", "-",
                "MellapakPlus",
                42.5,
                3.2,
                1, 149.0,
                1,
                0.03283,
                0.22552,
                0.89907,
                132.7,
                0.0,
                0.213, 1.3, 1.65,
                0.435, 0.475,
                new double[] { 0.1, 0.15, 0.2 }, 4, 2.5, 0.60,
                0.0133, 1,
                0.31, 50, 90, 5.5);

            SetPackingData(67, true,
                "MG90.X",
                "Mellagrid",
                "Mellagrid 90.X",
                "-", "Grids",
                30,
                0.5,
                1, 45,
                1.25,
                0.03933,
                0.12962,
                0.04311,
                44,
                0.0,
                0.142,
                0.85,
                2.7,
                0.525, 0.66, new[] { 1.0, 1.5, 2.0, 0.5 }, 4, 2.5, 0.45, -1, -1, correction90, HfFactor90, 80, 3, 0, 0, 0);


            // Own hydraulic diameter 0.016 and dry-drop factor 1, with aFfm 0.45.
            SetPackingData(69, true,
          "N252.Y", "Plastic Mellapak", "Plastic MellapakPlus 252.Y", "P", "Plastic Mellapak",
          41,
          2,
          1,
          100.0, 1,
          0.02447, 0.27254, 0.59216, 97.2, 0.0, 0.3,
          0.85, 2.7,
          0.41580999999999996, 0.5608599999999999, new[] { 0.8, 0.6, 1 }, 4, 2.5, 0.45, 0.016, 1, 0.2, 30.79, 90, 5.5);

            SetPackingData(74, true,
                "M602.Y", "MellapakPlus", //Mellapak"
                "MellapakPlus 602.Y", "-", "MellapakPlus", 48,
                4.5,
                2,
                207.0,
                1,
                0.0322,
                0.2269,
                1.055,
                176.0,
                0.0,
                0.204,
                1.4,
                2.5,
                0.4025,
                0.47,
                new[] { 0.1, 0.15, 0.2 }, 2, 2.5, 0.6, 0.0097, 1, 0.35, 65, 90, 5.5);
            // Index 80's type name appears in both PreDrp switches: it has threshold 150 for the
            // profile factor and a minus-sign sigma correction.
            SetPackingData(80, true,
                "AYPlus DC",
                "GauzePlus packing",
                "Gauze Packing AYPlus DC",
                "-", "Hybrid Gauze Packing",
                45,
                2.5,
                1, 125,
                1,
                0.0527,
                0,
                1.642,
                0,
                100,
                0.216,
                1.5,
                0,
                0.475,
                0,
                new[] { 0.16 }, 4, 2.5, 0.6, 0.016, 1, 0.253, 190.2, 90, 5.5);
            // Dry-drop factor 1, but -1 in the hydraulic-diameter position.
            SetPackingData(93, true,
                "CYPlus",
                "GauzePlus packing",
                "Gauze Packing CYPlus",
                "-", "Gauze Packing",
                45,
                8.5,
                2, 350,
                1.44,
                0.01639,
                0.3224,
                1.66583,
                45.06,
                0,
                0.161,
                1.04,
                2.7,
                0.341,
                0.4182,
                new[] { 0.16 }, 0, 2.5, 0.45, -1, 1, 0.3643, 56.05, 80, 3, 0, 0, 0);


            // Index 97 is the entry that gets the KappaLCorr holdup correction in PreDrp, and the
            // only one using the 36-degree pair.
            SetPackingData(97, true, "MG40 AF", //Mellagrid 40 AF
                      "Mellagrid",
                      "Mellagrid 40 AF",
                      "-",
                      "Grids",
                      36,
                      0.5,
                      1, 20,
                      1.6,
                      0.02654,
                      0.08454,
                      -0.15729,
                      20,
                      0,
                      0.221,
                      0.85,
                      2.7,
                      0.545, 0.68, new[] { 1.0, 1.5, 2.0, 0.5 },
                      4, 2.5, 0.45, -1, -1, correction125, HfFactor125, 80, 3, 0, 0, 0);

            // Its type name has threshold 230 and exponent 1.9 in PreDrp's profile-factor switch,
            // and c = 0.2 in the sigma correction.
            SetPackingData(98, true, "M222.Y", "MellapakPlus", "MellapakPlus", "W", "MellapakPlus",
                45,
                2.3, 1, 103.0,
                1,
                0.02447,
                0.27254,
                0.59216,
                110.0,
                0.0,
                0.211, 1.4, 2.5,
                0.465, 0.535, new[] { 0.1, 0.15 }, 4, 2.5, 0.6, 0.0194, -1, 0.3965,
                71.5,
                90, 5.5);

        }
    }
}
