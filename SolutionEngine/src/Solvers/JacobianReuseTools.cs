using Ixvoto.Utilities.Logging;
using SimCentral.Server.Solver.Interfaces;

namespace SolutionEngine.Solvers
{
	/// <summary>
	/// Class that manages code related to reusing the previous block's Jacobian
	/// </summary>
	public static class JacobianReuseTools
	{
		/// <summary>
		/// Every "don't reuse" exit goes through here so the reuse count restarts at zero and the
		/// histogram records a false result for this block size.
		/// </summary>
		private static bool ReturnFalse(int size, ref int jacobianReuseCount)
		{
			jacobianReuseCount = 0;
			PerfHistogram.Increment(size, (int)PerfHistograms.True_False.False);
			return false;
		}

		/// <summary>
		/// Leaves the reuse count alone; callers that want to count a reuse increment it themselves
		/// before calling.
		/// </summary>
		private static bool ReturnTrue(int size)
		{
			PerfHistogram.Increment(size, (int)PerfHistograms.True_False.True);
			return true;
		}

		#region Steady State

		/// <summary>
		/// This function determines whether a new Jacobian should be calculated for Steady State sims
		/// </summary>
		/// <param name="iterationStatus">True if the iteration was a success</param>
		/// <param name="converged">True if the block has converged</param>
		/// <param name="exceptionDuringEvaluation">True if an exception occurred</param>
		/// <param name="iterationNumber">The iteration number</param>
		/// <param name="residualNorm">A norm of the residual vector</param>
		/// <param name="previousResidualNorm">The residual norm from the previous iteration</param>
		/// <param name="tolerance">The block tolerance</param>
		/// <param name="suppressReuseJacobian">If True, reusing the jacobian is explicitly forbidden for this block based on heuristics</param>
		/// <param name="jacobianReuseCount">How many times the current jacobian has already been reused</param>
		/// <param name="blockId">The block's ID</param>
		/// <param name="isBigSlowBlock">Stateful variable that is true if this block meets the criteria for being a big slow block</param>
		/// <param name="size">Size of the block</param>
		/// <param name="factorBacksolveRatio">Solve time spent factoring divided by solve time spend back-solving</param>
		/// <returns>True if we should reuse the Jacobian from the last iteration</returns>
		public static bool CalculateReuseJacobianSteadyState(bool iterationStatus, bool converged, bool exceptionDuringEvaluation, int iterationNumber, 
			double residualNorm, double previousResidualNorm, double tolerance, bool suppressReuseJacobian, 
			ref int jacobianReuseCount, BlockId blockId, ref bool isBigSlowBlock, int size, long factorBacksolveRatio)
		{
			// The stopwatch is disposed on every return path, so each early exit is still timed
			// under the reuse category.
			using (LogUtilities.DiagSolver.RunStopwatch((int)DiagCategory.ReuseJacobian))
			{
				//If this is a small block, it's not worth doing any of this extra stuff.
				if (size < 2500 || suppressReuseJacobian)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				//First iteration: There is no previous jacobian to reuse
				if (iterationNumber == 1)
				{
					// The big-slow-block flag persists across iterations through the ref
					// parameter, so it is cleared at the start of each solve and must be re-earned
					// from the factor/backsolve ratio.
					isBigSlowBlock = false;
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				//If we've already reused the jacobian a bunch of times, stop doing it.
				if (jacobianReuseCount > 3)
				{
					// Since the count is incremented only on a true result and checked before it,
					// at most four reuses in a row are allowed before a fresh Jacobian is forced.
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				//This logic determines whether to consider a block a Big Slow Block (BSB)
				if (!isBigSlowBlock && factorBacksolveRatio > 200)
				{
					// Once set, the flag stays true for the rest of the solve; only iteration 1
					// clears it.
					isBigSlowBlock = true;
				}

				//Most blocks will usually only re-use their Jacobian if they meet the criteria for being BSBs.
				if (!isBigSlowBlock)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				//Normal stuff
				if (exceptionDuringEvaluation)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}
				if (converged)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}
				if (!iterationStatus)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}
				// With tolerance 1e-6, any residual norm above 100 forces a new Jacobian.
				if (residualNorm > 1e8 * tolerance)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				// Near convergence, for example a residual below 1e-5 with tolerance 1e-6, the old
				// Jacobian is close enough to keep using.
				if (residualNorm <  10*tolerance)
				{
					jacobianReuseCount++;
					return ReturnTrue(size);
				}
				
				// Reuse only while the residual at least halves each iteration; slower progress
				// suggests the old Jacobian has gone stale.
				if (residualNorm < 0.5 * previousResidualNorm)
				{
					jacobianReuseCount++;
					return ReturnTrue(size);
				}

				return ReturnFalse(size, ref jacobianReuseCount);
			}
		}

		#endregion

		#region Dynamic Blocks

		/// <summary>
		/// This function determines whether a new Jacobian should be calculated for Dynamic sims
		/// </summary>
		/// <param name="iterationStatus">True if the iteration was a success</param>
		/// <param name="converged">True if the block has converged</param>
		/// <param name="exceptionDuringEvaluation">True if an exception occurred</param>
		/// <param name="iterationNumber">The iteration number</param>
		/// <param name="residualNorm">A norm of the residual vector</param>
		/// <param name="previousResidualNorm">The residual norm from the previous iteration</param>
		/// <param name="tolerance">The block tolerance</param>
		/// <param name="suppressReuseJacobian">If True, reusing the jacobian is explicitly forbidden for this block based on heuristics</param>
		/// <param name="jacobianReuseCount">How many times the current jacobian has already been reused</param>
		/// <param name="blockId">The block's ID</param>
		/// <param name="size">Size of the block</param>
		/// <returns>True if we should reuse the Jacobian from the last iteration</returns>
		public static bool CalculateReuseJacobianDynamics(bool iterationStatus, bool converged, bool exceptionDuringEvaluation, int iterationNumber,
			double residualNorm, double previousResidualNorm, double tolerance, bool suppressReuseJacobian,
			ref int jacobianReuseCount, BlockId blockId, int size)
		{
			using (LogUtilities.DiagSolver.RunStopwatch((int)DiagCategory.ReuseJacobian))
			{
				//If this block has been flagged as one we don't want to reuse the jacobian, don't do it.
				if (suppressReuseJacobian)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				//Normal stuff
				if (exceptionDuringEvaluation)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}
				if (converged)
				{
					// Converged blocks restart the count whichever branch follows, since the next
					// solve begins with a fresh count.
					jacobianReuseCount = 0;
					// A block that converged within four iterations keeps its Jacobian as a
					// starting point for the next solve.
					if (iterationNumber < 5)
					{
						return ReturnTrue(size);
					}

					return ReturnFalse(size, ref jacobianReuseCount);
				}
				if (!iterationStatus)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}
				if (residualNorm > 1e8 * tolerance)
				{
					return ReturnFalse(size, ref jacobianReuseCount);
				}

				if (residualNorm < 10 * tolerance)
				{
					// Up to six consecutive reuses are allowed here; the seventh request forces a
					// new Jacobian.
					if (jacobianReuseCount > 5)
					{
						return ReturnFalse(size, ref jacobianReuseCount);
					}

					jacobianReuseCount++;
					return ReturnTrue(size);
				}

				// This branch does not increment the reuse count, so reuses allowed by a tenfold
				// drop never count toward the limit above.
				if (residualNorm < 0.1 * previousResidualNorm)
				{
					return ReturnTrue(size);
				}

				return ReturnFalse(size, ref jacobianReuseCount);
			}
		}

		#endregion
	}
}
