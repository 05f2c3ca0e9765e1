namespace SimCentral.Server.FrontEnd.Commands
{
    using System;

    /// <summary>
    /// Thrown by Command.Execute when the command was aborted before or while it ran.
    /// </summary>
    public class CommandAbortedException : Exception
    {
        public CommandAbortedException()
            : base("The command was aborted")
        {
        }
    }
}
