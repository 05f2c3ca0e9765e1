/*
 * Checks for simulations leaking. When no simulation is open, Check forces a garbage collection,
 * prunes weak references whose targets are gone, and logs an error if any closed simulation is
 * still held in memory. The lock on the shared WeakSims list is held throughout the pruning.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities.Special;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd
	{
	/// <summary>
	/// WeakRef = weak reference - SimSession holds a list of weak references to all Simulations that have been opened
	/// </summary>
	public static class WeakRefSimDiag
		{
		public static void Check()
			{
			// While any simulation is open, retained objects are expected, so nothing is checked.
			if (SimSession.OpenSimulationCount != 0)
				{
				return;
				}

			RemoveGarbageCollectedSimulations();

			if (SimSession.ClosedSimulationsStillInMemoryCount() > 0)
				{
				LogUtilities.LogError("Number of simulations currently open: {0} does not match number of Simulation objects retained in memory: {1}", SimSession.OpenSimulationCount, SimManager.WeakSims.Count);
				}
			}

		private static void RemoveGarbageCollectedSimulations()
			{
			GarbageCollectionSupport.Collect();
			
			lock (SimManager.WeakSims)
				{
				List<WeakReference<ISimulation>> garbageCollectSims = new List<WeakReference<ISimulation>>();

				foreach (var key in SimManager.WeakSims)
					{
					if (key.ReadFromWeakReference() == null)
						{
						garbageCollectSims.Add(key);
						}
					}
				// Dead entries are gathered first and removed afterwards, because removing from
				// the list while enumerating it would throw; a failed removal raises
				// InvalidOperationException.
				foreach (var key in garbageCollectSims)
					{
					if (!SimManager.WeakSims.Remove(key))
						{
						throw new InvalidOperationException("WeakRefSimDiag Check Remove error");
						}
					}
				}
			}
		}
	}
