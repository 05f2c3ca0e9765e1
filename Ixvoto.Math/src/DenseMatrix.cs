using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

namespace Ixvoto.Math
{
    /// <summary>A matrix whose individual entries are not row or column compressed individually (i.e. the zeros are actually stored).  A row or column ordering introduces a layer of sparsity.</summary>
    public class DenseMatrix : ICloneable
    {
        /// <summary>The matrix</summary>
        private double[,] matrix;

        /// <summary>
        /// Maps row references to their original row index.
        /// </summary>
        public List<int> RowOrder { get; private set; }

        /// <summary>
        /// Sets the row order maps rows to their original row index.
        /// </summary>
        /// <param name="value">The <see cref="IList{int}" />, which maps rows to their original row index.</param>
        public void SetRowOrder(List<int> value)
        {
            this.RowOrder = value;
        }

        /// <summary>
        /// Maps column references to their original column index.
        /// </summary>
        public List<int> ColOrder { get; private set; }

        /// <summary>
        /// Sets the column order maps rows to their original column index.
        /// </summary>
        /// <param name="value">The <see cref="IList{int}" />, which maps columns to their original column index.</param>
        public void SetColOrder(List<int> value)
        {
            this.ColOrder = value;
        }

        /// <summary>Constructs a new DenseMatrix with the given size (in elements).</summary>
        /// <param name="rows">The number of rows.</param>
        /// <param name="cols">The number of columns.</param>
        public DenseMatrix(int rows, int cols)
        {
            InitializeMatrix(rows, cols);
        }

        /// <summary>Constructs a new DenseMatrix by parsing the given file.</summary>
        /// <param name="matrixFileName">The full filename to be used for the sparse matrix file.</param>
        public DenseMatrix(string matrixFileName)
        {
            ParseDenseMatrixFile(matrixFileName);
        }

        /// <summary>The initialize (memory allocation and init) logic used in the constructor.</summary>
        /// <param name="rows">The rows.</param>
        /// <param name="cols">The cols.</param>
        /// <exception cref="System.ArgumentException">Can't create a dense matrix with rows > 0;rows</exception>
        private void InitializeMatrix(int rows, int cols)
        {
            if (rows <= 0)
            {
                throw new ArgumentException("Can't create a dense matrix with rows <= 0", nameof(rows));
            }

            if (cols <= 0)
            {
                throw new ArgumentException("Can't create a dense matrix with cols <= 0", nameof(cols));
            }

            // Identity orderings: logical row r maps to storage row r until swaps change it.
            this.RowOrder = Enumerable.Range(0, rows).ToList();
            this.ColOrder = Enumerable.Range(0, cols).ToList();
            this.matrix = new double[rows, cols];
        }

        /// <summary>Constructs a new DenseMatrix by first looking in the file for a size, and then looking for its values on subsequent lines in the file.</summary>
        /// <param name="values">The file values to read from.</param>
        public DenseMatrix(System.IO.StringReader values)
        {
            ParseDenseMatrix(values);
        }

        /// <summary>Gets the number of rows.</summary>
        /// <value>The rows.</value>
        public int Rows
        {
            get
            {
                return this.matrix.GetLength(0);
            }
        }

        /// <summary>Gets the number of columns.</summary>
        /// <value>The columns.</value>
        public int Columns
        {
            get
            {
                return this.matrix.GetLength(1);
            }
        }

        /// <summary>Gets or sets the value at [row, col].</summary>
        /// <value>The value.</value>
        public double this[int row, int col]
        {
            get
            {
                // Indexing goes through the order maps, so a swap moves whole rows or columns
                // without copying data.
                var ordRow = this.RowOrder[row];
                var ordCol = this.ColOrder[col];
                return this.matrix[ordRow, ordCol];
            }

            set
            {
                var ordRow = this.RowOrder[row];
                var ordCol = this.ColOrder[col];
                this.matrix[ordRow, ordCol] = value;
            }
        }

        /// <summary>Clones this instance.</summary>
        /// <returns>DenseMatrix.</returns>
        public object Clone()
        {
            // The clone gets its own storage array and copies of the order lists, so swaps on one
            // matrix do not affect the other.
            var newMatrix = new DenseMatrix(this.Rows, this.Columns) { matrix = (double[,])this.matrix.Clone() };
            newMatrix.RowOrder.Clear();
            newMatrix.ColOrder.Clear();
            newMatrix.RowOrder.AddRange(RowOrder);
            newMatrix.ColOrder.AddRange(ColOrder);
            return newMatrix;
        }

        /// <summary>
        /// Prints the matrix.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToString()
        {
            return this.PrintMatrix(includeRowColumnIndexes: true, incidenceFormat: false);
        }

        /// <summary>Prints this matrix with options including an X for non zero, row and column indexes, etc.</summary>
        /// <param name="includeRowColumnIndexes">if set to <c>true</c> [include row column indexes].</param>
        /// <param name="incidenceFormat">[if set to <c>true</c> [incidence format].</param>
        /// <param name="zeroBased">if set to <c>true</c> [zero based].</param>
        /// <param name="showHeader">if set to <c>true</c> show header.</param>
        /// <returns>System.String.</returns>
        public string PrintMatrix(bool includeRowColumnIndexes = true, bool incidenceFormat = false, bool zeroBased = true, bool showHeader = true)
        {
            var pool = PooledStringBuilder.GetInstance();

            var builder = pool.Builder;
            var totalNonZeros = this.CalculateTotalNonZeros();
            if (showHeader)
            {
                var header = "DenseMatrix[{0},{1}].  Total nonzeros = {2} ({3:0.###} %)".FormatWith(this.Rows,
                    this.Columns, totalNonZeros, (100d * totalNonZeros / (this.Rows * this.Columns)));

                builder.AppendLine(header);
            }

            // Column width comes from the digit count of the larger dimension; a 120-row matrix
            // uses width 3, left-aligned.
            var maxDigits = System.Math.Max(this.Columns, this.Rows).ToString(CultureInfo.InvariantCulture).Length;

            var format = "{0," + "-" + maxDigits + "} ";
            if (includeRowColumnIndexes)
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, format, " ");
                for (var x = 0; x < this.Columns; x++)
                {
                    if (zeroBased)
                    {
                        // Headers show storage indexes from ColOrder and RowOrder, while cell
                        // values are read through the logical position.
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.ColOrder[x]);
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.ColOrder[x] + 1);
                    }
                }

                builder.AppendLine();
            }

            for (var r = 0; r < this.Rows; r++)
            {
                if (includeRowColumnIndexes)
                {
                    if (zeroBased)
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.RowOrder[r]);
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.RowOrder[r] + 1);
                    }
                }

                for (var c = 0; c < this.Columns; c++)
                {
                    if (incidenceFormat)
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.AsIncidence(r, c));
                    }
                    else
                    {
                        builder.AppendFormat(CultureInfo.InvariantCulture, format, this.AsString(r, c));
                    }
                }

                builder.AppendLine();
            }

            return pool.ToStringAndFree();
        }

        /// <summary>
        /// Prints the matrix as a CSV string in incidence format.
        /// </summary>
        /// <param name="rowLabels">The labels for each row.</param>
        /// <param name="columnLabels">The labels for each Column.</param>
        /// <returns>The incidence csv string.</returns>
        public string PrintMatrixAsIncidenceCSV(
            List<int> rowLabels = null,
            List<int> columnLabels = null)
        {
            var sb = new StringBuilder();

            var format = ",{0}";
            if (columnLabels != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, format, "");
                for (var c = 0; c < this.Columns; c++)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, format, columnLabels[c]);
                }
                sb.AppendLine();
            }

            for (var r = 0; r < this.Rows; r++)
            {
                if (rowLabels != null)
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, format, rowLabels[r]);
                }
                for (var c = 0; c < this.Columns; c++)
                {                    
                    sb.AppendFormat(CultureInfo.InvariantCulture, format, this.AsIncidence(r, c));                    
                }
                sb.AppendLine();
            }

            LogUtilities.WriteLine(sb.ToString());
            return sb.ToString();
        }

        /// <summary>Calculates the number of nonzeroes in this array, within a tolerance of (tol).</summary>
        /// <param name="tol">The tol.  A value is considered a nonzero if it is outside of (tol,-tol).</param>
        /// <returns>The number of nonzeroes.</returns>
        public int CalculateTotalNonZeros(double tol = 0)
        {
            int total = 0;
            for (int r = 0; r < this.Rows; r++)
            {
                for (int c = 0; c < this.Columns; c++)
                {
                    if (!this.IsZero(r, c, tol))
                    {
                        total++;
                    }
                }
            }

            return total;
        }

        /// <summary>Swaps a row (updating its ordering reference).</summary>
        /// <param name="row1">The row1.</param>
        /// <param name="row2">The row2.</param>
        public void SwapRows(int row1, int row2)
        {
            // temp = row1
            var index1 = this.RowOrder[row1];

            // row1 = row2 (swap)
            this.RowOrder[row1] = this.RowOrder[row2];

            // row2 = row 1
            this.RowOrder[row2] = index1;
        }

        /// <summary>Swaps the columns (updating their column order references).</summary>
        /// <param name="col1">The col1.</param>
        /// <param name="col2">The col2.</param>
        public void SwapCols(int col1, int col2)
        {
            // temp = col1
            var index1 = this.ColOrder[col1];

            // col1 = col2 (swap)
            this.ColOrder[col1] = this.ColOrder[col2];

            // col2 = col 1
            this.ColOrder[col2] = index1;
        }

        /// <summary>Gets the value of the matrix [row, column] element as a string.</summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <returns>System.String.</returns>
        private string AsString(int row, int col)
        {
            return this[row, col].ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>Gets the value of the matrix [row, column] element as X if non-zero, else returns "." on the diagonal or blank "".</summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <returns>System.String.</returns>
        private string AsIncidence(int row, int col)
        {
            if (this.IsZero(row, col))
            {
                // Zero entries on the logical diagonal print as "." so the diagonal stays visible
                // in incidence output.
                return row == col ? "." : string.Empty;
            }

            return "X";
        }

        /// <summary>Copies the array into a new one dimensional array by stacking the columns (blindly pivoting)</summary>
        /// <param name="vector">The vector.</param>
        public void CopyToColumnVector(double[] vector)
        {
            int index = 0;
            for (int col = 0; col < this.Columns; col++)
            {
                for (int row = 0; row < this.Rows; row++)
                {
                    // Reads the storage array directly, so row and column orderings are ignored;
                    // the vector must hold at least Rows*Columns items.
                    vector[index] = this.matrix[row, col];
                    index++;
                }
            }
        }

        /// <summary>Gets the column of each variable nonzero on the given row, starting at the give column index.</summary>
        /// <param name="row">The row to look in.</param>
        /// <param name="startingColumn">The starting column in the row.</param>
        /// <returns>List&lt;System.Int32&gt;.</returns>
        public List<int> FindVariablesInRow(int row, int startingColumn)
        {
            var columns = new List<int>();
            for (var column = startingColumn; column < this.Columns; column++)
            {
                var value = this.IsZero(row, column);
                if (!value)
                {
                    columns.Add(column);
                }
            }

            return columns;
        }
        
        /// <summary><c>true</c> if the value at [row, col] is 0.00</summary>
        /// <param name="row">The row.</param>
        /// <param name="col">The col.</param>
        /// <param name="tol">Test for zero if abs(val) &lt; tol, if it's 0, then tests for true 0.</param>
        /// <returns><c>true</c> if zero, <c>false</c> if not.</returns>
        public bool IsZero(int row, int col, double tol = 0)
        {
            if (tol == 0)
            {
                // With tol zero only an exact 0.0 counts as zero; otherwise values with absolute
                // value below tol count as zero.
                return this[row, col] == 0;
            }
            else
            {
                return System.Math.Abs(this[row, col]) < tol;
            }
        }

        /// <summary>Creates a new DenseMatrix by taking the difference between this matrix and another.</summary>
        /// <param name="other">The other matrix to take the difference with.</param>
        /// <returns>DenseMatrix.</returns>
        public DenseMatrix Diff(DenseMatrix other)
        {
            other.ThrowIfNullArgument(nameof(other), string.Empty);

            if ((other.Columns != this.Columns) || (other.Rows != this.Rows))
            {
                // Doesn't make sense, so returning a null object.
                return null;
            }

            var newMatrix = new DenseMatrix(this.Rows, this.Columns);

            for (int r = 0; r < this.Rows; r++)
            {
                for (int c = 0; c < this.Columns; c++)
                {
                    // Both operands are read through their own order maps, so the difference is
                    // taken position by position in logical order.
                    newMatrix[r, c] = this[r, c] - other[r, c];
                }
            }

            return newMatrix;
        }
        /// <summary>ALLs the non zeros.</summary>
        /// <param name="tol">The tol.</param>
        /// <returns>IEnumerable&lt;MatrixValue&gt;.</returns>
        private IEnumerable<MatrixValue> AllNonZeros(double tol = 0)
        {
            for (int row = 0; row < this.Rows; row++)
            {
                for (int col = 0; col < this.Columns; col++)
                {
                    if (!this.IsZero(row, col, tol))
                    {
                        double val = this[row, col];
                        yield return new MatrixValue(row, col, val);
                    }
                }
            }
        }

        /// <summary>Converts this DenseMatrix into a SparseMatrix</summary>
        /// <returns>SparseMatrix.</returns>
        public SparseMatrix ToSparseMatrix()
        {
            List<MatrixValue> nonZeros = this.AllNonZeros().ToList();
            return new SparseMatrix(this.Rows, this.Columns, nonZeros);
        }

        /// <summary>Parse the entire string of values into the Matrix.</summary>
        /// <param name="values">The values.</param>
        /// <returns>DenseMatrix.</returns>
        public DenseMatrix Fill(params double[] values)
        {
            for (var v = 0; v < values.Length; v++)
            {
                // Values fill storage in row-major order, ignoring orderings; for 3 columns, value
                // 4 goes to storage [1,1].
                this.matrix[v / this.Columns, v % this.Columns] = values[v];
            }

            return this;
        }

        /// <summary>Clears this instance.</summary>
        public void Clear()
        {
            // Orderings are reset to identity along with the data, so Clear also undoes all swaps.
            this.RowOrder = Enumerable.Range(0, this.Rows).ToList();
            this.ColOrder = Enumerable.Range(0, this.Columns).ToList();
            Array.Clear(this.matrix, 0, this.Rows * this.Columns);
            this.matrix = new double[this.Rows, this.Columns];
        }

        /// <summary>Parse the entire string of file into the Dense Matrix.</summary>
        /// <param name="matrixFileName">The matrix file name.</param>
        public void ParseDenseMatrixFile(string matrixFileName)
        {
            try
            {
                using (System.IO.StreamReader file = new System.IO.StreamReader(matrixFileName))
                {
                    this.ParseDenseMatrix(file);
                }
            }
            catch (System.IO.IOException ex)
            {
                throw new ParseFileException(matrixFileName, "While reading file", ex);
            }
            catch (ParseException ex)
            {
                throw new ParseFileException(matrixFileName, "While reading file", ex);
            }
        }

        /// <summary>Parse the entire string of file into the Dense Matrix.</summary>
        /// <param name="file">The file.</param>
        private void ParseDenseMatrix(System.IO.TextReader file)
        {
            file.ThrowIfNullArgument(nameof(file), "");
            var line = string.Empty;
            int lineCount = 0;

            string inputDataLine = file.ReadLine();
            if (inputDataLine == null)
            {
                throw new ParseException(lineCount, line, "Could not read in the matrix size from the first line in the file.");
            }

            // The first line gives one size, so a file always yields a square matrix; a bad number
            // throws from int.Parse before any storage is set up.
            int size = int.Parse(inputDataLine, CultureInfo.InvariantCulture);

            this.InitializeMatrix(size, size);

            try
            {
                for (int i = 0; i < size; i++)
                {
                    for (int j = 0; j < size; j++)
                    {
                        lineCount++;
                        line = file.ReadLine();
                        if (line == null)
                        {
                            // The file must hold size*size further lines, one value each in
                            // row-major order; for size 2 that is 4 lines.
                            throw new ParseException(lineCount, string.Empty, "Input ended before matrix was completely read in");
                        }

                        this.matrix[i, j] = double.Parse(line, CultureInfo.InvariantCulture);
                    }
                }
            }
            catch (System.IO.IOException ex)
            {
                throw new System.IO.IOException("Problem reading at line {0}:  '{1}'".FormatWith(lineCount, line), ex);
            }
        }

        /// <summary>
        /// Gets the column non-zeros.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <returns>Dictionary&lt;System.Int32, System.Double&gt;.</returns>
        public Dictionary<int, double> GetColumnNonZeros(int columnIndex)
        {
            var nonZeros = new Dictionary<int, double>();

            for (var r = 0; r < this.Rows; r++)
            {
                var val = this[r, columnIndex];
                if (val != 0)
                {
                    // These tests are exact with no tolerance, and keys are logical indexes, not
                    // storage indexes.
                    nonZeros.Add(r, val);
                }
            }

            return nonZeros;
        }

        /// <summary>
        /// Gets the row non-zeros.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <returns>Dictionary&lt;System.Int32, System.Double&gt;.</returns>
        public Dictionary<int, double> GetRowNonZeros(int rowIndex)
        {
            var nonZeros = new Dictionary<int, double>();

            for (var c = 0; c < this.Columns; c++)
            {
                var val = this[rowIndex, c];
                if (val != 0)
                {
                    nonZeros.Add(c, val);
                }
            }

            return nonZeros;
        }
    }
}
