using System;
using System.Diagnostics;
using Ixvoto.Math;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.Windows
{
    /// <summary>
    ///     A wrapper class around the native CSparse linear solver.  Used by the Associated Solver to solve Jacobian matrix
    ///     system.
    /// </summary>
    public unsafe class CSparseLinearSolver : ILinearSolver
    {
        private readonly double[] valueArray;
        private readonly SparseMatrix sparseMatrix;
        private readonly double[] xVector;
        private readonly double[] bVector;
        private readonly double[] x;
        private readonly int rows;
        private readonly int cols;
        private readonly int nonZeros;
        /// <summary>
        /// css and csn hold the native factorization state that Factor produces and BackSolve
        /// reads. They stay null until the first Factor call.
        /// </summary>
        private Css* css = null;
        private Csn* csn = null;
        /// <summary>
        /// n is set by the native factorization and passed back to the back-solve, so it only has
        /// meaning after Factor.
        /// </summary>
        private int n;

        private long lastCallToFactorTicks;
        private long lastCallToBackSolveTicks;


        /// <summary>
        /// </summary>
        /// <param name="sparseMatrix"></param>
        public CSparseLinearSolver(SparseMatrix sparseMatrix)
        {
            this.sparseMatrix = sparseMatrix;
            valueArray = new double[sparseMatrix.NonZeros];

            rows = this.sparseMatrix.Rows;
            cols = this.sparseMatrix.Columns;
            nonZeros = this.sparseMatrix.NonZeros;

            // bVector, xVector and x are sized by the row count, and SetB(double[]) and BackSolve
            // rely on that length.
            bVector = new double[rows];
            xVector = new double[rows];
            x = new double[rows];
        }

        public void Clear()
        {
            // This zeroes the assembled values and the working vectors. The next Factor copies
            // from ValueArray again.
            Array.Clear(sparseMatrix.ValueArray, 0, sparseMatrix.ValueArray.Length);
            Array.Clear(valueArray, 0, nonZeros);
            Array.Clear(bVector, 0, rows);
            Array.Clear(xVector, 0, rows);
        }


        /// <summary>
        ///     Set a single element in the A matrix
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        public void SetA(int row, int column, double value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                sparseMatrix.ChangeValue(row, column, value);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        public double GetA(int row, int column)
        {
            return sparseMatrix.GetValue(row, column);
        }

        /// <summary>
        ///     Set the non-zero elements on one row.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="p1"></param>
        /// <param name="column"></param>
        /// <param name="value"></param>
        public void SetA(int row, int p1, int[] column, double[] value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                // Reads through these pointers skip bounds checks, so column and value must each
                // hold at least p1 entries. Values go straight into ValueArray at the slot
                // GetIndex returns, not through ChangeValue.
                fixed(int* columnPtr = column)
                {
                    fixed(double* valuePtr = value, sparseMatrixValueArrayPtr = sparseMatrix.ValueArray)
                    {
                        for(int i = 0; i < p1; i++)
                        {
                            int index = sparseMatrix.GetIndex(row, columnPtr[i]);
                            sparseMatrixValueArrayPtr[index] = valuePtr[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// </summary>
        /// <returns></returns>
        public string MatrixAsStringVerbose()
        {
            return sparseMatrix.PrintMatrix();
        }

        /// <summary>
        /// </summary>
        /// <param name="row"></param>
        /// <param name="value"></param>
        public void SetB(int row, double value)
        {
            bVector[row] = value;
        }

        /// <summary>
        ///     Set the entire column vector B
        /// </summary>
        /// <param name="value"></param>
        public void SetB(double[] value)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(16))
            {
                // This copy skips bounds checks, so value must hold at least rows entries. Any
                // extra entries are ignored.
                fixed(double* vector = bVector, valuePtr = value)
                {
                    for(int i = 0; i < rows; i++)
                    {
                        vector[i] = valuePtr[i];
                    }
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

            // BackSolve relies on the state Factor just produced. If Factor fails, xVector keeps
            // its previous contents.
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
        /// </summary>
        public bool Factor()
        {
            int result = 0;

            using (LogUtilities.DiagSolver.RunStopwatch(8))
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                PerfHistogram.Increment(rows, 2);

                // The native routine gets a copy of the assembled values, so its work buffer is
                // separate from sparseMatrix.ValueArray.
                sparseMatrix.ValueArray.CopyTo(valueArray, 0);

                // The addresses of the css and csn fields cannot be taken without pinning this
                // object. The handles therefore go through locals, and the native call writes the
                // new handles back through them.
                Csn * c1 = csn;
                Css * c2 = css;

                fixed (void* a = valueArray)
                {
                    NativeMethods.CSparseLinearSolverFactorize(a, rows, cols, nonZeros, ref n, sparseMatrix.Sparsity.GetRowCoordinates(), sparseMatrix.Sparsity.GetColCoordinates(), &c1, &c2, ref result);
                }
                css = c2;
                csn = c1;

                stopwatch.Stop();
                lastCallToFactorTicks = stopwatch.ElapsedTicks;
            }

            // The native factorization reports success as 1, and any other value fails Solve.
            return result == 1;
        }

        public long GetFactorMilliseconds()
        {
            // For example, 5,000,000 ticks at a Frequency of 10,000,000 gives 500 ms.
            return (long)(1000.0 * lastCallToFactorTicks / Stopwatch.Frequency);
        }

        public long GetFactorToBackSolveTimeRatio()
        {
            // Until a back-solve has been timed, the ratio is reported as 1, which also avoids
            // dividing by zero.
            if(lastCallToBackSolveTicks == 0)
            {
                return 1;
            }

            // Integer division truncates: 900 factor ticks over 200 back-solve ticks gives 4.
            return lastCallToFactorTicks / lastCallToBackSolveTicks;
        }

        /// <summary>
        /// </summary>
        public void BackSolve()
        {
            using (LogUtilities.DiagSolver.RunStopwatch(8))
            {
                Stopwatch stopwatch = Stopwatch.StartNew();
                PerfHistogram.Increment(rows, 3);

                fixed (void* a = bVector, b = x)
                {
                    NativeMethods.CSparseLinearBackSolve(n, a, b, csn, css);
                }

                // xVector is filled from bVector after the native call, so GetX returns whatever
                // that call leaves in its first buffer. x is passed only as the second buffer.
                bVector.CopyTo(xVector, 0);

                stopwatch.Stop();
                lastCallToBackSolveTicks = stopwatch.ElapsedTicks;
            }
        }

        /// <summary>
        ///     Performs the Atb transformation, used during the QP solution phase of the Opera solver.
        /// </summary>
        public void SolveAtb()
        {
            sparseMatrix.ComputeAtb(bVector, xVector);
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
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            NativeMethods.Free(csn, css);
            csn = null;
            css = null;
        }

        #endregion
        public void GetDetInfo(out int sign, out double detMain, out int detFactor, out double maxAbsoluteDiagonal, out double minAbsoluteDiagonal)
        {
            sign = 0;
            detMain = 0;
            detFactor = 0;
            maxAbsoluteDiagonal = 0;
            minAbsoluteDiagonal = 0;
        }
}
}
