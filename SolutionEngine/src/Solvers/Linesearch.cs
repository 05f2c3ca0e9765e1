using System;
using System.Diagnostics.CodeAnalysis;
using Ixvoto.Utilities.Logging;

namespace SolutionEngine.Solvers
{
	/// <summary>
	/// Class for performing a linesearch to find a better step during a nonlinear equation iteration
	/// </summary>
	public static class Linesearch
	{
		/// <summary>
		/// This function determines whether a scaled direction vector would theoretically be an improvement for a linesearch
		/// </summary>
		/// <param name="directionVector">The direction vector</param>
		/// <param name="scale">The scale factor to apply to the direction vector</param>
		/// <param name="residNormRatio">The ratio of the current residual norm to the original residual norm</param>
		/// <param name="minImprovementRatio">A tuning parameter to determine when you've improved enough not to linesearch</param>
		/// <returns>True if the scaled direction vector seems like a worthwhile step</returns>
		public static bool AcceptLineSearch(double[] directionVector, double scale, double residNormRatio, double minImprovementRatio)
		{
			//We got worse. Linesearch would probably help.
			if (residNormRatio > 1.0)
				return false;

			//We made some improvement, but not enough - Linesearch would probably help
			if (residNormRatio < minImprovementRatio)
				return true;

			//Get out the tolerance.
			double tol = 1E-10;

			// Returning true stops at the first component whose scaled change exceeds 1e-10. An
			// empty vector falls through to false.
			for (int i = 0; i < directionVector.Length; i++)
			{
				//If any states are changing, linesearch would probably help.
				if (scale * Math.Abs(directionVector[i]) > tol)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Performs a linesearch on a multidimensional function starting at point 0 (providing the function value / residual vector norm myFnResidNorm) and ending at point 1.
		/// This starts with a single unscaled step and bisects backwards at most maxLinesearchCutbacks times, looking for a minimum. This is only a single dimension linesearch, as you give
		/// it a single function, and then it does the work of parameterizing it as a function of a single parameter.
		/// For example, you might have a vector function mvF(vector xIn) and you want to linesearch that. This function will not call mvF(), which you have to do instead.
		/// Instead, you have to also pass in a linesearch function that returns its norm. You then give it the starting parameters at t=0
		/// and the ending parameters at t=1, as well as the norm at t=0. It will try to find the best linesearch and return a step scale on the stepDirectionVector, as well as the the
		/// norm at that scale, the fractional improvement (which it will ALWAYS try to make, even if sqrt(xnorm^2/x0norm^2) is greater than 1), and some other info.
		/// </summary>
		/// <param name="startingResidNorm">The value of the residual vector norm at t=0</param>
		/// <param name="CalculateResidNorm">A function that returns the norm of the starting vector plus a step scale factor times a step direction vector (which it must store).</param>
		/// <param name="maxLinesearchCutbacks">Sets the maximum number of cutbacks before ending the search.</param>
		/// <param name="verbose">Whether or not to write messages to the log</param>
		/// <returns>returnStep, returnResidNorm, linesearchIterations</returns>
		public static (double returnStep, double returnResidNorm, int linesearchIterations) LineSearchBasic(double startingResidNorm, 
			Func<double, double> CalculateResidNorm, int maxLinesearchCutbacks, bool verbose = false)
		{
			//Initialize the step info variables
			double dampingParameter = 1;
			// Step 1 is the full, undamped step. It stays the answer unless a cutback does at
			// least as well as the step before it.
			double bestStep = 1;
			int linesearchIterations = 0;
			
			//Calculate the norm of the residual vector given the current step
			double bestResidNorm = CalculateResidNorm(bestStep);
			// The count covers every call to CalculateResidNorm, so it is always
			// maxLinesearchCutbacks + 1 or fewer, never zero.
			linesearchIterations++;

			//If we couldn't find anything in the first linesearch try, do a few near the original point up to some linesearch limit.
			bool foundDownhillStep = bestResidNorm < startingResidNorm;
			// Each cutback is compared with the previous evaluation, not with the best one. The
			// search therefore follows a chain of non-increasing norms back from step 1.
			double previousResidNorm = bestResidNorm;
			// A zero starting norm makes this ratio infinite or NaN. In that case no step counts
			// as downhill.
			double minResidNormRatio = bestResidNorm / startingResidNorm;
			if (verbose)
				LogUtilities.WriteLine($"    {-1, -2}  Step|Ratio|Resid = {dampingParameter, -20}    {minResidNormRatio, -20}   {bestResidNorm, -20}");

			//Loop to find a better point by seeing if stepping backwards helps
			for (int linesearchA = 0; linesearchA < maxLinesearchCutbacks; linesearchA++)
			{
				// With 3 cutbacks, the steps tried are 1, 0.5, 0.25 and 0.125.
				dampingParameter /= 2; //Scale down the damping parameter to take another step backwards
				linesearchIterations++;

				double currNorm = CalculateResidNorm(dampingParameter); //Calculate the residual at this new point
				// The negated test accepts ties and NaN results. A NaN norm makes every later
				// comparison false, so the search does not stop on its own.
				bool useThisDampingParameter = !(currNorm > previousResidNorm); //Is this step better than the best of our current steps

				//This (I think) prevents oscillating stepping thing where the damping parameter bounces between 2 values. We only
				//want to look things that LINK BAck to the original step. 
				if (useThisDampingParameter)
				{
					bestResidNorm = currNorm;
					bestStep = dampingParameter;
				}

				//"foundDownhillStep" means the best step found so far in linesearch is better than the original step
				if (!foundDownhillStep)
				{
					foundDownhillStep = bestResidNorm < startingResidNorm;
				}

				//If we are fixed on this point and we're not to the best point yet, stop and return the best point, otherwise keep looking
				if (foundDownhillStep & !useThisDampingParameter)
				{
					// The search ends only once some step beats the start and the norm then rises
					// again. Before that, a worsening step does not end it, so a poor full step
					// can still be cut back further.
					break;
				}
				//If we haven't found a "Downhill" step yet, don't quit just because we're making the residual norm worse.
				//This will happen if our first Newton step is so bad we're making the residual worse.

				double currRatio = currNorm / startingResidNorm; //Calculate the ratio of improvement from the current point
				if (verbose)
					LogUtilities.WriteLine($"    {linesearchA,-2}  Step|Ratio|Resid = {dampingParameter, -20}    {currRatio, -20}   {bestResidNorm,-20}");
				// This update sits after the break, so the norm that broke the chain is never used
				// for comparison.
				previousResidNorm = currNorm;
			}

			double minNormRatioReturn = bestResidNorm / startingResidNorm; //Calculate the ratio of improvement from the using the best point
			if (verbose)
			{
				LogUtilities.WriteLine($"Basic()  BestRatio = {minNormRatioReturn}   BestResid = {bestResidNorm}   BestStep = {bestStep}  startingNorm = {startingResidNorm}");
				// The best step is returned even when it is worse than the start. Callers have to
				// compare the returned norm themselves.
				if (minNormRatioReturn > 1.0) //A ratio greater than one means the Newton step did not improve the residual.
					LogUtilities.WriteLine("****  Linesearch failed. No downhill step was found.");
			}

			// CalculateResidNorm is expected to store the state for each step it evaluates. The
			// last evaluation may be a rejected step rather than bestStep, so the caller has to
			// re-apply bestStep.
			return (bestStep, bestResidNorm, linesearchIterations);
		}

		/// <summary>
		/// Performs a linesearch on a multidimensional function starting at point 0 (providing the function value / residual vector) and ending at point 1.
		/// This starts with a single unscaled step and bisects backwards maxLinesearchCutbacks times, looking for a minimum. This is only a single dimension linesearch, as we give
		/// it a single function, and then it does the work of parameterizing it as a function of a single parameter.
		/// For example, you might have a vector function mvF(vector xIn) and you want to linesearch that. This function will not call mvF(), which you have to do instead.
		/// Instead, you have to also pass in a linesearch function that returns its f(vector xIn) (mvF(). You then give it the starting parameters at t=0
		/// and the ending parameters at t=1, as well as mvF() at t=0. It will try to find the best linesearch and return a parameter to apply to [x1-x0], as well as the value at t,
		/// fractional improvement (which it will ALWAYS try to make, even if sqrt(mvF(x1)^2/mvF(x0)^2) is greater than 1), and some other info.
		/// </summary>
		/// <param name="startingResidNorm">The value of multidimensional function f(vector xIn) evaluated at t=0</param>
		/// <param name="CalculateResidNorm">A function that returns f(vector xIn) evaluated at t*(x1-x0)+x0</param>
		/// <param name="maxLinesearchCutbacks">Sets the maximum number of cutbacks before ending the search.</param>
		/// <param name="verbose">Whether or not to write messages to the log</param>
		/// <returns>returnStep, returnResidNorm, linesearchIterations</returns>
		[ExcludeFromCodeCoverage] //Useful for opening up in the debugger for a deeper view, but not actually used
		private static (double returnStep, double returnResidNorm, int linesearchIterations) LineSearchBruteForce(double startingResidNorm, 
			Func<double, double> CalculateResidNorm, int maxLinesearchCutbacks, bool verbose = false)
		{
			//Initialize the step info variables
			double dampingParameter = 1;
			double bestStep = 1;
			int linesearchIterations = 0;

			//Calculate the norm of the residual vector given the current step
			double bestResidNorm = CalculateResidNorm(bestStep);
			linesearchIterations++;
			// Unlike LineSearchBasic, this loop never breaks early and always runs all cutbacks.
			// It compares each cutback only with the one just before it.
			double currNorm = bestResidNorm;
			double bestRatio = bestResidNorm / startingResidNorm;
			if (verbose)
				LogUtilities.WriteLine($"    {linesearchIterations,-2}  Step|Ratio|Resid = {dampingParameter, -20}    {bestRatio, -20}   {bestResidNorm, -20}");

			//Loop over all cutbacks, seeing if stepping backwards helps
			for (int linesearchA = 0; linesearchA < maxLinesearchCutbacks; linesearchA++)
			{
				dampingParameter /= 2; //Scale down the damping parameter to take another step backwards
				linesearchIterations++;

				double candidateNormResid = CalculateResidNorm(dampingParameter); //Calculate the residual at this new point
				// Any cutback no worse than its predecessor replaces the best step, even if an
				// earlier step had a lower norm.
				if (!(candidateNormResid > currNorm)) //Is this point no worse than the previous one?
				{
					bestResidNorm = candidateNormResid;
					bestStep = dampingParameter;
				}

				double currRatio = candidateNormResid / startingResidNorm; //Calculate the ratio of improvement from the current point
				if (verbose)
					LogUtilities.WriteLine($"    {linesearchIterations,-2}  Step|Ratio|Resid = {dampingParameter, -20}    {currRatio, -20}   {bestResidNorm,-20}");
				currNorm = candidateNormResid;
			}

			double bestRatioReturn = bestResidNorm / startingResidNorm; //Calculate the ratio of improvement from the using the best point
			if (verbose)
			{
				LogUtilities.WriteLine($"BruteForce()  BestRatio = {bestRatioReturn}   BestResid = {bestResidNorm}   startingNorm = {startingResidNorm}");
				if (bestRatioReturn > 1.0) //A ratio greater than one means the Newton step did not improve the residual.
					LogUtilities.WriteLine("****  Linesearch failed. No downhill step was found.");
			}

			return (bestStep, bestResidNorm, linesearchIterations);
		}
	}
}
