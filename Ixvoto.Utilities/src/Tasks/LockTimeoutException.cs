using System;

namespace Ixvoto.Utilities.Tasks
{
    /// <summary>
    /// A lock could not be taken within its time limit.
    /// </summary>
    [Serializable]
    public class LockTimeoutException : Exception
    {
        public LockTimeoutException() : base("Timed out waiting for a lock.")
        {
        }
    }
}
