/*
 * A disposable linear solver for A x = b, filled cell by cell or a row at a time through SetA and
 * SetB, solved with Solve or with Factor and BackSolve, and read through GetX or GetXVector.
 */
using System;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface ILinearSolver : IDisposable
    {
        void Clear();

        void SetA(int row, int column, double value);

        double GetA(int row, int column);

        void SetB(int row, double value);

        void SetB(double[] value);

        double GetB(int row);

        void SetX(int row, double value);

        double GetX(int row);

        bool Solve();

        void SolveAtb();

        double[] GetXVector();

        bool Factor();

        long GetFactorMilliseconds();

        long GetFactorToBackSolveTimeRatio();

        void BackSolve();

        /// <summary>
        /// Sets several entries of one row from the parallel column and value arrays, with count
        /// giving how many.
        /// </summary>
        void SetA(int row, int count, int[] column, double[] value);

        string MatrixAsStringVerbose();

        /// <summary>
        /// Returns determinant sign, parts and diagonal extremes through out parameters.
        /// </summary>
        void GetDetInfo(out int sign, out double detMain, out int detFactor, out double maxAbsoluteDiagonal, out double minAbsoluteDiagonal);
    }
}
