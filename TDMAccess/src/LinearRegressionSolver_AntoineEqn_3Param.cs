/*
 * Fits ln P = c0 + c1/T + c2·ln T to paired temperature and pressure samples by linear least
 * squares. The constructor copies the samples, and Initialize allocates the 3×3 system and
 * precomputes ln T, ln P and 1/T. Execute then fills the normal equations and solves them through
 * the determinant and adjugate (Cramer's rule). Calls must go constructor, Initialize, Execute,
 * GetResults.
 */
using System;
using System.Linq;

namespace TDMAccess
{
    public class LinearRegressionSolver_AntoineEqn_3Param
    {
        long dataCount;
        double[] T_Obs;
        double[] P_Obs;
        double[] lnT_Obs;
        double[] lnP_Obs;
        double[] InvT_Obs;
        double[,] a, adj;
        double[] b;
        double detA;
        double[] regParams;

        /// <summary>
        /// Only the first dataCount elements are copied, and Array.Copy throws if either input is
        /// shorter; later edits to the caller's arrays don't affect the fit.
        /// </summary>
        public LinearRegressionSolver_AntoineEqn_3Param(long dataCount, double[] temperature, double[] pressure)
        {
            this.dataCount = dataCount;
            T_Obs = new double[dataCount];
            P_Obs = new double[dataCount];
            Array.Copy(temperature, T_Obs, dataCount);
            Array.Copy(pressure, P_Obs, dataCount);
        }

        public void Initialize()
        {
            a = new double[3, 3];
            adj = new double[3, 3];
            b = new double[3];
            regParams = new double[3];
            // Non-positive temperatures or pressures give NaN or negative infinity here, and that
            // spreads through every later sum.
            lnT_Obs = Array.ConvertAll(T_Obs, new Converter<double, double>(Math.Log));
            lnP_Obs = Array.ConvertAll(P_Obs, new Converter<double, double>(Math.Log));
            InvT_Obs = Array.ConvertAll(T_Obs, new Converter<double, double>(Inverse));
        }

        public void Execute()
        {
            // Row i of a and b comes from setting the derivative of the squared error with respect
            // to coefficient i to zero, so a is symmetric.
            CalcMatrixElementsForEquation1();
            CalcMatrixElementsForEquation2();
            CalcMatrixElementsForEquation3();
            // The determinant must be known before EvalCoefficients, which divides by it.
            detA = EvalMatrixDeterminant();
            EvalAdjMatrix();
            EvalCoefficients();
        }
        /// <summary>
        /// Returns the internal array, not a copy; it holds zeros until Execute runs and is null
        /// before Initialize.
        /// </summary>
        public double[] GetResults()
        {
            return regParams;
        }

        void CalcMatrixElementsForEquation1()
        {
            a[0, 0] = dataCount;
            // Example: temperatures 200 and 400 give reciprocals 0.005 and 0.0025, so this sum is
            // 0.0075.
            a[0, 1] = InvT_Obs.Sum();
            a[0, 2] = lnT_Obs.Sum();
            b[0] = lnP_Obs.Sum();
        }
        void CalcMatrixElementsForEquation2()
        {
            a[1, 0] = InvT_Obs.Sum();
            a[1, 1] = Array.ConvertAll(InvT_Obs, new Converter<double, double>(Square)).Sum();
            // The indexed Select overload passes each element's position, pairing ln T[i] with
            // 1/T[i].
            a[1, 2] = lnT_Obs.Select(MultiplyInverseTemp).Sum();
            b[1] = lnP_Obs.Select(MultiplyInverseTemp).Sum();
        }
        void CalcMatrixElementsForEquation3()
        {
            a[2, 0] = lnT_Obs.Sum();
            a[2, 1] = lnT_Obs.Select(MultiplyInverseTemp).Sum();
            a[2, 2] = Array.ConvertAll(lnT_Obs, new Converter<double, double>(Square)).Sum();
            b[2] = lnP_Obs.Select(MultiplyNaturalLogTemp).Sum();
        }


        /// <summary>
        /// Cofactor expansion along the first row; it is zero when the columns are linearly
        /// dependent, such as with fewer than three distinct temperatures.
        /// </summary>
        double EvalMatrixDeterminant()
        {
            double val = a[0, 0] * (a[1, 1] * a[2, 2] - a[1, 2] * a[2, 1]);
            val += (-a[0, 1] * (a[1, 0] * a[2, 2] - a[1, 2] * a[2, 0]));
            val += a[0, 2] * (a[1, 0] * a[2, 1] - a[1, 1] * a[2, 0]);
            return val;
        }


        /// <summary>
        /// Holds the transposed cofactor matrix, so adj divided by detA is the inverse of a.
        /// </summary>
        void EvalAdjMatrix()
        {
            adj[0, 0] = a[1, 1] * a[2, 2] - a[1, 2] * a[2, 1];
            adj[0, 1] = -1.0 * (a[0, 1] * a[2, 2] - a[0, 2] * a[2, 1]);
            adj[0, 2] = a[0, 1] * a[1, 2] - a[1, 1] * a[0, 2];

            adj[1, 0] = -1.0 * (a[1, 0] * a[2, 2] - a[1, 2] * a[2, 0]);
            adj[1, 1] = a[0, 0] * a[2, 2] - a[0, 2] * a[2, 0];
            adj[1, 2] = -1.0 * (a[0, 0] * a[1, 2] - a[0, 2] * a[1, 0]);

            adj[2, 0] = a[1, 0] * a[2, 1] - a[1, 1] * a[2, 0];
            adj[2, 1] = -1.0 * (a[0, 0] * a[2, 1] - a[0, 1] * a[2, 0]);
            adj[2, 2] = a[0, 0] * a[1, 1] - a[0, 1] * a[1, 0];
        }

        /// <summary>
        /// Multiplies that inverse by b: regParams[0] is the constant, [1] the 1/T coefficient, [2]
        /// the ln T coefficient. A zero detA yields infinite or NaN values, not an exception.
        /// </summary>
        void EvalCoefficients()
        {
            regParams[0] = (adj[0, 0] * b[0] + adj[0, 1] * b[1] + adj[0, 2] * b[2]) / detA;
            regParams[1] = (adj[1, 0] * b[0] + adj[1, 1] * b[1] + adj[1, 2] * b[2]) / detA;
            regParams[2] = (adj[2, 0] * b[0] + adj[2, 1] * b[1] + adj[2, 2] * b[2]) / detA;
        }


        double Inverse(double d)
        {
            try
            {
                return 1 / d;
            }
            catch (DivideByZeroException)
            {
                return double.NaN;
            }
        }

        double Square(double d)
        {
            return d * d;
        }
        /// <summary>
        /// indexPos comes from Select and must be a valid position in InvT_Obs.
        /// </summary>
        double MultiplyInverseTemp(double d, int indexPos)
        {
            double result = d * InvT_Obs[indexPos];
            return result;
        }
        double MultiplyNaturalLogTemp(double d, int indexPos)
        {
            double result = d * lnT_Obs[indexPos];
            return result;
        }
    }
}
