namespace Ixvoto.Math
{
    /// <summary>
    /// Positions of the nonzeros of a rows x columns matrix, as 1-based coordinate arrays.
    /// </summary>
    public interface ISparsityPattern
    {
        int Rows { get; }

        int Columns { get; }

        int NonZeros { get; }

        int[] GetRowCoordinates();

        int[] GetColCoordinates();
    }
}
