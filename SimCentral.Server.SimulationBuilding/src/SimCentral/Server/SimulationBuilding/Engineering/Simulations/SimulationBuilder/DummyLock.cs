/*
 * Implements IDisposable with an empty Dispose, so disposing has no effect.
 */
using System;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{

    public sealed class DummyLock : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
