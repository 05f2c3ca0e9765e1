using SimCentral.Server.SimulationBuilding.Interfaces;
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public sealed class RequiredSimLocker : IDisposable
    {
        private readonly ISimulationInternal sim;
        private readonly bool isReadLock;

        /// <summary>
        /// The lock is taken in the constructor and released in Dispose, so use this in a using
        /// block and dispose exactly once.
        /// </summary>
        public RequiredSimLocker(ISimulationInternal sim, bool isReadLock = false)
        {
            this.sim = sim;
            this.isReadLock = isReadLock;

            if (this.isReadLock)
            {
                // -1 is passed as the timeout for the read lock.
                this.sim.SimulationLock.EnterRead(-1);
            }
            else
            {
                this.sim.SimulationLock.EnterWrite();
            }
        }

        public void Dispose()
        {
            if (isReadLock)
            {
                sim.SimulationLock.ExitRead(true);
            }
            else
            {
                sim.SimulationLock.ExitWrite();
            }
        }

    }
}
