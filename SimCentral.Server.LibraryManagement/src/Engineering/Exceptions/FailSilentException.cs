namespace SimCentral.Server.LibraryManagement.Engineering.Exceptions
{
    using System;

    /// <summary>
    /// A failure that ends a command without a fault to the client: the command completes with no
    /// response (the front end's commands catch it).
    /// </summary>
    [Serializable]
    public class FailSilentException : Exception
    {
        public FailSilentException(string message)
            : base(message)
        {
        }
    }
}
