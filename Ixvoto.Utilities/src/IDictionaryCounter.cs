namespace Ixvoto.Utilities
{
    /// <summary>
    /// Keeps a count of the numbers items in a dictionary with an invariant of 0 to N.
    /// </summary>
    /// <typeparam name="T">An  TVariable or IData item</typeparam>
    public interface IDictionaryCounter<in T>
    {
        /// <summary>
        /// Increment and Decrement return the new count. The counter is documented to stay between
        /// 0 and N.
        /// </summary>
        int Decrement(T item);
        int GetCount(T value);
        int Increment(T item);
        void LogCounts();
    }
}
