/*
 * Holds one matrix entry as a fixed row, column and value set once in the constructor and only
 * readable afterwards.
 */
using System;

namespace Ixvoto.Math
{
    public class MatrixValue
    {
        private readonly int row;
        private readonly int col;
        private readonly double value;

        public MatrixValue(int row, int col, double value)
        {
            this.row = row;
            this.col = col;
            this.value = value;
        }

        public int Row
        {
            get { return row; }
        }

        public int Col
        {
            get { return col; }
        }

        public double Value
        {
            get { return value; }
        }
    }
}
