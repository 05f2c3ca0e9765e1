/*
 * Marks an internal failure by putting "Internal Error: " in front of every message and logging
 * the exception through LogUtilities from the constructor. Logging therefore happens before the
 * throw, while the exception still has no stack trace, and it happens even if a caller later
 * catches the exception.
 */
using System;
using System.Linq.Expressions;
using JetBrains.Annotations;

namespace Ixvoto.Utilities
{
    using Ixvoto.Utilities.Logging;

    [Serializable]
    public class AssertException : Exception
    {
        public AssertException(string message)
            : base("Internal Error: " + message)
        {
            LogUtilities.LogError(this);
        }

        public AssertException(string message, Exception innerException)
            : base("Internal Error: " + message, innerException)
        {
            LogUtilities.LogError(this);
        }
    }
}
