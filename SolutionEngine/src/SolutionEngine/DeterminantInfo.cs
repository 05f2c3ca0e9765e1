/*
 * Holds two snapshots of determinant figures, current and previous: an integer factor, a main
 * value, and the smallest and largest absolute diagonal entries, together with a value array for
 * each. The arrays exist only when the length constructor is used. With the other constructor they
 * stay null, so the getters return null and the setters throw.
 */
using System;

#nullable disable

namespace SolutionEngine.SolutionEngine
{
    public class DeterminantInfo
    {
        public DeterminantInfo(int valuesLength)
        {
            this.valuesCurrent = new double[valuesLength];
            this.valuesPrevious = new double[valuesLength];
        }

        public DeterminantInfo(int detFactorCurrent, double detMainCurrent,
            double minAbsoluteDiagonalCurrent, double maxAbsoluteDiagonalCurrent, int detFactorPrevious, double detMainPrevious,
            double minAbsoluteDiagonalPrevious, double maxAbsoluteDiagonalPrevious)

        {
            this.DetFactorCurrent = detFactorCurrent;
            this.DetMainCurrent = detMainCurrent;
       
            this.MinAbsoluteDiagonalCurrent = minAbsoluteDiagonalCurrent;
            this.MaxAbsoluteDiagonalCurrent = maxAbsoluteDiagonalCurrent;
            this.DetFactorPrevious = detFactorPrevious;
            this.DetMainPrevious = detMainPrevious;

            this.MinAbsoluteDiagonalPrevious = minAbsoluteDiagonalPrevious;
            this.MaxAbsoluteDiagonalPrevious = maxAbsoluteDiagonalPrevious;
        }

        public int DetFactorCurrent { get; set; }
        public int DetFactorPrevious { get; set; }

        private readonly double[] valuesCurrent;

        public double DetMainCurrent { get; set; }
        public double MinAbsoluteDiagonalCurrent { get; set; }
        public double MaxAbsoluteDiagonalCurrent { get; set; }
        public double DetMainPrevious { get; set; }
        public double MinAbsoluteDiagonalPrevious { get; set; }
        public double MaxAbsoluteDiagonalPrevious { get; set; }

        private readonly double[] valuesPrevious;

        public double[] GetValuesCurrent()
        {
            return this.valuesCurrent;
        }

        /// <summary>
        /// Copies values.Length elements into the array allocated at construction; a longer input
        /// throws. The getters return that same array, so writes made through them change the
        /// stored values.
        /// </summary>
        public void SetValuesCurrent(double[] values)
        {
            Array.Copy(values,valuesCurrent,values.Length);
        }

        public double[] GetValuesPrevious()
        {
            return this.valuesPrevious;
        }

        public void SetValuesPrevious(double[] values)
        {
            Array.Copy(values,valuesPrevious,values.Length);
        }
    }
}
