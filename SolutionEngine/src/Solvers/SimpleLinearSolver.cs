/*
 * Solves dense square systems A·x = b by LU factorization with partial pivoting. Callers fill A
 * through SetA and b through SetB, then call Solve; Solve refactors only when A has changed since
 * the last successful Factor, then runs forward and back substitution into xVector. aMatrix keeps
 * the caller's entries untouched, while aMatrixWork holds the factors and bp records the row
 * permutation used to reorder b. The aModified and aSingular flags carry state between SetA,
 * Factor and Solve.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities;

namespace SolutionEngine.Solvers
{
    public class SimpleLinearSolver : ILinearSolver
    {
        /// <summary>
        /// A column whose largest absolute entry, at or below the diagonal, is under this value
        /// stops factoring and marks the matrix singular.
        /// </summary>
        const double MinDouble = 1e-14;
        readonly double[][] aMatrix;
        /// <summary>
        /// After Factor, each row holds L below the diagonal and U on and above it, in permuted row
        /// order; L's unit diagonal is implied, not stored.
        /// </summary>
        readonly double[][] aMatrixWork;
        /// <summary>
        /// bp[i] is the original row index now at position i of aMatrixWork; BackSolve reads b
        /// through it so b follows the same row swaps.
        /// </summary>
        readonly int[] bp;
        readonly double[] bVector;
        readonly int size;
        readonly double[] xVector;

        bool aSingular;
        /// <summary>
        /// Set by Clear and SetA so the next Solve refactors; only a successful Factor clears it,
        /// so a failed factor is retried on the next Solve.
        /// </summary>
        bool aModified;

        public SimpleLinearSolver(int size)
        {
            this.size = size;

            aMatrix = new double[size][];
            aMatrixWork = new double[size][];
            bVector = new double[size];
            xVector = new double[size];
            bp = new int[size];

            for (int i = 0; i < size; i++)
            {
                aMatrix[i] = new double[size];
                aMatrixWork[i] = new double[size];
            }

            Clear();
        }

        public void Clear()   
        {
            for (int i = 0; i < size; i++)
            {
                Array.Clear(aMatrix[i], 0, size);
                Array.Clear(aMatrixWork[i], 0, size);
                bp[i] = i;
            }

            Array.Clear(bVector, 0, size);
            Array.Clear(xVector, 0, size);
            aModified = true;
            aSingular = false;
        }

        public void SetA(int row, int column, double value)   
        {
            aMatrix[row][column] = value;
            aModified = true;
        }

        /// <summary>
        /// Writes the first p1 column/value pairs into one row; p1 must not exceed either array's
        /// length, and with p1 zero nothing changes, not even aModified.
        /// </summary>
        public void SetA(int row, int p1, int[] column, double[] value)   
        {
            for (int i = 0; i < p1; i++)
            {
                aMatrix[row][column[i]] = value[i];
                aModified = true;
            }
        }

        public String MatrixAsStringVerbose()
        {
            PooledStringBuilder psb = PooledStringBuilder.GetInstance();
            StringBuilder sb = psb.Builder;

            sb.AppendLine("Jacobian:");

            for (int i = 0; i < size; i++)
            {
                sb.Append("{0}".FormatWith(GetA(i, 0).ToString("G8", CultureInfo.InvariantCulture)));

                for (int j = 1; j < size; j++)
                {
                    sb.Append(", {0}".FormatWith(GetA(i, j).ToString("G8", CultureInfo.InvariantCulture)));
                }

                sb.AppendLine();
            }

            return psb.ToStringAndFree();

        }

        public double GetA(int row, int column)   
        {
            return aMatrix[row][column];
        }

        public void SetB(int row, double value)   
        {
            bVector[row] = value;
        }

        /// <summary>
        /// Copies value.Length entries, so a longer array throws; changing b needs no refactor, so
        /// aModified is left alone.
        /// </summary>
        public void SetB(double[] value)   
        {
            Array.Copy(value, bVector, value.Length);
        }

        public double GetB(int row)   
        {
            return bVector[row];
        }

        public void SetX(int row, double value)   
        {
            xVector[row] = value;
        }

        public double GetX(int row)   
        {
            return xVector[row];
        }

        public double[] GetXVector()   
        {
            // Returns the internal array itself, so later Solve, SolveAtb or Clear calls overwrite
            // what the caller holds.
            return xVector;
        }

        public bool Solve()   
        {
            // When Factor fails, xVector keeps its previous contents and false is returned.
            if (aModified)
            {
                Factor();
            }
            if (aSingular)
            {
                return false;
            }
            BackSolve();
            return true;
        }

        /// <summary>
        /// Computes x = Aᵀ·b straight from aMatrix with no factoring: xVector[i] is column i of A
        /// dotted with b.
        /// </summary>
        public void SolveAtb()   
        {
            for (int i = 0; i < size; i++)
            {
                xVector[i] = 0;

                for (int j = 0; j < size; j++)
                {
                    xVector[i] += aMatrix[j][i] * bVector[j];
                }
            }
        }

        public bool Factor()   
        {
            for (int i = 0; i < size; i++)
            {
                // Factoring works on a copy so aMatrix stays intact for GetA and for later
                // refactors.
                Array.Copy(aMatrix[i], aMatrixWork[i], size);
                bp[i] = i;
            }

            // http://en.wikipedia.org/wiki/File:LU_decomposition.gif
            for (int i = 0; i < size; i++)
            {
                // Find pivot with maximum absolute value
                double max = Math.Abs(aMatrixWork[i][i]);
                int maxIndex = i;

                // Partial pivoting: with 0.5 on the diagonal and -3 below it, the row holding -3
                // is swapped up, keeping multipliers at most 1 in size.
                for (int j = i + 1; j < size; j++)
                {
                    double d = Math.Abs(aMatrixWork[j][i]);
                    if (d > max)
                    {
                        max = d;
                        maxIndex = j;
                    }
                }

                // Matrix can't be factored
                if (max < MinDouble)
                {
                    aSingular = true;
                    return false;
                }

                // Swap pivot row with current row
                if (maxIndex != i)
                {
                    // Swaps row references of the jagged array rather than copying elements, and
                    // swaps bp alongside so the permutation stays in step.
                    Swap(ref aMatrixWork[i], ref aMatrixWork[maxIndex]);
                    Swap(ref bp[i], ref bp[maxIndex]);
                }

                // Multiply pivot row by correct amount so current column reaches 0.0
                for (int j = i + 1; j < size; j++)
                {
                    // Example: pivot 2 with 6 below it gives 3; that row loses 3 times the pivot
                    // row, and 3 is stored where the eliminated zero would be, forming L.
                    double value = aMatrixWork[j][i] / aMatrixWork[i][i];
                    aMatrixWork[j][i] = value;

                    for (int k = i + 1; k < size; k++)
                    {
                        aMatrixWork[j][k] -= value * aMatrixWork[i][k];
                    }
                }
            }

            aSingular = false;
            aModified = false;
            return true;
        }

        public long GetFactorMilliseconds()
        {
            return -1;
        }

        public long GetFactorToBackSolveTimeRatio()
        {
            return -1;
        }

        public void BackSolve()   
        {
            for (int i = 0; i < size; i++)
            {
                // Forward substitution L·y = P·b; L's diagonal is 1, so no division is needed.
                xVector[i] = bVector[bp[i]];

                for (int j = 0; j < i; j++)
                {
                    xVector[i] -= xVector[j] * aMatrixWork[i][j];
                }
            }

            // Back substitution U·x = y, done in place over the y values left in xVector.
            for (int i = size - 1; i >= 0; i--)
            {
                for (int j = i + 1; j < size; j++)
                {
                    xVector[i] -= xVector[j] * aMatrixWork[i][j];
                }

                // The U diagonal is nonzero here because every pivot passed the MinDouble check.
                xVector[i] /= aMatrixWork[i][i];
            }
        }

        static void Swap<T>(ref T lhs, ref T rhs)
        {
            T temp = lhs;
            lhs = rhs;
            rhs = temp;
        }

        // Dispose() calls Dispose(true)
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running once Dispose has been called explicitly.
            GC.SuppressFinalize(this);
        }


        protected virtual void Dispose(bool disposing)
        {
        }

        public void GetDetInfo(out int sign, out double detMain, out int detFactor,
                               out double maxAbsoluteDiagonal, out double minAbsoluteDiagonal)  
        {
            sign = 0;
            detMain = 0;
            detFactor = 0;
            maxAbsoluteDiagonal = 0.0;
            minAbsoluteDiagonal = 0.0;
        }

        // use C# destructor syntax for finalization code
        // this destructor will run only if the Dispose method does not get called
        ~SimpleLinearSolver()
        {
            Dispose(false);
        }
    }
}
