/*
 * Wraps calls into ThermoAccessNative so that callers can pass C# strings and arrays instead of
 * building native buffers themselves. Each string input is copied into a StringBuilder and passed
 * to the matching SCThermo function, and most methods cast the returned int straight to Status. A
 * cast from an int that Status does not define still succeeds and keeps the raw number. Array
 * outputs are passed through unchanged, so the caller must allocate them at the right sizes before
 * the call. CalcLnPhi is the only method that reworks native output before returning it.
 */
using System.Text;

namespace SolutionEngine.SolutionEngine
{
    /// <summary>
    /// This class wraps calls to native code.  This is an attempt to
    /// put a "layer" between solutionengine and the raw native calls (so
    /// e.g. C# string can be passed in instead of StringBuilders).
    /// 
    /// Note that all methods use the pattern that 
    /// return_value = SCThermo_Function(args, output_args)
    /// with the idea that the structure of these should be similar to how
    /// the calls in c# are expected to happen (some other test apps use these 
    /// native calls.)
    /// </summary>

    public static class ThermoAccessNativeWrapper
    {
        // Load a fluid.
        public static Status LoadFluid(string filePath, string fluidName)
        {
            // The StringBuilder copies start with the string's own content, so the native side
            // receives the path and fluid name as text.
            var filePathSb = new StringBuilder(filePath);
            var fluidNameSb = new StringBuilder(fluidName);
            int status = ThermoAccessNative.SCThermo_LoadFluid(filePathSb, fluidNameSb);
            return (Status)status;
        }

        public static Status LoadFluidXml(string xmlString)
        {
            var xmlStringSb = new StringBuilder(xmlString);
            int status = ThermoAccessNative.SCThermo_LoadFluidFromXML(xmlStringSb);
            return (Status)status;
        }
        public static void GetErrorInformation(ref string error)
        {
            // first, get the required size
            var length = 0;
            // The first call uses a buffer with zero capacity and is only meant to return the
            // length the native side needs.
            var sb = new StringBuilder(error, length);
            length = ThermoAccessNative.SCThermo_GetErrorInformation(sb, length);

            // then call it again
            sb = new StringBuilder(error, length);
            // The second call gets a buffer whose capacity is the length from the first call, so
            // the native side has room to write the whole message before it is copied back into
            // error.
            ThermoAccessNative.SCThermo_GetErrorInformation(sb, length);
            error = sb.ToString();
        }

        public static Status SetNoPseudoRoot()
        {
            int status = ThermoAccessNative.SCThermo_SetNoPseudoRoot();
            return (Status)status;
        }

        public static Status SetPseudoRoot()
        {
            int status = ThermoAccessNative.SCThermo_SetPseudoRoot();
            return (Status)status;
        }

        public static Status GetPureConstantValue(string property, string componentName, ref double value)
        {
            var propertySb = new StringBuilder(property);
            var compSB = new StringBuilder(componentName);
            int status = ThermoAccessNative.SCThermo_GetPureConstantValue(propertySb, compSB, ref value);
            return (Status)status;
        }

        public static int GetNoOfMixtureProperties()
        {
            return ThermoAccessNative.SCThermo_GetNoOfMixtureProperties();
        }

        public static Status GetMixturePropertyInformation(int index, ref string property, ref string description, ref string uom)
        {
            // These are fixed buffer capacities. Each one is also passed to the native call as the
            // length of its buffer, so text longer than the capacity cannot be returned in full.
            var propLen = 16;
            var descLen = 80;
            var uomLen = 20;
            var propertySb = new StringBuilder(property, propLen);
            var descSb = new StringBuilder(description, descLen);
            var uomSb = new StringBuilder(uom, uomLen);
            var status = ThermoAccessNative.SCThermo_GetMixturePropertyInformation(index, propertySb, propLen, descSb, descLen, uomSb, uomLen);
            // The ref strings are overwritten with the buffer contents whatever status the native
            // call returns.
            property = propertySb.ToString();
            description = descSb.ToString();
            uom = uomSb.ToString();
            return (Status)status;
        }

        public static Status CalculateMixtureProperty(string property, int phase, double P, double T, double[] z, int deriv,
            ref double value, ref double dvaldT, ref double dvaldP, ref double[] dvaldZ)
        {
            var propertySb = new StringBuilder(property);
            // dvaldZ is passed as the array itself, so the native side fills the caller's array in
            // place. The ref on dvaldZ only lets a caller swap in a whole new array.
            int status = ThermoAccessNative.SCThermo_CalcMixtureProperty(propertySb, phase, P, T, z, deriv, ref value, ref dvaldT, ref dvaldP, dvaldZ);
            return (Status)status;
        }

        public static Status CalcVlePT(double P, double T, double[] z, ref double vf, double[] x, double[] y)
        {
            // x and y receive per-component results, so each must be at least z.Length long.
            int status = ThermoAccessNative.SCThermo_VLEPT(P, T, z, ref vf, x, y);
            return (Status)status;
        }

        public static Status CalcHFromVlePT(double P, double T, double[] z, ref double vf, ref double h, double[] x, double[] y)
        {
            int status = ThermoAccessNative.SCThermo_VLETPCalcH(P, T, z, ref vf, ref h, x, y);
            return (Status)status;
        }

        public static Status CalcVlePH(double P, double H, double[] z, ref double vf, ref double T, double[] x, double[] y)
        {
            int status = ThermoAccessNative.SCThermo_VLEPH(P, H, z, ref vf, ref T, x, y);
            return (Status)status;
        }

        public static Status CalcVleDewT(double p, double[] y, ref double T, double[] x)
        {
            int status = ThermoAccessNative.SCThermo_VLEDewT(p, y, ref T, x);
            return (Status)status;
        }

        public static Status CalcVleBubbleT(double P, double[] x, ref double T, double[] y)
        {
            int status = ThermoAccessNative.SCThermo_VLEBubbleT(P, x, ref T, y);
            return (Status)status;
        }

        public static Status CalcLnPhi(double P, double T, double[] z, int phase, int needDerive,
            double[] phi, double[] phidT, double[] phidP, double[] phidz)
        {
            // temporary array for the raw derivatives wrt z
            var numberOfComponents = z.Length;
            // The native side writes into a separate raw buffer. phidz is then rebuilt from it, so
            // phidz must hold at least z.Length squared entries.
            var phidzRaw = new double[phidz.Length];
            int status = ThermoAccessNative.SCThermo_CalcLnPhi(P, T, z, phase, needDerive, phi, phidT, phidP, phidzRaw);
            // This adjustment runs whatever the status and whatever needDerive is. If needDerive
            // is off, phidz therefore ends up holding raw values minus phi.
            for (var i = 0; i < numberOfComponents; i++)
            {
                for (var j = 0; j < numberOfComponents; j++)
                {
                    // The flattened matrix is stored row by row, with row i and column j. For
                    // example, with 2 components, i = 1 and j = 0 give k = 0 + 2 * 1 = 2.
                    var k = j + (numberOfComponents * i);
                    phidz[k] = phidzRaw[k];
                    // Every entry in row i has phi[i] subtracted from it. For example, a raw value
                    // of 0.5 with phi[i] = 0.2 becomes 0.3.
                    phidz[k] -= phi[i];
                }
            }

            return (Status)status;
        }

        public static Status CalcVlleBubbleP(double T, double[] z, ref double L1F, ref double P,
            double[] x1, double[] x2, double[] y)
        {
            int status = ThermoAccessNative.SCThermo_VLLEBubbleP(T, z, ref L1F, ref P, x1, x2, y);
            return (Status)status;
        }

        public static Status CalcVlleBubblePD(double T, double[] z, ref double L1F, ref double P,
            double[] x1, double[] x2, double[] y, double[] dL1FdT, double[] dL1Fdz, double[] dPdT,
            double[] dPdz, double[] dx1dT, double[] dx1dz, double[] dx2dT, double[] dx2dz, double[] dydT, double[] dydz)
        {
            int status = ThermoAccessNative.SCThermo_VLLEBubblePD(T, z, ref L1F, ref P, x1, x2, y,
                dL1FdT, dL1Fdz, dPdT, dPdz, dx1dT, dx1dz, dx2dT, dx2dz, dydT, dydz);
            return (Status)status;
        }

        public static Status CalcLlePT(double P, double T, double[] z, ref double L1F, double[] x1, double[] x2)
        {
            int status = ThermoAccessNative.SCThermo_LLEPT(P, T, z, ref L1F, x1, x2);
            return (Status)status;
        }

        public static Status CalcLlePTD(double P, double T, double[] z, ref double L1F, double[] x1, double[] x2,
            double[] dL1FdP, double[] dL1FdT, double[] L1Fdz, double[] dx1dP, double[] dx1dT, double[] dx1dz,
            double[] dx2dP, double[] dx2dT, double[] dx2dz)
        {
            int status = ThermoAccessNative.SCThermo_LLEPTD(P, T, z, ref L1F, x1, x2,
                dL1FdP, dL1FdT, L1Fdz, dx1dP, dx1dT, dx1dz, dx2dP, dx2dT, dx2dz);
            return (Status)status;
        }
    }
}
