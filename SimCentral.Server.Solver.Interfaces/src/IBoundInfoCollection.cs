/*
 * Collects bound records during a solve, keeps one settable cutback record, and renders the
 * records as iteration summaries and reports.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IBoundInfoCollection
    {
        void Clear();

        void Add(IBoundInfo boundInformation);

        int Count { get; }

        IBoundInfo BoundInfoCutback { get; set; }

        void CreateBoundsError(Dictionary<int, string> diagBoundDictionary, Action<string> solverLogAdd);

        void WriteIterationSummary(int maxBoundsToPrint, string fmtIterations, StringBuilder sb);

        string WriteBoundsReport(BlockId blockId);

        string WriteVariablesOnBoundReport();

        /// <summary>
        /// Works from the current values, trial values and a tolerance; the resulting
        /// ValidatedActiveBounds list can also be set directly.
        /// </summary>
        void CalculateValidatedActiveBounds(double[] values, double[] testValues, double boundTolerance);

        List<IBoundInfo> ValidatedActiveBounds { get;  set; }
    }
}
