/*
 * Declares an exception type that only forwards its message and optional inner exception to
 * InvalidOperationException.
 */
namespace NewCode
{
    /// <summary>
    /// Handlers that catch InvalidOperationException also catch this type.
    /// </summary>
    class CircularDependencyException : System.InvalidOperationException
    {
        public CircularDependencyException(string message) : base(message)
        {
        }
        public CircularDependencyException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
        public CircularDependencyException() : base()
        {
        }
    }
}
