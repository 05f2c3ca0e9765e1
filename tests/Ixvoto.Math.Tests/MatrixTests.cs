/*
 * Compares a dense matrix with the sparse matrix made from it. It checks the transpose product and
 * the 1-based, column-ordered coordinates of the sparsity pattern. It also requires patterns with
 * different non-zero counts to compare as not the same in both directions.
 */
using Xunit;

namespace Ixvoto.Math.Tests
{
    public class MatrixTests
    {
        [Fact]
        public void DenseAndSparseMatricesAgreeAndShareASparsityPattern()
        {
            // | 1 0 2 |
            // | 0 3 0 |
            var dense = new DenseMatrix(2, 3).Fill(1, 0, 2, 0, 3, 0);
            var sparse = dense.ToSparseMatrix();

            // Only the three non-zero entries are stored. GetValue takes 0-based indexes, so (1,
            // 1) reads the 3.
            Assert.Equal(3, sparse.NonZeros);
            Assert.Equal(3.0, sparse.GetValue(1, 1));
            // Converting back yields a matrix with no entry differing from the original.
            Assert.Equal(0, dense.Diff(sparse.ToDenseMatrix()).CalculateTotalNonZeros());

            // x = A'b with b = (1, 2): (1*1, 3*2, 2*1).
            var x = new double[3];
            sparse.ComputeAtb(new[] { 1.0, 2.0 }, x);
            Assert.Equal(new[] { 1.0, 6.0, 2.0 }, x);

            // Column by column, 1-based: (1,1), (2,2), (1,3).
            ISparsityPattern pattern = sparse.Sparsity;
            Assert.Equal(new[] { 1, 2, 1 }, pattern.GetRowCoordinates());
            Assert.Equal(new[] { 1, 2, 3 }, pattern.GetColCoordinates());
            // Each incidence row lists the 0-based columns holding a non-zero in that matrix row.
            Assert.Equal(new[] { new[] { 0, 2 }, new[] { 1 } }, sparse.Sparsity.ToIncidenceMatrix());
        }

        [Fact]
        public void PatternsWithDifferentNonZeroCountsAreNotTheSame()
        {
            var pattern = new SparsityPattern(2, 2, 2, new[] { 1, 2 }, new[] { 1, 2 });
            var longer = new SparsityPattern(2, 2, 3, new[] { 1, 2, 1 }, new[] { 1, 2, 2 });

            // The longer pattern holds the shorter one's entries plus (1, 2), yet neither
            // direction reports them as the same.
            Assert.False(pattern.IsSame(longer, out _));
            Assert.False(longer.IsSame(pattern, out _));
        }
    }
}
