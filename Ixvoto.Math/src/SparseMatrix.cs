using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Ixvoto.Math.Exceptions;
using Ixvoto.Utilities;

namespace Ixvoto.Math
{
    /// <summary>
    /// Define a sparse matrix
    /// </summary>
    public class SparseMatrix
    {
        /// <summary>
        /// Maps the row-major key of a 0-based (row, col) pair to its position in ValueArray, so
        /// lookups by location avoid scanning the coordinate arrays.
        /// </summary>
        private readonly Dictionary<long, int> indexOfValue = new Dictionary< long, int>();
        
        /// <summary>
        /// Takes 0-based rows and columns in data, but the SparsityPattern it builds stores 1-based
        /// coordinates, so every entry is shifted by one on the way in.
        /// </summary>
        public SparseMatrix( int rows, int columns, List<MatrixValue> data )
        {
            AssertUtilities.IsNotNull( data );
            AssertUtilities.IsTrue( rows > 0, "Can't create a sparse matrix with rows <= 0" );
            AssertUtilities.IsTrue( columns > 0, "Can't create a sparse matrix with columns <= 0" );

            // Sorting column-major puts ValueArray in the same order as the coordinate arrays,
            // which is the order IsSame compares position by position.
            data = Sort( data );

            // NonZeros is taken from data.Count here, as the file constructor takes it from the
            // number of data lines read.
            this.Sparsity = new SparsityPattern( rows, columns, data.Count,
                data.Select( d => d.Row + 1 ).ToArray(), data.Select( d => d.Col + 1 ).ToArray() );

            this.ValueArray = data.Select( d => d.Value ).ToArray();

            // create a map so we can find the value quickly
            for( int i = 0; i < data.Count; i++ )
            {
                var key = GetKey( data[i].Row, data[i].Col );
                // Two entries at the same (row, col) make Dictionary.Add throw, so duplicates are
                // rejected instead of merged.
                indexOfValue.Add( key, i );
            }
        }

        private long GetKey( int zeroBasedRowNumber, int zeroBasedColumnNumber )
        {
            // Row-major key, for example row 2, col 3 in a matrix with 5 columns gives 2*5+3 = 13.
            // The cast to long stops rows*columns from overflowing int, and ComputeAtb decodes the
            // key with the same column count.
            return (long)zeroBasedRowNumber * Sparsity.Columns + zeroBasedColumnNumber;
        }

        /// <summary>
        /// Create a matrix based on a text file. Note that the file uses a 1-based index for the row and columns
        /// which we convert to a more conventional 0-based storage for our internal arrays.
        /// </summary>
        /// <param name="matrixFileName"></param>
        /// <param name="incidence">Leave only the incident location as 1 and make the rest 0</param>
        public SparseMatrix( string matrixFileName, bool incidence )
        {
            ParseMatrixFile( matrixFileName, incidence );
        }

        public SparseMatrix( TextReader fileContents, bool incidence )
        {
            ParseMatrix( fileContents, incidence );
        }

        /// <summary>
        /// Expects 0-based row and col, while the indexer and the SparsityPattern arrays are
        /// 1-based. It throws when the location has no stored entry, so ChangeValue can update
        /// existing entries but cannot add new ones.
        /// </summary>
        public int GetIndex( int row, int col )
        {
            int result;
            var key = GetKey( row, col );
            if( indexOfValue.TryGetValue( key, out result ) )
            {
                return result;
            }
            throw new ArgumentException( "SparseMatrix.GetIndex() Couldn't find a value at row = {0} col= {1}".FormatWith( row, col ) );
        }

        /// <summary>
        /// Gets the number of rows
        /// </summary>
        public int Rows => Sparsity.Rows;

        /// <summary>
        /// Gets the number of columns
        /// </summary>
        public int Columns => Sparsity.Columns;

        /// <summary>
        /// Gets the number of nonzero entries
        /// </summary>
        public int NonZeros => Sparsity.NonZeros;

        /// <summary>
        /// Gets the percent of the matrix that is nonzero
        /// </summary>
        public double PercentNonZeros
        {
            get
            {
                // The 1.0 factor makes rows*columns a double, so the product cannot overflow int
                // for large matrices.
                var result = 100.0 * this.NonZeros / (1.0 * this.Rows * this.Columns);
                return result;
            }
        }

        /// <summary>
        /// Stores the extra non-zero double values.
        /// </summary>
        public double[] ValueArray { get; private set; }

        /// <summary>
        /// Stores the sparsity pattern of the matrix. 
        /// </summary>
        public SparsityPattern Sparsity { get; private set; }

        /// <summary>
        /// Extract a single entry from the matrix. 
        /// </summary>
        /// <param name="index"></param>
        public MatrixValue this[int index]
        {
            get
            {
                // The returned Row and Col are 1-based because they come straight from the
                // SparsityPattern arrays.
                return new MatrixValue( this.Sparsity.GetRowCoordinates()[index], this.Sparsity.GetColCoordinates()[index], this.ValueArray[index] );
            }
        }

        public override string ToString()
        {
            return "Matrix[{0},{1}].  Total nonzeros = {2})".FormatWith( this.Rows, this.Columns, this.NonZeros );
        }

        /// <summary>
        /// Print this file in same format as in text file
        /// </summary>
        /// <returns>A string with the formatted matrix</returns>
        public string PrintMatrix()
        {
            // This never fires after either constructor has finished, because the array
            // constructor asserts positive sizes and the file parser only stops collecting sizes
            // once both are positive.
            if( this.Rows == 0 || this.Columns == 0 )
            {
                return "Error. Matrix must have both rows and columns";
            }

            var pb = PooledStringBuilder.GetInstance();
            var buf = pb.Builder;

            // compute sparsity
            var numZeros = ValueArray.Count( t => System.Math.Abs( t ) < 1e-16 );
            // Divides by NonZeros, so when there are no nonzeros this gives NaN (0/0) instead of
            // throwing.
            var alsozero = 100.0 * numZeros / (1.0 * NonZeros);

            buf.AppendLine( "! " );
            buf.AppendLine( "! Remaining zeros: {0}  ({1:0.###} %)".FormatWith( numZeros, alsozero ) );
            // The "!" lines are comments the parser rejects, because they split into more than two
            // tokens around "!" and the parser throws. Only lines starting with "#" or empty lines
            // are skipped when reading.
            buf.AppendFormat( CultureInfo.InvariantCulture, "{0,-6} {1, -6} {2}\r\n", "! Row", "Col", "Value" );
            // The "value ! label" layout matches what ParseMatrix looks for while it is reading
            // the sizes.
            buf.AppendLine( "{0,-7} ! Number of Rows".FormatWith( this.Rows ) );
            buf.AppendLine( "{0,-7} ! Number of Columns".FormatWith( this.Columns ) );
            buf.AppendLine( "{0,-7} ! Number of Nonzeros ({1:0.###} %)".FormatWith( this.NonZeros, PercentNonZeros ) );

            foreach( var value in AllNonZeros() )
            {
                buf.AppendFormat( CultureInfo.InvariantCulture, "{0,-6} {1, -6} {2}\r\n", value.Row, value.Col, value.Value );
            }
            return pb.ToStringAndFree();
        }

        public void ParseMatrixFile( string matrixFileName, bool incidence )
        {
            try
            {
                using( var fileStream = new StreamReader( matrixFileName ) )
                {
                    ParseMatrix( fileStream, incidence );
                }
            }
            catch( IOException e )
            {
                throw new ParseFileException( matrixFileName, "While reading file", e );
            }
            catch( ParseException e )
            {
                throw new ParseFileException( matrixFileName, "While reading file", e );
            }
        }

        private static bool IsComment( string line )
        {
            // The length check must come first, so that an empty line does not index line[0].
            return (line.Length == 0) || line[0] == '#';
        }

        private void ParseMatrix( TextReader fileWith1BasedIndexes, bool incidence )
        {
            List<MatrixValue> v = new List<MatrixValue>();
            string nameVar = string.Empty;
            bool gettingSizes = true;
            int lineCount = 0;
            int rows = 0;
            int cols = 0;
            int nonzeros = 0;

            try
            {
                while( (nameVar = fileWith1BasedIndexes.ReadLine()) != null )
                {
                    lineCount++;

                    // Ignore comments and empty lines
                    if( IsComment( nameVar ) )
                    {
                        continue;
                    }

                    // parse the size of the sparse array
                    else if( gettingSizes )
                    {

                        // Header lines look like "<number> ! <label>". Which size gets set is
                        // decided only by the label text.
                        var tokens = nameVar.Split( '!' );
                        if( tokens.Length != 2 )
                        {
                            throw new ParseException( lineCount, nameVar, "Expected 2 items" );
                        }

                        // get the dimensions of this sparse matrix
                        if( tokens[1].Contains( "Number of Rows" ) )
                        {
                            rows = Int32.Parse( tokens[0], CultureInfo.InvariantCulture );
                        }
                        else
                        if( tokens[1].Contains( "Number of Columns" ) )
                        {
                            cols = Int32.Parse( tokens[0], CultureInfo.InvariantCulture );
                        }
                        else
                        if( tokens[1].Contains( "Number of Nonzeros" ) )
                        {
                            nonzeros = Int32.Parse( tokens[0], CultureInfo.InvariantCulture );
                        }

                        // all done getting sizes?
                        if( (rows > 0) && (cols > 0) && (nonzeros > 0) )
                        {
                            gettingSizes = false;
                        }
                    }

                    // now looking for the matrix that is arranged row-by-row 
                    // matrix is 
                    // <row 1-based> <col 1-based> <value>
                    // in File in one_matrix.mtx:
                    // 1 1 3
                    // 1 3 0.0005
                    else
                    {
                        // Splitting on an empty separator array splits on any whitespace. Columns
                        // after the third are ignored.
                        var tokens = nameVar.Split( new char[0], StringSplitOptions.RemoveEmptyEntries );
                        if( tokens.Length < 3 )
                        {
                            string msg = "Expected 3 or more items on line " + lineCount;
                            throw new ParseException( lineCount, nameVar, msg );
                        }

                        int row = Int32.Parse( tokens[0], CultureInfo.InvariantCulture ) ;
                        int col = Int32.Parse( tokens[1], CultureInfo.InvariantCulture );
                        double val = Double.Parse( tokens[2], CultureInfo.InvariantCulture );

                        // if the incidence matrix is requested, reset the value.
                        if( incidence )
                        {
                            val = 1.0;
                        }

                        v.Add( new MatrixValue( row, col, val ) );
                    }
                }
            }
            catch( IOException e )
            {
                // Only IOException is wrapped here. A FormatException from Int32.Parse or
                // Double.Parse passes through unchanged, and it is not one of the exception types
                // ParseMatrixFile translates.
                throw new IOException( "Problem reading at line {0}:  '{1}'".FormatWith( lineCount, nameVar ), e );
            }

            // After sorting, v[0] has the smallest column, so a 0 in the column is always caught
            // here. A 0 in the row is caught in any column. With no data
            // lines, v[0] throws.
            v = Sort( v );

            if( v[0].Col == 0 || v.Any( mv => mv.Row == 0 ) )
            {
                throw new ArgumentException( "Matrix read from file has 0-based indexes. It should be 1-based", "fileWith1BasedIndexes" );
            }

            // NonZeros comes from v.Count rather than the header, so indexed loops stay within
            // the arrays.
            this.Sparsity = new SparsityPattern( rows, cols, v.Count, v.Select( mv => mv.Row ).ToArray(), v.Select( mv => mv.Col ).ToArray() );
            this.ValueArray = v.Select( d => d.Value ).ToArray();

            for( int i = 0; i < v.Count; i++ )
            {
                // The file is 1-based, so 1 is subtracted to build the same 0-based key the other
                // constructor uses.
                long key = GetKey( v[i].Row - 1, v[i].Col - 1 );
                indexOfValue.Add( key, i );
            }
        }

        public static List<MatrixValue> Sort( List<MatrixValue> input )
        {
            // Column-major order: by column first, then by row within each column.
            return input.OrderBy( d => d.Col ).ThenBy( d => d.Row ).ToList();
        }

        /// <summary>
        /// return all nonzero values. 
        /// </summary>
        private IEnumerable<MatrixValue> AllNonZeros()
        {
            for( int i = 0; i < this.NonZeros; i++ )
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Return a dense matrix of doubles
        /// </summary>
        public DenseMatrix ToDenseMatrix()
        {
            // start with a matrix full of zeros
            var dense = new DenseMatrix( this.Rows, this.Columns );
            foreach( var value in this.AllNonZeros() )
            {
                // add all the values
                dense[value.Row - 1, value.Col - 1] = value.Value;
            }
            return dense;
        }

        /// <summary>
        /// Is the same sparse pattern of non-zeros in matrix?
        /// </summary>
        /// <param name="other"></param>
        /// <param name="checkIncidenceOnly">Only check the pattern of non-zeros, not the included values</param>
        /// <param name="firstDifference">Use out parameter to see first difference if not same</param>
        public bool IsSame( SparseMatrix other, bool checkIncidenceOnly, out int firstDifference )
        {
            if( !this.Sparsity.IsSame( other.Sparsity, out firstDifference ) )
            {
                return false;
            }
            if( checkIncidenceOnly )
            {
                return true;
            }

            // now also compare values
            for( int row = 0; row < this.NonZeros; row++ )
            {
                // Values are compared by position, which is only valid because the patterns
                // matched entry for entry above. The tolerance is absolute, 1e-12.
                if( System.Math.Abs( this.ValueArray[row] - other.ValueArray[row] ) > 1e-12 )
                {
                    firstDifference = row;
                    return false;
                }
            }

            // -1 marks "no difference found".
            firstDifference = -1;
            return true;
        }

        /// <summary>
        /// Compute x = this'*b. 
        /// </summary>
        /// array
        /// <param name="b">A B must be row compatable</param>
        /// <param name="x">The output array. Must be the size of "this' number of cols</param>
        public void ComputeAtb( Double[] b, Double[] x )
        {
            if( (x == null) ||
                (x.Length != this.Columns) ||
                (b == null) || (b.Length != this.Rows) )
            {
                throw new ArgumentException( "Sparse Matrix Compute Atb array is wrong size" );
            }

            // clear out the result as it is an accumulation
            Array.Clear( x, 0, x.Length );

            // Iterates over the key map instead of the coordinate arrays, so the result does not
            // depend on entry order. It only needs the key to decode to a 0-based row and column.
            foreach( var pair in this.indexOfValue )
            {
                var key = pair.Key;
                var value = this.ValueArray[pair.Value];

                // decode row and col from the key
                long row = System.Math.DivRem( key, Sparsity.Columns, out long col );
                // apply this vector
                x[col] += b[row] * value;
            }
        }

        /// <summary>
        /// Change a value at a specific location
        /// </summary>
        public void ChangeValue( int row, int col, double value )
        {
            int index = GetIndex( row, col );
            ValueArray[index] = value;
        }

        /// <summary>
        /// Get the value at a specific location
        /// </summary>
        public double GetValue( int row, int col )
        {
            int index = GetIndex( row, col );
            return this.ValueArray[index];
        }

        /// <summary>
        /// Use Tolerance to drop very small elements
        /// </summary>
        /// <param name="tol"></param>
        /// <returns></returns>
        public SparseMatrix DropTiny( double tol )
        {
            var v = new List<MatrixValue>();
            var sp = this.Sparsity;
            var cols = sp.GetColCoordinates();
            var rows = sp.GetRowCoordinates();
            var values = this.ValueArray;
            int count = 0;

            for( int i = 0; i < values.Length; i++ )
            {
                // The coordinate arrays are 1-based, but the array constructor expects 0-based
                // entries.
                int col = cols[i] - 1;
                int row = rows[i] - 1;
                double val = values[i];

                // Values whose magnitude equals tol are dropped too, because the test is strictly
                // greater.
                if( System.Math.Abs( val ) > tol )
                {
                    v.Add( new MatrixValue( row, col, val ) );
                }
                else
                {
                    count++;
                }
            }
            // When every value is dropped, the constructor gets an empty list. Rows and columns
            // are carried over unchanged.
            return new SparseMatrix( this.Rows, this.Columns, v );
        }
    }
}
