using System;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// The client callbacks of the headless client (BlockableClientCallbacks): a caller blocks until
    /// the server's reply to its request has come back.
    /// </summary>
    public interface IBlockableClientCallbacks
    {
        void Block();

        void Block(Func<bool> action, int timeout, long messageId = 0L);

        void Block(ISimulation simulation, int timeout);
    }
}
