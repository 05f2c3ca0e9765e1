namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Waitable.
    /// </summary>
    /// <typeparam name="T">The type.</typeparam>
    /// <seealso cref="IDisposable" />
    internal sealed class Waitable<T> : IDisposable
    {
        /// <summary>
        /// The event.
        /// </summary>
        private readonly SemaphoreSlim _event = new SemaphoreSlim(0, 1);

        /// <summary>
        /// The value.
        /// </summary>
        private T _value;

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetValue(T value)
        {
            _value = value;
            // Stores the value before releasing, so the waiter always reads the new value.
            _event.Release();
        }

        /// <summary>
        /// Waits for value as an asynchronous operation.
        /// </summary>
        /// <returns>Task&lt;T&gt;.</returns>
        public async Task<T> WaitForValue()
        {
            await _event.WaitAsync();
            return _value;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is completed.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is completed; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompleted => _event.CurrentCount > 0;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            _event.Dispose();
        }
    }
}
