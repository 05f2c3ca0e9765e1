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
        /// block and dispose exactly once. Callers name the choice either way: writeLock: false or
        /// readOnly: true takes the read lock as isReadLock: true does.
        /// </summary>
        public RequiredSimLocker(ISimulationInternal sim, bool isReadLock = false, bool? writeLock = null, bool? readOnly = null)
        {
            this.sim = sim;
            this.isReadLock = readOnly ?? (writeLock.HasValue ? !writeLock.Value : isReadLock);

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
