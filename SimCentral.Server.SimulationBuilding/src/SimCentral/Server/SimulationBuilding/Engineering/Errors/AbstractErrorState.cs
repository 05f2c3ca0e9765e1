/*
 * Defines the shared base for error states that track seven independent error flags (input,
 * parser, input out of range, correlation out of range, specification, stale, solver), which
 * subclasses compute. Subclasses report a flag change through the protected Raise helpers, which
 * forward it to the owner of the owning error report. ErrorStateSummary and Equals both read every
 * flag, so they stay consistent only while the flag set matches across the properties, the summary
 * and the comparison.
 */
using System;
using Ixvoto.Utilities;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
    public abstract class AbstractErrorState : IErrorState
    {
        /// <summary>
        /// The report that holds this state; it may be null, and then every Raise helper does
        /// nothing.
        /// </summary>
        private readonly IErrorReport errorStateOwner;

        /// <summary>
        /// A new flag added here also has to be added to ErrorStateSummary and Equals, since both
        /// list each flag by hand.
        /// </summary>
        public abstract bool HasInputError { get; }
        public abstract bool HasParserError { get; }
        public abstract bool HasInputOutOfRangeError { get; }
        public abstract bool HasCorrOutOfRangeError { get; }
        public abstract bool HasSpecificationError { get; }
        public abstract bool HasStaleError { get; }

        public abstract bool HasSolverError { get; }

        public abstract string ErrorStateSummaryWithNumberOfChildrenInError();
        public abstract IErrorState CreatePersistedErrorState();

        protected AbstractErrorState(IErrorReport errorStateOwner)
        {
            this.errorStateOwner = errorStateOwner;
        }

        public IErrorReport ErrorStateOwner
        {
            get
            {
                return errorStateOwner;
            }
        }

        /// <summary>
        /// Each Raise helper passes the new value two levels up, to the owner of the owning report,
        /// and only when both links are non-null, so a report with no owner raises nothing.
        /// </summary>
        protected void RaiseHasInputErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildInputErrorChanged(hasError);
            }
        }

        protected void RaiseHasParserErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildParserErrorChanged(hasError);
            }
        }

        protected void RaiseHasInputOutOfRangeErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildInputOutOfRangeErrorChanged(hasError);
            }
        }

        protected void RaiseHasCorrOutOfRangeErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildCorrOutOfRangeErrorChanged(hasError);
            }
        }

        protected void RaiseHasSpecificationErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildSpecificationErrorChanged(hasError);
            }
        }

        protected void RaiseHasStaleErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildStaleErrorChanged(hasError);
            }
        }

        protected void RaiseHasSolverErrorChangedEvent(bool hasError)
        {
            if (errorStateOwner != null && errorStateOwner.ErrorStateOwner != null)
            {
                errorStateOwner.ErrorStateOwner.ChildSolverErrorChanged(hasError);
            }
        }

        /// <summary>
        /// Appends each set flag's name followed by two spaces, solver first; for example, solver
        /// and stale errors give "HasSolverError  HasStaleError", and no flags give an empty
        /// string.
        /// </summary>
        public string ErrorStateSummary()
        {
            // The builder comes from a pool and is handed back by ToStringAndFree, so it must not
            // be touched after that call.
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var sb = pooledStringBuilder.Builder;
            if (HasSolverError)
            {
                sb.Append("HasSolverError  ");
            }
            if (HasInputError)
            {
                sb.Append("HasInputError  ");
            }
            if (HasParserError)
            {
                sb.Append("HasParserError  ");
            }
            if (HasInputOutOfRangeError)
            {
                sb.Append("HasInputOutOfRangeError  ");
            }
            if (HasCorrOutOfRangeError)
            {
                sb.Append("HasCorrOutOfRangeError  ");
            }
            if (HasSpecificationError)
            {
                sb.Append("HasSpecificationError  ");
            }
            if (HasStaleError)
            {
                sb.Append("HasStaleError  ");
            }
            // An empty trim array makes TrimEnd remove trailing whitespace, which drops the two
            // spaces after the last name.
            return pooledStringBuilder.ToStringAndFree().TrimEnd(Array.Empty<char>());
        }

        /// <summary>
        /// Two states are equal when all seven flags match; the owner is not compared, and a null
        /// argument throws instead of returning false.
        /// </summary>
        public virtual bool Equals(IErrorState otherErrorState)
        {
            if (otherErrorState == null)
            {
                throw new ArgumentNullException("otherErrorState");
            }
            return HasInputError == otherErrorState.HasInputError
                   && HasInputOutOfRangeError == otherErrorState.HasInputOutOfRangeError
                   && HasCorrOutOfRangeError == otherErrorState.HasCorrOutOfRangeError
                   && HasParserError == otherErrorState.HasParserError
                   && HasSolverError == otherErrorState.HasSolverError
                   && HasSpecificationError == otherErrorState.HasSpecificationError
                   && HasStaleError == otherErrorState.HasStaleError;
        }
    }
}
