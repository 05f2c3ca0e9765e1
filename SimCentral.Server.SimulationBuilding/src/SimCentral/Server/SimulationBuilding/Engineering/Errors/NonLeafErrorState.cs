/*
 * Aggregates error flags for a node whose error state comes from its children. Each error category
 * has its own count of children currently in that error, and a flag reads true while its count is
 * above zero. Children report changes through the ChildXxxErrorChanged methods. These update the
 * count with interlocked operations and raise the matching changed event only when the aggregate
 * flag flips. Their return value tells the caller whether the flip happened. ClearError withdraws
 * one child's contribution from every category, and two methods render the counts as diagnostic
 * text.
 */
using System;
using System.Text;
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
    public class NonLeafErrorState : AbstractErrorState
    {
        public enum ErrorType { InputError, ParserError, InputOutOfRangeError, CorrOutOfRangeError, SpecificationError, StaleError, SolverError }; 
        /// <summary>
        /// Each counter records how many children currently report that error. It starts at zero
        /// and is changed only through Interlocked.Increment or ErrorHelper.DecrementToZero.
        /// </summary>
        private int childrenWithInputError;
        private int childrenWithParserError;
        private int childrenWithInputOutOfRangeError;
        private int childrenWithCorrOutOfRangeError;
        private int childrenWithSpecificationError;
        private int childrenWithStaleError;
        private int childrenWithSolverError;

        public NonLeafErrorState(IErrorReport errorStateOwner) : base(errorStateOwner) { }

        /// <summary>
        /// None of the flags is stored. Each one is derived from its counter at the moment it is
        /// read.
        /// </summary>
        public override bool HasInputError { get { return this.childrenWithInputError > 0; } }
        public override bool HasParserError { get { return this.childrenWithParserError > 0; } }
        public override bool HasInputOutOfRangeError { get { return this.childrenWithInputOutOfRangeError > 0; } }
        public override bool HasCorrOutOfRangeError { get { return this.childrenWithCorrOutOfRangeError > 0; } }
        public override bool HasSpecificationError { get { return this.childrenWithSpecificationError > 0; } }
        public override bool HasStaleError { get { return this.childrenWithStaleError > 0; } }
        public override bool HasSolverError { get { return this.childrenWithSolverError > 0; } }

        /// <summary>
        /// Decrements only the categories the child reports at the time of the call. It must
        /// therefore run before the child's own flags are reset; once they read false, that child's
        /// counts would stay in this state. Each decrement that the helper reports as reaching zero
        /// raises the cleared event.
        /// </summary>
        public void ClearError(IErrorState child)
        {
            if (child.HasInputError)
            {
                this.ChildInputErrorChanged(false);
            }

            if (child.HasParserError)
            {
                this.ChildParserErrorChanged(false);
            }

            if (child.HasInputOutOfRangeError)
            {
                this.ChildInputOutOfRangeErrorChanged(false);
            }

            if (child.HasCorrOutOfRangeError)
            {
                this.ChildCorrOutOfRangeErrorChanged(false);
            }

            if (child.HasSpecificationError)
            {
                this.ChildSpecificationErrorChanged(false);
            }

            if (child.HasStaleError)
            {
                this.ChildStaleErrorChanged(false);
            }

            if (child.HasSolverError)
            {
                this.ChildSolverErrorChanged(false);
            }
        }

        /// <summary>
        /// Lists only categories with a nonzero count, each as "name: count". Example: two
        /// solver-error children and one stale child give "childrenWithSolverError: 2
        /// childrenWithStaleError: 1". With no errors the result is an empty string.
        /// </summary>
        public override string ErrorStateSummaryWithNumberOfChildrenInError()
        {
            PooledStringBuilder pooledStringBuilder1 = PooledStringBuilder.GetInstance();
            StringBuilder stringBuilder = pooledStringBuilder1.Builder;
            // Solver errors come first here, ahead of the order used by the enum and the report
            // method.
            if (this.HasSolverError) { stringBuilder.Append("childrenWithSolverError" + ": " + this.childrenWithSolverError + "   "); }
            if (this.HasInputError) { stringBuilder.Append("childrenWithInputError" + ": " + this.childrenWithInputError + "   "); }
            if (this.HasParserError) { stringBuilder.Append("childrenWithParserError" + ": " + this.childrenWithParserError + "   "); }
            if (this.HasInputOutOfRangeError) { stringBuilder.Append("childrenWithInputOutOfRangeError" + ": " + this.childrenWithInputOutOfRangeError + "   "); }
            if (this.HasCorrOutOfRangeError) { stringBuilder.Append("childrenWithCorrOutOfRangeError" + ": " + this.childrenWithCorrOutOfRangeError + "   "); }
            if (this.HasSpecificationError) { stringBuilder.Append("childrenWithSpecificationError" + ": " + this.childrenWithSpecificationError + "   "); }
            if (this.HasStaleError) { stringBuilder.Append("childrenWithStaleError" + ": " + this.childrenWithStaleError + "   "); }
            // An empty trim array makes TrimEnd strip trailing white space, which removes the
            // three spaces left after the last entry.
            return pooledStringBuilder1.ToStringAndFree().TrimEnd(Array.Empty<char>());
        }

        /// <summary>
        /// Worked example: the first child reporting an input error takes the count from 0 to 1, so
        /// the true event fires and the method returns true. A second child takes it to 2 and
        /// nothing is raised. When the children clear, the false event fires only when
        /// DecrementToZero reports true, and that call returns true.
        /// </summary>
        public bool ChildInputErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                // Only the increment that lands exactly on 1 raises the event. Concurrent
                // increments each see a distinct result, so at most one of them announces the
                // flip.
                if (System.Threading.Interlocked.Increment(ref this.childrenWithInputError) == 1)
                {
                    this.RaiseHasInputErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithInputError, ErrorType.InputError))
            {
                this.RaiseHasInputErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern as the input-error method, applied to the parser-error count.
        /// </summary>
        public bool ChildParserErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithParserError) == 1)
                {
                    this.RaiseHasParserErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithParserError, ErrorType.ParserError))
            {
                this.RaiseHasParserErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern, applied to the input-out-of-range count.
        /// </summary>
        public bool ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithInputOutOfRangeError) == 1)
                {
                    this.RaiseHasInputOutOfRangeErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithInputOutOfRangeError, ErrorType.InputOutOfRangeError))
            {
                this.RaiseHasInputOutOfRangeErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern, applied to the correlation-out-of-range count.
        /// </summary>
        public bool ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithCorrOutOfRangeError) == 1)
                {
                    this.RaiseHasCorrOutOfRangeErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithCorrOutOfRangeError, ErrorType.CorrOutOfRangeError))
            {
                this.RaiseHasCorrOutOfRangeErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern, applied to the specification-error count.
        /// </summary>
        public bool ChildSpecificationErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithSpecificationError) == 1)
                {
                    this.RaiseHasSpecificationErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithSpecificationError, ErrorType.SpecificationError))
            {
                this.RaiseHasSpecificationErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern, applied to the stale-error count.
        /// </summary>
        public bool ChildStaleErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithStaleError) == 1)
                {
                    this.RaiseHasStaleErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithStaleError, ErrorType.StaleError))
            {
                this.RaiseHasStaleErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Same pattern, applied to the solver-error count.
        /// </summary>
        public bool ChildSolverErrorChanged(bool hasError)
        {
            bool hasErrorChanged = false;

            if (hasError)
            {
                if (System.Threading.Interlocked.Increment(ref this.childrenWithSolverError) == 1)
                {
                    this.RaiseHasSolverErrorChangedEvent(true);
                    hasErrorChanged = true;
                }
            }
            else if (SetNoErrorState(hasError, ref this.childrenWithSolverError, ErrorType.SolverError))
            {
                this.RaiseHasSolverErrorChangedEvent(false);
                hasErrorChanged = true;
            }

            return hasErrorChanged;
        }

        /// <summary>
        /// Returns true only for a clear request where ErrorHelper.DecrementToZero returns true for
        /// the given counter. The errorType argument does not affect the result.
        /// </summary>
        private static bool SetNoErrorState(bool hasError, ref int errorCount, ErrorType errorType)
        {
            return !hasError && ErrorHelper.DecrementToZero(ref errorCount);
        }

        /// <summary>
        /// Prints every category in full, whether or not it is in error, as a flag plus its raw
        /// count. A count of zero therefore still shows up as a line with False.
        /// </summary>
        public string PrintNonLeafErrorReportWithRefCount( )
        {
            PooledStringBuilder pooledStringBuilder1 = PooledStringBuilder.GetInstance();
            StringBuilder sb = pooledStringBuilder1.Builder;
            sb.AppendLine("NonLeafErrorState Report: ");
            sb.AppendLine("errorState.HasInputError           " + this.HasInputError.ToString()           + "    Count: " + this.childrenWithInputError.ToString());
            sb.AppendLine("errorState.HasInputOutOfRangeError " + this.HasInputOutOfRangeError.ToString() + "    Count: " + this.childrenWithInputOutOfRangeError.ToString());
            sb.AppendLine("errorState.HasCorrOutOfRangeError  " + this.HasCorrOutOfRangeError.ToString()  + "    Count: " + this.childrenWithCorrOutOfRangeError.ToString());
            sb.AppendLine("errorState.HasParserError          " + this.HasParserError.ToString()          + "    Count: " + this.childrenWithParserError.ToString());
            sb.AppendLine("errorState.HasSolverError          " + this.HasSolverError.ToString()          + "    Count: " + this.childrenWithSolverError.ToString());
            sb.AppendLine("errorState.HasSpecificationError   " + this.HasSpecificationError.ToString()   + "    Count: " + this.childrenWithSpecificationError.ToString());
            sb.AppendLine("errorState.HasStaleError           " + this.HasStaleError.ToString()           + "    Count: " + this.childrenWithStaleError.ToString());
            return pooledStringBuilder1.ToStringAndFree();
        }

        /// <summary>
        /// Always throws, so callers must not ask a non-leaf state for a persisted copy.
        /// </summary>
        public override IErrorState CreatePersistedErrorState()
        {
            throw new NotImplementedException ("can't create persisted state for non-leaf error state");
        }

    }
}
