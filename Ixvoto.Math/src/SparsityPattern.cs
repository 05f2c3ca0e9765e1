using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;

namespace Ixvoto.Math
{
    /// <summary>
    /// Coordinate arrays are 1-based, and the arrays are kept as given, not copied.
    /// </summary>
    public class SparsityPattern : ISparsityPattern
    {
        private readonly int rows;
        private readonly int columns;
        private readonly int nonZeros;
        private readonly int[] rowCoordinates;
        private readonly int[] colCoordinates;

        /// <summary>
        /// Raw arrays of data. Note that rowCoordinates and colCoordinates are 1-based indexes
        /// </summary>
        public SparsityPattern( int rows, int columns, int nonZeros, int[] rowCoordinates, int[] colCoordinates )
        {
            this.rows = rows;
            this.columns = columns;
            this.nonZeros = nonZeros;
            this.rowCoordinates = rowCoordinates;
            this.colCoordinates = colCoordinates;
        }

        /// <summary>
        /// Return the column indexes of each row, ordered by row
        /// </summary>
        /// <returns></returns>
        public List<Int32[]> ToIncidenceMatrix()
        {
            // key is row number, values are column indexes
            var map = new Dictionary<int, List<int>>();
            // Every row gets a list up front, so rows with no entries still give an empty array in
            // the result.
            for( int i = 0; i < Rows; i++ )
            {
                // initialize all rows
                map[i] = new List<int>();
            }

            for( int i = 0; i < NonZeros; i++ )
            {
                // Converts the 1-based coordinates to 0-based rows and columns. Within a row,
                // columns come out in stored order, which is ascending when the entries were
                // sorted column-major.
                int row = rowCoordinates[i]-1;
                int col = colCoordinates[i] - 1;
                map[row].Add( col );
            }

            // now collect the values row by row
            var result = new List<Int32[]>( Rows );
            for( int i = 0; i < Rows; i++ )
            {
                var value = map[i];
                result.Add( value.ToArray() );
            }
            return result;
        }

        /// <summary>
        /// Gets the defined rows of this matrix
        /// </summary>
        public int Rows => this.rows;

        /// <summary>
        /// Gets the defined columns of this matrix
        /// </summary>
        public int Columns => this.columns;

        /// <summary>
        /// Gets the defined number of non-zeros in this matrix
        /// </summary>
        public int NonZeros => this.nonZeros;

        /// <summary>
        /// Gets the row coordinate arrays. This is an internal structure for efficiency
        /// Generally preferred not to be used.
        /// </summary>
        public int[] GetRowCoordinates() => this.rowCoordinates;

        /// <summary>
        /// Gets the column coordinate arrays. This is an internal structure for efficiency
        /// Generally preferred not to be used.
        /// </summary>
        public int[] GetColCoordinates() => this.colCoordinates;


        public bool IsSame( SparsityPattern other, out int firstDifference )
        {
            // A pattern with no nonzeros is never considered the same as any other pattern, even
            // another empty one. firstDifference is 0 in this case.
            if( nonZeros == 0 || other.NonZeros != NonZeros || other.Columns != Columns || other.Rows != Rows )
            {
                firstDifference = 0;
                return false;
            }
            for( int i = 0; i < nonZeros; i++ )
            {
                // The comparison is positional, so two patterns with the same entries in a
                // different order count as different.
                if( rowCoordinates[i] != other.rowCoordinates[i] || colCoordinates[i] != other.colCoordinates[i] )
                {
                    firstDifference = i;
                    return false;
                }
            }
            firstDifference = -1;
            return true;
        }

        /// <summary>
        /// Intended for debugging... lists the location of every nonzero
        /// </summary>
        public string Summary()
        {
            var pb = PooledStringBuilder.GetInstance();
            var buffer = pb.Builder;
            
            // Promotes to double so that Rows*Columns cannot overflow int.
            double percentFilled = 100.0 * NonZeros / (1.0 * Rows * Columns);
            int maxCol = CalculateMaxVariablesInRow();

            buffer.AppendLine( "Sparsity[{0},{1}].  Largest row has {2} variables. Total nonzeros = {3} ({4:0.###} %)".FormatWith( this.Rows, this.Columns, maxCol, NonZeros, percentFilled ) );

            buffer.AppendFormat( CultureInfo.InvariantCulture, "{0,-6} {1, -6}\r\n", "Row", "Col" );
            for( int i = 0; i < NonZeros; i++ )
            {
                int row = rowCoordinates[i];
                int col = colCoordinates[i];


                buffer.AppendFormat( CultureInfo.InvariantCulture, "{0,-6} {1, -6}\r\n", row, col );
            }
            return pb.ToStringAndFree();
        }

        /// <summary>
        /// Get the number of variables in the row with the most variables
        /// </summary>
        public int CalculateMaxVariablesInRow()
        {
            var numUniqueRows = new int[Rows];
            foreach( var v in this.rowCoordinates.Take( nonZeros ) )
            {
                // Rows are 1-based, hence the -1. Duplicate coordinates are each counted.
                numUniqueRows[v-1]++;
            }
            // Max throws when Rows is 0.
            return numUniqueRows.Max();
        }
    }
}
