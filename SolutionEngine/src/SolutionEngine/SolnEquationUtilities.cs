using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities;
using System.Collections.Generic;

namespace SolutionEngine.SolutionEngine {
	/// <summary>Utility methods for operating on a SEM or a StructureVariables solution results.</summary>
	public static class SolnEquationUtilities {
		/// <summary>
		/// Every ErrorType passed to GenericMessage needs an entry here, or the lookup throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<ErrorType, string> GenericErrorMessages = new Dictionary<ErrorType, string> {
			{ErrorType.NoError, string.Empty},
			{ErrorType.ParserError, "Check for syntax errors in equations."},
			{ErrorType.FormulaOrder, "Check for errors in equations."},
			{ErrorType.NotSquare, "Model cannot solve because the simulation is not specified properly."},
			{ErrorType.NotSolved, "The simulation could not be solved. Check for errors in equations/variables."},
			{ErrorType.ParentOfNotSolvedChild, "Solution not attempted because this equation is dependent on other equations that failed to solve."},
			{ErrorType.Warning, "A warning occurred during evaluation of this equation."}
		};

		/// <summary>
		/// Keep these keys in step with GenericErrorMessages; a missing ErrorType makes
		/// ToSolutionEngineErrorState throw KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<ErrorType, SolutionEngineErrorState> ErrorTypeToSolutionEngineErrorState = new Dictionary<ErrorType, SolutionEngineErrorState> {
			{ ErrorType.NoError, SolutionEngineErrorState.NoError },
			{ ErrorType.ParserError, SolutionEngineErrorState.ParserError },
			{ ErrorType.FormulaOrder, SolutionEngineErrorState.ParserError },
			{ ErrorType.NotSquare, SolutionEngineErrorState.SettingsError },
			{ ErrorType.NotSolved, SolutionEngineErrorState.EvalError },
			{ ErrorType.ParentOfNotSolvedChild, SolutionEngineErrorState.DependencyError },
			{ ErrorType.Warning, SolutionEngineErrorState.Warning },
			{ ErrorType.Syntax, SolutionEngineErrorState.ParserError },
			{ ErrorType.Semantic, SolutionEngineErrorState.ParserError },
			{ ErrorType.Skipped, SolutionEngineErrorState.NoError },
			{ ErrorType.Specification, SolutionEngineErrorState.SettingsError },
			{ ErrorType.MissingIOError, SolutionEngineErrorState.SettingsError },
			{ ErrorType.MissingVariableError, SolutionEngineErrorState.ParserError },
			{ ErrorType.StaleError, SolutionEngineErrorState.Stale },
			{ ErrorType.InputOutOfBound, SolutionEngineErrorState.Warning },
			{ ErrorType.NoSolutionFoundWarning, SolutionEngineErrorState.Warning },
			{ ErrorType.SolvedWithErrors, SolutionEngineErrorState.EvalError },
			{ ErrorType.SetupError, SolutionEngineErrorState.SettingsError },
			{ ErrorType.KeyError, SolutionEngineErrorState.SettingsError },
			{ ErrorType.TemplateError, SolutionEngineErrorState.ParserError },
			{ ErrorType.ExpressionError, SolutionEngineErrorState.ParserError },
			{ ErrorType.LpFailure, SolutionEngineErrorState.EvalError },
			{ ErrorType.Incompatibility, SolutionEngineErrorState.SettingsError },
			{ ErrorType.IncorrectEntryFromUser, SolutionEngineErrorState.SettingsError },
			{ ErrorType.DataSetInInactiveMode, SolutionEngineErrorState.NoError },
			{ ErrorType.Unknown, SolutionEngineErrorState.EvalError }
		};

		/// <summary>
		/// Returns the generic error message for the specified ErrorType.
		/// </summary>
		/// <param name="errorType">Error type.</param>
		public static string GenericMessage(this ErrorType errorType) {
			return GenericErrorMessages[errorType];
		}

		/// <summary>Converts a ErrorType to a SolutionEngineErrorState.</summary>
		/// <param name="errorType">The ErrorType to convert.</param>
		/// <returns>The SolutionEngineErrorState matching the ErrorType.</returns>
		public static SolutionEngineErrorState ToSolutionEngineErrorState(this ErrorType errorType) {
			return ErrorTypeToSolutionEngineErrorState[errorType];
		}

		/// <summary> Test method to see whether the errorType is an error at all.</summary>
		/// <param name="errorType">The ErrorType to test. </param>
		/// <returns> True if an erroro, false if no error or a warning.</returns>
		public static bool IsError(this SimCentral.Server.Solver.Interfaces.ErrorType errorType) {
			// A warning is not an error, so an equation with only a warning gives HasError false.
			return !((errorType == ErrorType.NoError) || (errorType == ErrorType.Warning));
		}
			
		/// <summary>Test method to see whether the errorType is a parser error.</summary>
		/// <param name="solvedStatus">The ErrorType to test.</param>
		/// <returns>True if a parsing error, otherwise false.</returns>
		public static bool IsParserError(this ErrorType solvedStatus) {
			return ((solvedStatus == ErrorType.ParserError) || (solvedStatus == ErrorType.FormulaOrder));
		}

		/// <summary>Test method to see whether the errorType is related to an unsolved calculation.</summary>
		/// <param name="solvedStatus">The ErrorType to test.</param>
		/// <returns>True if related to a ErrorType associated with a not solved error.</returns>
		public static bool IsNotSolvedError(this SimCentral.Server.Solver.Interfaces.ErrorType solvedStatus) {
			// NotSquare and NotSolved count as not solved; ParentOfNotSolvedChild does not, so
			// dependants alone don't set HasNotSolvedEquations.
			return (solvedStatus == SimCentral.Server.Solver.Interfaces.ErrorType.NotSquare) || (solvedStatus == SimCentral.Server.Solver.Interfaces.ErrorType.NotSolved);
		}

		#region ISolnEquation extensions

		/// <summary>Test method to see whether the equation has an error.</summary>
		/// <param name="eqn">The ISolnEquation to test.</param>
		/// <returns>True if the ISolnEquation has an error.</returns>
		public static bool HasError(this ISolnEquation eqn) {
			return IsError(eqn.EquationErrorType);
		}
		#endregion
	}
}
