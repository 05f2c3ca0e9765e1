using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
	/// <summary>
	/// The leaf error state provides bottom-of-the-hierarchy error state tracking services.
	/// </summary>
	public class LeafErrorState : AbstractErrorState
	{
		/// <summary>
		/// A bit set of ErrorStatus flags, so several errors can be held at once. Each Set method
		/// changes only its own bit.
		/// </summary>
		private ErrorStatus error;

		/// <summary>
		/// Initializes a new instance of the <see cref="LeafErrorState"/> class.
		/// </summary>
		/// <param name="errorStateOwner">The error state owner.</param>
		public LeafErrorState(IErrorReport errorStateOwner)
			: base(errorStateOwner)
		{
			// A new leaf starts with no errors, so its first Set call with an error always raises
			// a change event.
			this.error = ErrorStatus.Ok;
		}

		/// <summary>
		/// Updates the input error based on the value...
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then an input error has been detected.</param>
		public void SetInputError(bool hasError)
		{
			// The leaf error state requires an error state change and it must notify the owner of such change.
			if (this.HasInputError && !hasError) 
			{
				// if currently has error and now it doesn't
				this.error &= ~ErrorStatus.InputError;
				// The bit is cleared before the event is raised, so handlers reading HasInputError
				// see the new value.
				this.RaiseHasInputErrorChangedEvent(false);
			}
			else if (!this.HasInputError && hasError)
			{
				// it didn't have the error but now it has it
				this.error |= ErrorStatus.InputError;
				this.RaiseHasInputErrorChangedEvent(true);
			}
		}

		/// <summary>
		/// Updates the input out of range error based on the value...
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then an input error has been detected.</param>
		public void SetInputOutOfRangeError(bool hasError)
		{
			// The leaf error state requires an error state change and it must notify the owner of such change.
			if (this.HasInputOutOfRangeError && !hasError) 
			{
				// if currently has error and now it doesn't
				this.error &= ~ErrorStatus.InputOutOfRangeError;
				this.RaiseHasInputOutOfRangeErrorChangedEvent(false);
			}
			else if (!this.HasInputOutOfRangeError && hasError)
			{
				// it didn't have the error but now it has it
				this.error |= ErrorStatus.InputOutOfRangeError;
				this.RaiseHasInputOutOfRangeErrorChangedEvent(true);
			}
		}

		/// <summary>
		/// Updates the correlation out of range error based on value...
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then an correlation out of range error has been detected.</param>
		public void SetCorrOutOfRangeError(bool hasError)
		{
			// The leaf error state requires an error state change and it must notify the owner of such change.
			if (this.HasCorrOutOfRangeError && !hasError) 
			{
				// if currently has error and now it doesn't
				this.error &= ~ErrorStatus.CorrOutOfRangeError;
				this.RaiseHasCorrOutOfRangeErrorChangedEvent(false);
			}
			else if (!this.HasCorrOutOfRangeError && hasError)
			{
				// it didn't have the error but now it has it
				this.error |= ErrorStatus.CorrOutOfRangeError;
				this.RaiseHasCorrOutOfRangeErrorChangedEvent(true);
			}
		}

		/// <summary>
		/// Interprets the solution engine error reported by the Solutinon Engine.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		public void SetError(SolutionEngineErrorState solutionEngineError)
		{
			// Each flag update reports whether its bit flipped, and an event is raised only for
			// the flags that actually changed.
			if (ParserErrorUpdated(solutionEngineError))
			{
				this.RaiseHasParserErrorChangedEvent(this.HasParserError);
			}

			if (this.SpecificationErrorUpdated(solutionEngineError))
			{
				this.RaiseHasSpecificationErrorChangedEvent(this.HasSpecificationError);
			}
			if (this.SolverErrorUpdated(solutionEngineError)) 
			{
				this.RaiseHasSolverErrorChangedEvent(this.HasSolverError);
			}
			if (this.CorrOutOfRangeErrorUpdated(solutionEngineError)) 
			{
				this.RaiseHasCorrOutOfRangeErrorChangedEvent(this.HasCorrOutOfRangeError);
			}
			// since there is no way of knowing whether the model already had a stale error
			// let's just back that up and update the stale error as well just to be sure.
			bool staleErrorBeforeUpdate = this.HasStaleError;

			// Stale changes are detected by comparing before and after, because
			// UpdateSolverStaleError does not report whether it changed anything.
			UpdateSolverStaleError(solutionEngineError);

			bool staleErrorAfterUpdate = this.HasStaleError;
			if (staleErrorBeforeUpdate != staleErrorAfterUpdate) 
			{
				this.RaiseHasStaleErrorChangedEvent(staleErrorAfterUpdate);
			}
		}

		/// <summary>
		/// Sets the error.
		/// </summary>
		/// <param name="scenarioEngineErrorsState">State of the scenario engine errors.</param>
		public void SetError(ScenarioEngineErrorsState scenarioEngineErrorsState)
		{
			// This overload refreshes only the parser and stale flags. Specification, solver and
			// correlation bits are left as they were.
			SolutionEngineErrorState solutionEngineError = ConvertToSolutionEngineErrorState(scenarioEngineErrorsState);

			if (this.ParserErrorUpdated(solutionEngineError))
			{
				this.RaiseHasParserErrorChangedEvent(this.HasParserError);
			}

			// since there is no way of knowing whether the model already had a stale error
			// let's just back that up and update the stale error as well just to be sure.
			bool staleErrorBeforeUpdate = this.HasStaleError;
			UpdateSolverStaleError(solutionEngineError);
			bool staleErrorAfterUpdate = this.HasStaleError;

			if (staleErrorBeforeUpdate != staleErrorAfterUpdate)
			{
				this.RaiseHasStaleErrorChangedEvent(staleErrorAfterUpdate);
			}
		}

		/// <summary>
		/// Sets the solver error.
		/// </summary>
		/// <param name="scenarioEngineErrorsState">State of the scenario engine errors.</param>
		public void SetSolverError(ScenarioEngineErrorsState scenarioEngineErrorsState)
		{
			// The input error follows the scenario state: it is set only for SolutionError and
			// cleared for every other state.
			this.SetInputError(scenarioEngineErrorsState == ScenarioEngineErrorsState.SolutionError);
			SolutionEngineErrorState solutionEngineError = ConvertToSolutionEngineErrorState(scenarioEngineErrorsState);

			if (this.SolverErrorUpdated(solutionEngineError))
			{
				this.RaiseHasSolverErrorChangedEvent(this.HasSolverError);
			}
		}

		/// <summary>
		/// Converts to solution engine error state.
		/// </summary>
		/// <param name="scenarioEngineErrorsState">State of the scenario engine errors.</param>
		/// <returns></returns>
		private static SolutionEngineErrorState ConvertToSolutionEngineErrorState(ScenarioEngineErrorsState scenarioEngineErrorsState)
		{
			SolutionEngineErrorState solutionEngineError = SolutionEngineErrorState.NoError;
			// Values with no SolutionEngineErrorState equivalent become NoError, so they clear
			// flags rather than set them. IsDefined matches only exact defined values, so a
			// combination of flags not itself defined also maps to NoError.
			if (System.Enum.IsDefined(typeof(SolutionEngineErrorState), (int)scenarioEngineErrorsState))
			{
				solutionEngineError = (SolutionEngineErrorState)scenarioEngineErrorsState;
			}
			return solutionEngineError;
		}

		/// <summary>
		/// Updates the solver stale error flag.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		private void UpdateSolverStaleError(SolutionEngineErrorState solutionEngineError)
		{
			if ((solutionEngineError & SolutionEngineErrorState.Stale) == SolutionEngineErrorState.Stale)
			{
				// Only this leaf's own bit is set; no event is raised from here, and the caller
				// decides whether to raise one.
				this.error |= ErrorStatus.Stale;

				// Do not propagate stale flag to rest of the objects in the family.
				// Until we come up with a scalable solution to flows stuff, do not propagate
				// the stale flag up the model object hierarchy because otherwise the whole
				// model including all instances gets stale -> this would lead to complete gridlock
				// on the model data migration moment, as every model instance would try sending
				// relevant parts of their data down to the engine!
				// Also there is no much point in this as we are doing the model data migration 
				// on a model instance basis.
			}
			else
			{
				this.error &= ~ErrorStatus.Stale;
			}
		}

		/// <summary>
		/// Updates the solver solving error flag.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		private bool SolverErrorUpdated(SolutionEngineErrorState solutionEngineError)
		{
			// The "now it doesn't" branch runs only when the SolverError flag bits are not all
			// present in the engine state.
			if ((this.error & ErrorStatus.Unsolvable) == ErrorStatus.Unsolvable )
			{
				if ((solutionEngineError & SolutionEngineErrorState.SolverError) != SolutionEngineErrorState.SolverError)
				{
					// if currently has error and now it doesn't
					this.error &= ~ErrorStatus.Unsolvable;
					return true;
				}
			}
			else if ((solutionEngineError & SolutionEngineErrorState.SolverError) == SolutionEngineErrorState.SolverError)
			{
				// it didn't have the error but now it has it
				this.error |= ErrorStatus.Unsolvable;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the parser error flag.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		private bool ParserErrorUpdated(SolutionEngineErrorState solutionEngineError)
		{
			if ((solutionEngineError & SolutionEngineErrorState.ParserError) == SolutionEngineErrorState.ParserError)
			{
				if (!this.HasParserError)
				{
					this.error |= ErrorStatus.ParserError;
					return true;
				}
				return false;
			}
			else if (this.HasParserError)
			{
				// parser error was there, but not anymore
				this.error &= ~ErrorStatus.ParserError;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the under or overspecified error flag.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		private bool SpecificationErrorUpdated(SolutionEngineErrorState solutionEngineError)
		{
			if ((solutionEngineError & SolutionEngineErrorState.UnderOrOverSpecified) == SolutionEngineErrorState.UnderOrOverSpecified) 
			{
				if (!this.HasSpecificationError)
				{
					this.error |= ErrorStatus.UnderOrOverspecified;
					return true;
				}
				return false;
			}
			else if (this.HasSpecificationError)
			{
				// spec error was there, when now it doesn't
				this.error &= ~ErrorStatus.UnderOrOverspecified; 
				return true;
			}
			return false;
		}

		/// <summary>
		/// Updates the correlation out of range error flag.
		/// </summary>
		/// <param name="solutionEngineError">The solution engine error.</param>
		private bool CorrOutOfRangeErrorUpdated(SolutionEngineErrorState solutionEngineError)
		{
			if ((solutionEngineError & SolutionEngineErrorState.CorrOutOfRangeError) == SolutionEngineErrorState.CorrOutOfRangeError) 
			{
				if (!this.HasCorrOutOfRangeError)
				{
					this.error |= ErrorStatus.CorrOutOfRangeError;
					return true;
				}
				return false;
			}
			else if (this.HasCorrOutOfRangeError)
			{
				// correlation out of range error was there, when now it doesn't
				this.error &= ~ErrorStatus.CorrOutOfRangeError; 
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets a value indicating whether this instance has an input error.
		/// </summary>
		public override bool HasInputError
		{
			get { return (this.error & ErrorStatus.InputError) == ErrorStatus.InputError; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has parser error reported from the Solution Engine.
		/// </summary>
		public override bool HasParserError
		{
			get { return (this.error & ErrorStatus.ParserError) == ErrorStatus.ParserError; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has an input out of range error.
		/// </summary>
		public override bool HasInputOutOfRangeError
		{
			get { return (this.error & ErrorStatus.InputOutOfRangeError) == ErrorStatus.InputOutOfRangeError; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a correlation out of range error.
		/// </summary>
		public override bool HasCorrOutOfRangeError
		{
			get { return (this.error & ErrorStatus.CorrOutOfRangeError) == ErrorStatus.CorrOutOfRangeError; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has specifications error reported from the Solution Engine.
		/// </summary>
		public override bool HasSpecificationError
		{
			get { return (this.error & ErrorStatus.UnderOrOverspecified) == ErrorStatus.UnderOrOverspecified; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a stale error.
		/// </summary>
		public override bool HasStaleError
		{
			get { return (this.error & ErrorStatus.Stale) == ErrorStatus.Stale; }
		}

		/// <summary>
		/// Gets a value indicating whether this instance has solver error reported from the Solution Engine.
		/// </summary>
		public override bool HasSolverError
		{
			get { return (this.error & ErrorStatus.Unsolvable) == ErrorStatus.Unsolvable; }
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			this.SetInputError(false);
			this.SetInputOutOfRangeError(false);
			this.SetCorrOutOfRangeError(false);
			// SetError with NoError clears the parser, specification, solver, correlation and
			// stale flags, and raises an event for each one that was set.
			this.SetError(SolutionEngineErrorState.NoError);
		}

		/// <summary>
		/// Creates the persisted error state for a certain item constituent (that is it is capable of persisting its own state separately).
		/// </summary>
		public override IErrorState CreatePersistedErrorState()
		{
			// The copy has no owner, so events raised on it reach no parent. Only the flag bits
			// carry over.
			LeafErrorState persistedErrorState = new LeafErrorState(null);
			persistedErrorState.error = this.error;
			return persistedErrorState;
		}

		/// <summary>
		/// Determines whether the specified error status is equal to the current error status.
		/// </summary>
		/// <param name="otherErrorState">State of the other error.</param>
		/// <returns></returns>
		public override bool Equals(IErrorState otherErrorState)
		{
			LeafErrorState leafErrorState = otherErrorState as LeafErrorState;
			if (leafErrorState != null)
			{
				// Two leaves are equal when their flag sets match exactly. Comparison with other
				// state types is left to the base class.
				return this.error == leafErrorState.error;
			}

			return base.Equals(otherErrorState);
		}

		/// <summary>
		/// Builds the error state summary with number of children in error.
		/// </summary>
		public override string ErrorStateSummaryWithNumberOfChildrenInError()
		{
			// A leaf keeps no child counts, so a per-children summary cannot be built.
			throw new System.InvalidOperationException("Leaf node does not have children; Use ErrorStateSummary instead");
		}
	}
}
