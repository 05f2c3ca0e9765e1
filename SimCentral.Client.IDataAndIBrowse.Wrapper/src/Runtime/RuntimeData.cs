namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    using System.Collections.Concurrent;

    /// <summary>
    /// Used to hold runtime data for each Datatoken attribute (s)
    /// used for viewing values of an Objects attribute (s) in run time mode.
    /// </summary>
    public class RuntimeData<T> : RuntimeDataRequest<T>
    {
        /// <summary>
        /// Backing store for the collection of received values.
        /// </summary>
        private readonly ConcurrentQueue<T> values = new ConcurrentQueue<T>();

        /// <summary>
        /// Gets or sets the Identifier used to access this entry in IData.
        /// </summary>
        /// <value>The Identifier used to access this entry in IData.</value>
        public ulong Id { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value { get; set; }

        /// <summary>
        /// Gets the collection of received values.
        /// </summary>
        /// <value>The collection received values.</value>
        public ConcurrentQueue<T> Values
        {
            // The queue keeps every received value, while Value holds only the current one, so
            // readers must drain the queue themselves or it keeps growing.
            get
            {
                // The same instance is always returned, and ConcurrentQueue lets producers and
                // consumers on different threads use it without locking.
                return this.values;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is stale.
        /// </summary>
        /// <value><c>true</c> if this instance is stale; otherwise, <c>false</c>.</value>
        public bool IsStale { get; set; }

        /// <summary>
        /// True for a keyword value (the equation editor's), which is dropped with the other
        /// keyword values.
        /// </summary>
        public bool IsKeyword { get; set; }
    }
}
