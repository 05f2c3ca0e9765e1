using System.Linq;
using CSparse.Double;
using CSparse.Ordering;
using CSparse.Storage;

namespace SolutionEngine.SolutionEngine.Analyzer
{
    /// <summary>
    /// The sparse-matrix entry points that the analyzer called in a native CSparse library, done
    /// here by the managed CSparse.NET package. Indexes in and out are 1-based, as the native
    /// interface had them.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Writes the CSparse version (major * 10000 + minor * 100 + build) into version[0].
        /// </summary>
        internal static void getCSparseVersion(int[] version)
        {
            var v = typeof(DulmageMendelsohn).Assembly.GetName().Version;
            version[0] = v.Major * 10000 + v.Minor * 100 + v.Build;
        }

        /// <summary>
        /// Dulmage–Mendelsohn decomposition of the rows x columns pattern given by the 1-based
        /// coordinate arrays. Fills the row and column permutations and the block pointers
        /// (1-based), the blocks ordered under-specified, square (in the order of the block
        /// triangular form), over-specified; and info: [0] unmatched rows, [1] unmatched columns,
        /// [2..4] under/square/over rows, [5..7] under/square/over columns, [8..10] the number of
        /// under-specified, square and over-specified blocks, [11] error status (0).
        /// </summary>
        internal static void DulmageMendelsonFine(ref int rows, ref int columns, ref int nonZeros, int[] rowCoordinates, int[] colCoordinates,
            int[] rowPermutations, int[] colPermutations, int[] rowPtr, int[] colPtr, int[] info)
        {
            var coordinates = new CoordinateStorage<double>(rows, columns, nonZeros);
            for (int k = 0; k < nonZeros; k++)
            {
                coordinates.At(rowCoordinates[k] - 1, colCoordinates[k] - 1, 1.0);
            }

            var matrix = (SparseMatrix)SparseMatrix.OfIndexed(coordinates, true);
            var dm = DulmageMendelsohn.Generate(matrix, 0);
            int[] rr = dm.CoarseRowDecomposition;
            int[] cc = dm.CoarseColumnDecomposition;

            for (int i = 0; i < rows; i++)
            {
                rowPermutations[i] = dm.RowPermutation[i] + 1;
            }

            for (int j = 0; j < columns; j++)
            {
                colPermutations[j] = dm.ColumnPermutation[j] + 1;
            }

            // CSparse gives at most one under-determined block (rows R1, columns C0 and C1) first
            // and one over-determined block (rows R3 and R0, columns C3) last; the square blocks
            // lie between them.
            int underBlocks = cc[2] > 0 ? 1 : 0;
            int overBlocks = rr[2] < rows ? 1 : 0;
            int blocks = dm.Blocks;
            for (int b = 0; b <= blocks; b++)
            {
                rowPtr[b] = dm.BlockRowPointers[b] + 1;
                colPtr[b] = dm.BlockColumnPointers[b] + 1;
            }

            info[0] = rr[4] - rr[3];
            info[1] = cc[1] - cc[0];
            info[2] = rr[1] - rr[0];
            info[3] = rr[2] - rr[1];
            info[4] = rr[4] - rr[2];
            info[5] = cc[2] - cc[0];
            info[6] = cc[3] - cc[2];
            info[7] = cc[4] - cc[3];
            info[8] = underBlocks;
            info[9] = blocks - underBlocks - overBlocks;
            info[10] = overBlocks;
            info[11] = 0;
        }
    }
}
