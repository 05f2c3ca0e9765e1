/*
 * Stands in for a bound collection that has no bounds. Count is zero, queries return null or empty
 * strings, and clear, report and validation calls do nothing. Adding an entry or setting either
 * property throws MethodAccessException, so callers can read it freely but must not try to fill
 * it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SimCentral.Server.Solver.Interfaces;

#nullable disable

namespace SolutionEngine.SolutionEngine
{
    public class EmptyBoundInfoCollection : IBoundInfoCollection
    {
        public void Clear()
        {
        }

        public void Add(IBoundInfo boundInformation)
        {
            throw new MethodAccessException("Add() should not be called for an EmptyBoundInfoCollection");
        }

        public int Count
        {
            get { return 0; }
        }

        public IBoundInfo BoundInfoCutback
        {
            get
            {
                return null;
            }
            set
            {
                throw new MethodAccessException("BoundInfoCutback should not be set for EmptyBoundInfoCollection");
            }
        }

        public void CreateBoundsError(Dictionary<int, string> diagBoundDictionary,
            Action<string> solverLogAdd)
        {
        }

        public void WriteIterationSummary(int maxBoundsToPrint, string fmtIterations, StringBuilder sb)
        {
        }

        public string WriteBoundsReport(BlockId blockId)
        {
            return string.Empty;
        }

        public string WriteVariablesOnBoundReport()
        {
            return string.Empty;
        }

        public void CalculateValidatedActiveBounds(double[] values, double[] testValues, double boundTolerance)
        {
            // but do nothing
        }

        public List<IBoundInfo> ValidatedActiveBounds 
        { 
            // The getter returns null rather than an empty list, so callers must check for null
            // before iterating.
            get { return null; }
            set { throw new MethodAccessException("ValidatedActiveBounds should not be set for EmptyBoundInfoCollection"); }
        }
    }
}
