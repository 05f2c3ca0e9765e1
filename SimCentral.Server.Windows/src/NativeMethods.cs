using System;
using System.Runtime.InteropServices;
using CSparse;
using CSparse.Double;
using CSparse.Double.Factorization;
using CSparse.Storage;

namespace SimCentral.Server.Windows
{
    /// <summary>
    /// Symbolic part of a sparse LU factorization: the order of the system.
    /// </summary>
    internal struct Css
    {
        public int N;
    }

    /// <summary>
    /// Numeric part of a sparse LU factorization: a handle to the CSparse factorization object.
    /// </summary>
    internal struct Csn
    {
        public IntPtr Factorization;
    }

    /// <summary>
    /// The linear algebra entry points that the solvers called in a native library, done here in
    /// managed code: sparse LU by the CSparse.NET package, dense LU (LAPACK getrf/getrs on a
    /// column-major matrix, 1-based pivots) directly. The MKL variants are the same routines.
    /// </summary>
    internal static unsafe class NativeMethods
    {
        /// <summary>
        /// Factors the rows x cols matrix whose nonZeros values (in the order of the 1-based
        /// coordinate arrays) start at a. The factorization is returned through csn and css
        /// (replacing and freeing any earlier one), n is set to the order and result to 1 on
        /// success, 0 when the matrix is singular.
        /// </summary>
        internal static void CSparseLinearSolverFactorize(void* a, int rows, int cols, int nonZeros, ref int n, int[] rowCoordinates, int[] colCoordinates,
            Csn** csn, Css** css, ref int result)
        {
            Free(*csn, *css);
            *csn = null;
            *css = null;
            result = 0;

            var values = (double*)a;
            var coordinates = new CoordinateStorage<double>(rows, cols, nonZeros);
            for (int k = 0; k < nonZeros; k++)
            {
                coordinates.At(rowCoordinates[k] - 1, colCoordinates[k] - 1, values[k]);
            }

            SparseLU lu;
            try
            {
                lu = SparseLU.Create(SparseMatrix.OfIndexed(coordinates, true), ColumnOrdering.MinimumDegreeAtPlusA, 1.0);
            }
            catch (Exception)
            {
                // CSparse throws when a pivot is zero: the matrix is singular.
                return;
            }

            n = rows;
            *css = (Css*)Marshal.AllocHGlobal(sizeof(Css));
            (*css)->N = rows;
            *csn = (Csn*)Marshal.AllocHGlobal(sizeof(Csn));
            (*csn)->Factorization = GCHandle.ToIntPtr(GCHandle.Alloc(lu));
            result = 1;
        }

        /// <summary>
        /// Solves with the factorization: b (n values) holds the right-hand side on entry and the
        /// solution on return; x is work space.
        /// </summary>
        internal static void CSparseLinearBackSolve(int n, void* b, void* x, Csn* csn, Css* css)
        {
            var lu = (SparseLU)GCHandle.FromIntPtr(csn->Factorization).Target;
            var rhs = new double[n];
            var solution = new double[n];
            Marshal.Copy((IntPtr)b, rhs, 0, n);
            lu.Solve(rhs, solution);
            Marshal.Copy(solution, 0, (IntPtr)b, n);
            Marshal.Copy(solution, 0, (IntPtr)x, n);
        }

        internal static void Free(Csn* csn, Css* css)
        {
            if (csn != null)
            {
                GCHandle.FromIntPtr(csn->Factorization).Free();
                Marshal.FreeHGlobal((IntPtr)csn);
            }

            if (css != null)
            {
                Marshal.FreeHGlobal((IntPtr)css);
            }
        }

        internal static void LAPackLinFactorize(IntPtr a, ref int n, IntPtr ipiv, ref int info)
        {
            info = Getrf((double*)a, n, (int*)ipiv);
        }

        internal static void LAPackLinFactorizeMKL(IntPtr a, ref int n, IntPtr ipiv, ref int info)
        {
            info = Getrf((double*)a, n, (int*)ipiv);
        }

        internal static void LAPackLinBackSolve(IntPtr a, IntPtr b, ref int n, IntPtr ipiv, ref int info)
        {
            info = Getrs((double*)a, (double*)b, n, (int*)ipiv);
        }

        internal static void LAPackLinBackSolveMKL(IntPtr a, IntPtr b, ref int n, IntPtr ipiv, ref int info)
        {
            info = Getrs((double*)a, (double*)b, n, (int*)ipiv);
        }

        /// <summary>
        /// LU with partial pivoting in place: A = P L U, L unit lower. Returns 0, or k (1-based)
        /// when U(k,k) is exactly zero.
        /// </summary>
        private static int Getrf(double* a, int n, int* ipiv)
        {
            int info = 0;
            for (int k = 0; k < n; k++)
            {
                int p = k;
                for (int i = k + 1; i < n; i++)
                {
                    if (Math.Abs(a[i + k * n]) > Math.Abs(a[p + k * n]))
                    {
                        p = i;
                    }
                }

                ipiv[k] = p + 1;
                if (a[p + k * n] == 0.0)
                {
                    if (info == 0)
                    {
                        info = k + 1;
                    }

                    continue;
                }

                if (p != k)
                {
                    for (int j = 0; j < n; j++)
                    {
                        double t = a[k + j * n];
                        a[k + j * n] = a[p + j * n];
                        a[p + j * n] = t;
                    }
                }

                for (int i = k + 1; i < n; i++)
                {
                    double l = a[i + k * n] /= a[k + k * n];
                    for (int j = k + 1; j < n; j++)
                    {
                        a[i + j * n] -= l * a[k + j * n];
                    }
                }
            }

            return info;
        }

        private static int Getrs(double* a, double* b, int n, int* ipiv)
        {
            for (int k = 0; k < n; k++)
            {
                int p = ipiv[k] - 1;
                double t = b[k];
                b[k] = b[p];
                b[p] = t;
            }

            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < i; j++)
                {
                    b[i] -= a[i + j * n] * b[j];
                }
            }

            for (int i = n - 1; i >= 0; i--)
            {
                for (int j = i + 1; j < n; j++)
                {
                    b[i] -= a[i + j * n] * b[j];
                }

                b[i] /= a[i + i * n];
            }

            return 0;
        }
    }
}
