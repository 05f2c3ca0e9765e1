using System.Collections.Generic;
using HydraulicDLL;
using Xunit;

namespace HydraulicDLL.Tests
{
    public class PackingHydraulicTests
    {
        // Mellapak 250.Y (index 9: A0 125, A 1, H 0.02447/0.27254/0.59216, C0 0.85/2.7, C1 0.38/0.51,
        // Ffm 0.45, dh 2/A0 = 0.016, Aof 0.13/cos^3(42.5) = 0.3226, Bof 20/cos^3(42.5) = 49.64) in a
        // 0.5 m column, G = L = 1500 kg/h, rhoG 2, rhoL 800, muG 0.01, muL 0.5, sigma 20, sheet 0.1 mm.
        // FlutCalc: sigma 20 and muL <= 1 give f_corr 1; A = 1 - 125*0.1/1000 = 0.9875;
        //   x = sqrt(sqrt(800/2)/1) = 4.4721; sqrt terms 0.38*x/(x+0.85) = 0.31931 (wins), 0.51*x/(x+2.7) = 0.31801;
        //   F6 = 0.31931^2*0.9875/sqrt(2/798)*sqrt(2) = 2.84422; wall (D < 1): Liss/Kiss = 1.37*s/(cos(42.5)*pi/4)
        //   = 0.037855 (s = 0.016), Fkorr = ((1-0.075709)/(1-0.037855))^0.8 = 0.96840, Fmax = 2.75434;
        //   area 0.19635, F2 = 1500/3600/0.19635/sqrt(2) = 1.50053, F1 = 100*F2/Fmax = 54.4786 %,
        //   liquid load 1500/(0.19635*800) = 9.54930 m3/m2h. Second pass repeats (f_corr constant): stop.
        //   Inverse: h = sqrt(F1/100*F6*sqrt(2/800)/A/sqrt(798)) = 0.052700, max(0.38-0.85h, 0.51-2.7h) = 0.36771,
        //   Fmaxl = 0.36771^2*A/sqrt(2/798)*sqrt(2) = 3.77181.
        // PreDrp (non-ring: Fvd = F2/Fkorr = 1.54949, below loading 0.45*3.77181 = 1.69731):
        //   Mu = (1000*0.5/800)^0.25 = 0.88914, KappaL = exp(H1*ln(9.5493)^2 + H2*ln + H3)/100*Mu = 0.033677;
        //   u = 9.5493/3600/KappaL = 0.078765, rw = Fvd/sqrt(2)*Fkorr/(1-KappaL) = 1.09801, rw1 = 0.6^0.27 = 0.87117,
        //   F = ((u*rw1+rw)/rw)^1.8/(1-KappaL)^2.5 = 1.21501; FFluoi 71.4 < 350 so fHdl 1;
        //   Re = Fvd*sqrt(2)*0.016/0.01*1000 = 3506.1, dry = (Aof+Bof/Re)*Fvd^2/0.016/100 = 0.508113,
        //   dp = dry/0.9875^2.5*F = 0.63709 mbar/m; holdup = KappaL/(1-dp/12)^0.15 = 0.033954.
        private static PackingHydraulic M250Y() => new PackingHydraulic
        {
            Param1 = 9, Param2 = 0.5, Param3 = 1.0, Param4 = 1500, Param5 = 1500,
            Param6 = 2, Param7 = 800, Param8 = 0.01, Param9 = 0.5, Param10 = 20
        };

        [Fact]
        public void CalcStart_M250Y_GivesCapacityPressureDropAndHoldup()
        {
            var p = M250Y();

            p.CalcStart();

            Assert.Equal(54.4786, p.Param11, 3);
            Assert.Equal(1.50053, p.Param12, 4);
            Assert.Equal(9.54930, p.Param13, 4);
            Assert.Equal(0.63709, p.Param14, 4);
            Assert.Equal(0.033954, p.Param15, 5);
            Assert.Equal("M250.Y", p.Param16);
        }

        // M752.Y above sigma 27: the law below load 15 (b*c + a) meets the 1.0 plateau at c = 15.
        // sigma 72: b = 266.67E-06*72 - 0.0072 = 0.012, a = -0.004*72 + 1.108 = 0.82, so at
        // c = 14.999 (area 1 m2, 14999 kg/h at 1000 kg/m3) the factor is 0.99999.
        [Fact]
        public void CorrFactorSigmaVisc_M752YAboveSigma27_MeetsThePlateauAtLoad15()
        {
            System.Type calc = typeof(PackingType).Assembly.GetType("HydraulicDLL.MdlPackingCalc");
            calc.GetMethod("InitPack").Invoke(null, null);
            PackingType m752y = ((Dictionary<int, PackingType>)calc.GetField("PackingTypes").GetValue(null))[42];
            double d = System.Math.Sqrt(4.0 / System.Math.PI);

            Assert.Equal("M752.Y", m752y.TypeName);
            Assert.Equal(1.0, m752y.CorrFactorSigmaVisc(72, 1, 14999, 1000, d), 4);
            Assert.Equal(1.0, m752y.CorrFactorSigmaVisc(72, 1, 15001, 1000, d), 4);
        }

        [Fact]
        public void CalcStart_IndexNotInPackingTable_ThrowsAndKeepsLastResults()
        {
            var p = M250Y();
            p.CalcStart();

            p.Param1 = 23; // a gap in the table's sparse keys
            Assert.Throws<KeyNotFoundException>(() => p.CalcStart());
            Assert.Equal("M250.Y", p.Param16);
        }
    }
}
