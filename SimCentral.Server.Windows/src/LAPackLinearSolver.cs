using System;
using System.Runtime.InteropServices;
using System.Text;
using Ixvoto.Math;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.Windows
{
    /// <summary>
    ///     A wrapper class around the native Lapack linear solver.  Used by the Associated Solver to solve Jacobian matrix
    ///     system.
    /// </summary>
    public class LAPackLinearSolver : ILinearSolver
    {
        /// <summary>
        ///     Dense aMat matrix (row, column) A(row*size+column) with lapack calling convention
        /// </summary>
        private readonly DenseMatrix aMat;

        /// <summary>
        /// Factor hands this column-vector copy of aMat to native code, and GetDetInfo reads its
        /// diagonal afterwards.
        /// </summary>
        private readonly double[] aMatAsVec;
        /// <summary>
        /// Factor fills these pivot indices, and BackSolve and CalcSign reuse them.
        /// </summary>
        private readonly int[] pivots;
        private readonly double[] bVector;

        private readonly int size;

        private readonly double[] xVector;
        private readonly bool useMathKernelLibrary;

        private GCHandle pivotsGcHdl;

        private GCHandle aMatAsVecGcHdl;

        private GCHandle xVectorGcHdl;

        /// <summary>
        /// </summary>
        public static int CallsToFactor { get; set; }

        /// <summary>
        /// </summary>
        public static int CallsToBackSolve { get; set; }

        /// <summary>
        /// </summary>
        public static int CallsToAtb { get; set; }

        /// <summary>
        /// This exposes the live matrix. Edits made through it reach native code only when Solve
        /// next copies it into aMatAsVec.
        /// </summary>
        public DenseMatrix AMat => aMat;

        /// <summary>
        /// </summary>
        /// <param name="size"></param>
        public LAPackLinearSolver(int size, bool useMathKernelLibrary)
        {
            aMat = new DenseMatrix(size, size);
            aMatAsVec = new double[size * size];
            this.useMathKernelLibrary = useMathKernelLibrary;
            this.size = size;
            bVector = new double[size];
            xVector = new double[size];
            pivots = new int[size];
            // These three arrays are passed to native code by address, so they stay pinned for the
            // solver's lifetime. bVector and aMat never leave managed code and are not pinned.
            pivotsGcHdl = GCHandle.Alloc(pivots, GCHandleType.Pinned);
            xVectorGcHdl = GCHandle.Alloc(xVector, GCHandleType.Pinned);
            aMatAsVecGcHdl = GCHandle.Alloc(aMatAsVec, GCHandleType.Pinned);
        }

        public void Clear()
        {
            aMat.Clear();
            Array.Clear(bVector, 0, size);
            Array.Clear(xVector, 0, size);
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        public void SetA(int row, int column, double value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                aMat[row, column] = value;
            }
        }

        /// <summary>
        ///     SetA2 method that takes advantage of sparsity of jacobian.  Only module that implements this is the "Binding"
        ///     module.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="p1"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        public void SetA(int row, int p1, int[] column, double[] value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                for(int i = 0; i < p1; i++)
                {
                    // column and value must each hold at least p1 entries, and only those entries
                    // are written.
                    aMat[row, column[i]] = value[i];
                }
            }
        }

        public string MatrixAsStringVerbose()
        {
            var SB1 = PooledStringBuilder.GetInstance();
            StringBuilder sb = SB1.Builder;

            sb.AppendLine("Jacobian:");
            sb.AppendLine(aMat.PrintMatrix(true, false, true, false));

            return SB1.ToStringAndFree();
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public double GetA(int row, int column)
        {
            return aMat[row, column];
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="value"></param>
        public void SetB(int row, double value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                bVector[row] = value;
            }
        }

        /// <summary>
        ///     Set the entire column vector B
        /// </summary>
        /// <param name="value"></param>
        public void SetB(double[] value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                for(int i = 0; i < size; i++)
                {
                    // value must hold at least size entries, and any extra entries are ignored.
                    bVector[i] = value[i];
                }
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public double GetB(int row)
        {
            return bVector[row];
        }

        /// <summary>
        ///     Set the X value after solving
        /// </summary>
        /// <param name="row"></param>
        /// <param name="value"></param>
        public void SetX(int row, double value)
        {
            xVector[row] = value;
        }

        /// <summary>
        ///     Get the result of the solving.
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public double GetX(int row)
        {
            return xVector[row];
        }

        /// <summary>
        ///     Return a pointer to the internal X column vector.
        /// </summary>
        /// <returns></returns>
        public double[] GetXVector()
        {
            return xVector;
        }

        /// <summary>
        ///     Factor and back solve the sparse matrix system for a result.
        ///     Returning False indicates convergence failure, and the calculations are most likely not valid since
        ///     it's likely that the XVector has not been solved.
        /// </summary>
        public bool Solve()
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                // The LAPack solver is a dense solver and thus does not know anything about the sparsity of the matrix.
                // This takes a substantial amount of time with large thermal systems.
                aMat.CopyToColumnVector(aMatAsVec);
            }

            // Factor works on aMatAsVec, so it must follow the copy above. Calling Factor on its
            // own factors whatever was copied last.
            if(Factor())
            {
                BackSolve();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        ///     Performs the Atb transformation, used during the QP solution phase of the Opera solver.
        /// </summary>
        public void SolveAtb()
        {
            CallsToAtb++;

            // column major.
            for(int i = 0; i < size; i++)
            {
                // This computes xVector as A transpose times b from aMat, not from the factored
                // copy, so it gives the same result before or after Factor. Example: A =
                // [[1,2],[3,4]] and b = [1,1] give x = [4,6].
                xVector[i] = 0;
                for(int idx = 0; idx < size; idx++)
                {
                    xVector[i] += aMat[idx, i] * bVector[idx];
                }
            }
        }

        /// <summary>
        ///     Factorization of the Jacobian.  Returns true when the info parameter set by the LAPack linear solver is zero.
        ///     Zero (0) means success.  Less than 0 is an error in the input parameters.  Greater than 0 means that the
        ///     factorization succeeded but the diagonal element at (info, info) is zero.
        ///     The most likely cause of failure is a an all knowns or unknowns loop in the infomatrix.
        /// </summary>
        public bool Factor()
        {
            using (LogUtilities.DiagSolver.RunStopwatch(10))
            {
                // The counters are static, so they total calls across every instance, and nothing
                // here resets them.
                CallsToFactor++;

                int info = -123;
                // size is readonly and cannot be passed by ref outside the constructor, so a local
                // copy is passed instead.
                int locSize = size;
                PerfHistogram.Increment(locSize, 2);
                if(useMathKernelLibrary)
                {
                    NativeMethods.LAPackLinFactorizeMKL(aMatAsVecGcHdl.AddrOfPinnedObject(), ref locSize, pivotsGcHdl.AddrOfPinnedObject(), ref info);
                }
                else
                {
                    NativeMethods.LAPackLinFactorize(aMatAsVecGcHdl.AddrOfPinnedObject(), ref locSize, pivotsGcHdl.AddrOfPinnedObject(), ref info);
                }
                return info == 0;
            }
        }

        public long GetFactorMilliseconds()
        {
            // -1 means not measured, because this class records call counts but not timings.
            return -1;
        }

        public long GetFactorToBackSolveTimeRatio()
        {
            return -1;
        }

        /// <summary>
        ///     BackSolve following the Factor step.
        /// </summary>
        public void BackSolve()
        {
            using (LogUtilities.DiagSolver.RunStopwatch(10))
            {
                CallsToBackSolve++;

                int info = -123;
                int locSize = size;
                PerfHistogram.Increment(locSize, 3);

                //Solve the back solve in place.  So first, we copy the bvector into the x vector.
                bVector.CopyTo(xVector, 0);
                //As this has the all the bvector and xvector values pinned, we should just need to change the value of info and n to call the dll.
                if(useMathKernelLibrary)
                {
                    NativeMethods.LAPackLinBackSolveMKL(aMatAsVecGcHdl.AddrOfPinnedObject(), xVectorGcHdl.AddrOfPinnedObject(), ref locSize, pivotsGcHdl.AddrOfPinnedObject(), ref info);
                }
                else
                {
                    NativeMethods.LAPackLinBackSolve(aMatAsVecGcHdl.AddrOfPinnedObject(), xVectorGcHdl.AddrOfPinnedObject(), ref locSize, pivotsGcHdl.AddrOfPinnedObject(), ref info);
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        ///     Release the memory.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Release the pinned handles passed to the native code.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // A pinned handle keeps its array alive and fixed in memory until it is freed, so both
            // the Dispose and finalizer paths release the handles. The IsAllocated checks make a
            // repeated call harmless.
            if(aMatAsVecGcHdl.IsAllocated)
            {
                aMatAsVecGcHdl.Free();
            }

            if(pivotsGcHdl.IsAllocated)
            {
                pivotsGcHdl.Free();
            }

            if(xVectorGcHdl.IsAllocated)
            {
                xVectorGcHdl.Free();
            }
        }

        /// <summary>
        /// The determinant is returned as detMain * 10^(10 * detFactor), so a product of many
        /// diagonals neither overflows nor underflows. Example: diagonals 1e12 and 3e-15 become 1e2
        /// with detFactor 1, then 3e-5 with detFactor back at 0, giving detMain = 3e-3.
        /// </summary>
        private void CalcDetInfo(out double detMain, out int detFactor, out double maxAbsoluteDiagonal, out double minAbsoluteDiagonal)
        {
            detMain = 1;
            detFactor = 0;
            maxAbsoluteDiagonal = 0;
            // min starts at MaxValue so the first diagonal replaces it. With size 0 the outputs
            // stay at 1, 0, 0 and MaxValue.
            minAbsoluteDiagonal = double.MaxValue;

            double multiplier = Math.Pow(10, 10);
            double revMultiplier = 1 / multiplier;

            for(int i = 0; i < size; i++)
            {
                // i * size + i is the diagonal in both row-major and column-major layout.
                double primaryDiagonal = aMatAsVec[i * size + i];
                if(Math.Abs(primaryDiagonal) > Math.Abs(maxAbsoluteDiagonal))
                {
                    // The stored extremes keep their sign, and only the comparisons use
                    // magnitudes.
                    maxAbsoluteDiagonal = primaryDiagonal;
                }

                if(Math.Abs(primaryDiagonal) < Math.Abs(minAbsoluteDiagonal))
                {
                    minAbsoluteDiagonal = primaryDiagonal;
                }

                // A zero diagonal, or the smallest subnormal, ends the scan with detMain at 0.
                // detFactor and the extremes then reflect only the diagonals already seen.
                if(Math.Abs(primaryDiagonal) <= double.Epsilon)
                {
                    detMain = 0;
                    return;
                }

                int iterations;
                double localPrimaryDiagonal = primaryDiagonal;

                // up
                iterations = 0;
                // Each step scales by 1e10 toward [1e-10, 1e10] and is counted in detFactor. Any
                // finite double needs at most 31 steps, so the iteration caps matter only for an
                // infinite diagonal.
                while(Math.Abs(localPrimaryDiagonal) > multiplier
                      && iterations < -Math.Log10(double.Epsilon))
                {
                    localPrimaryDiagonal = localPrimaryDiagonal / multiplier;
                    detFactor++;
                    iterations++;
                }

                iterations = 0;
                // down
                while(Math.Abs(localPrimaryDiagonal) < revMultiplier
                      && iterations < Math.Log10(double.MaxValue))
                {
                    localPrimaryDiagonal = localPrimaryDiagonal * multiplier;
                    detFactor--;
                    iterations++;
                }

                detMain = detMain * localPrimaryDiagonal;

                // One rescale per diagonal keeps detMain near [1e-10, 1e10]. Products at or below
                // 1e-30 are left unscaled.
                if(Math.Abs(detMain) >= multiplier)
                {
                    detFactor++;
                    detMain = detMain / multiplier;
                }
                else if(Math.Abs(detMain) <= revMultiplier
                        && Math.Abs(detMain) > 1e-30)
                {
                    detFactor--;
                    detMain = detMain * multiplier;
                }
            }
        }

        private void CalcSign(out int sign)
        {
            // Each pivot that differs from its own 1-based row counts as one row swap and flips
            // the sign. Example: pivots [2, 2, 3] give -1.
            sign = 1;
            for(int i = 0; i < size; i++)
            {
                // The pivot indices returned by LAPack are 1-based.
                if(pivots[i] != i + 1)
                {
                    sign = sign * -1;
                }
            }
        }

        public void GetDetInfo(out int sign, out double detMain, out int detFactor, out double maxAbsoluteDiagonal, out double minAbsoluteDiagonal)
        {
            // Both calls read the pivots and diagonal left by Factor, so this is meaningful only
            // after a Factor.
            CalcSign(out sign);
            CalcDetInfo(out detMain, out detFactor, out maxAbsoluteDiagonal, out minAbsoluteDiagonal);
        }

        /// <summary>
        ///     Release the pinned handles when not disposed.
        /// </summary>
        ~LAPackLinearSolver()
        {
            Dispose(false);
        }

        #endregion
    }
}
