/*
 * Converts error flags and messages from models, flowsheets, equations, variables, parameters,
 * optimization sets and case studies into ErrorInfo entries, each pairing an error category with
 * tooltip text. ModelErrorList is the main path. It calls AddModelErrors, which picks a
 * ModelKernel from the model, adds flag-driven entries in a fixed order and ends with custom
 * messages. ModelErrorList then appends missing-type or mixed-fluid entries and one entry per
 * unlicensed library. Thermo, fluid and custom texts are collected in PooledStringBuilder
 * instances that are released through ToStringAndFree. The other public methods are independent
 * converters, each building a fresh list or a single ErrorInfo from one object's flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.Solver.Interfaces;
using SimSci.SimCentral.Interfaces;
using Simulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation;
using Flowsheet = NewCode.Flowsheet;

namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
	public static class ConvertErrorStateToErrorInfo
	{
		/// <summary>
		/// Entries come out in this order: model errors from AddModelErrors, then at most one
		/// missing-type or mixed-fluid entry, then unlicensed-library entries.
		/// </summary>
		public static List<ErrorInfo<ModelErrorType>> ModelErrorList(this IModelBase modelBase, ISimulation simulation)
		{
			var errorList = new List<ErrorInfo<ModelErrorType>>();

			AddModelErrors(modelBase, errorList, simulation);

			// The disconnected tooltip is built once and shared by the missing-type and
			// mixed-fluid branches. It is computed even when neither branch adds anything.
			var stringBuilderMissing = ModelItemMsgMethods.GetDisconnectedTooltip(modelBase, simulation);

			// Any missing model, fluid or curve type reports Disconnected and skips the
			// mixed-fluid check. Mixed fluid is checked only for a ModelKernel, and there it gives
			// SolvedWithWarning.
			if (modelBase.ModelTypeMissing || modelBase.HasFluidTypeMissing || modelBase.HasCurveTypeMissing)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.Disconnected, stringBuilderMissing));
			}
			else if (modelBase is ModelKernel modelKernel)
			{
				if (modelKernel.HasFluidMixed)
					errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, stringBuilderMissing));
			}

			// Names are taken from Item1 of each unlicensed child and deduplicated
			// case-insensitively, so "Lib.A" and "lib.a" give a single entry.
			foreach (var fullName in Simulation.GetUnlicensedChildren(modelBase).Select(v => v.Item1).Distinct(StringComparer.OrdinalIgnoreCase))
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.Disconnected, "Unlicensed library: " + fullName));
			}

			return errorList;
		}

		/// <summary>
		/// The result starts as NoError with the no-error tooltip and is replaced only by a
		/// matching case. With an element name, only that element's error is used. Without one, the
		/// whole equation is checked in priority order: equation error first, then a warning on the
		/// base solution equation, then input out of bound.
		/// </summary>
		public static ErrorInfo<ModelErrorType> EquationMostSevereError(Equation equation, string elementName = null)
		{
			var errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.NoError, StringResources.TooltipNoError);
			if (!String.IsNullOrEmpty(elementName))
			{
				var (errorType, toolTip) = equation.GetEquationElementError(elementName);

				// An empty tooltip keeps the NoError default even if errorType would otherwise map
				// to a stronger category.
				if (!String.IsNullOrEmpty(toolTip))
				{
					// Error types not listed below leave the NoError default in place.
					switch (errorType)
					{
						case ErrorType.Specification:
						case ErrorType.Solver:
						case ErrorType.Stale:
						case ErrorType.ParserError:
							errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, toolTip);
							break;
						case ErrorType.SolvedWithWarning:
							// A solver warning is reported as NoError but keeps the element's
							// tooltip text.
							errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.NoError, toolTip);
							break;
						case ErrorType.InputOutOfBound:
							errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, toolTip);
							break;
					}
				}
			}
			else if (equation.EquationError)
			{
				errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, equation.ToolTip);
			}
			else if (equation.GetBaseSolnEquation().EquationErrorType == ErrorType.SolvedWithWarning)
			{
				errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.NoError, equation.ToolTip);
			}
			else
			{
				// Reached only when there is no equation error and no base-solution warning. Every
				// other error type keeps the NoError default.
				if (equation.EquationErrorType == ErrorType.InputOutOfBound)
					errorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, equation.ToolTip);
			}

			return errorInfo;
		}

		/// <summary>
		/// Get the list of thermo errors, status, missing for this model or flowsheet
		/// </summary>
		/// <param name="model">This can either be a IModelBase or a IFlowsheet</param>
		/// <param name="errorList">the returned list</param>
		/// <param name="simulation">simulation used when evaluating solver status error</param>
		private static void AddModelErrors(IModelBase model, List<ErrorInfo<ModelErrorType>> errorList, ISimulation simulation)
		{
			// modelKernel stays null for anything that is not a kernel, a referenced submodel or a
			// flowsheet. For such models only custom messages are added.
			ModelKernel modelKernel = null;
			bool isFlowsheet = false;
			if (model is ModelKernel kernel)
			{
				modelKernel = kernel;
			}
			else if (model is Submodel submodel && submodel.IsModelReference())
			{
				// A referenced submodel reports the state of the first element of Arr.Element, so
				// that array must hold at least one element here.
				modelKernel = submodel.Arr.Element[0];
			}
			else if (model is Flowsheet flowsheet)
			{
				// The reason is, we want to warn the Equation Set Type in logical flowsheet.
				// Because you can't just use a logical model to solve the equations, you have to specify them in flowsheet.
				modelKernel = flowsheet.Model;
				// isFlowsheet switches the solver and parser messages below to their flowsheet
				// forms.
				isFlowsheet = true;
				// The Error pass runs first. The helper adds only when the list is still empty, so
				// if an error entry is added the Warning pass adds nothing and at most one fluid
				// entry results.
				AddExternalEquationSetTypeErrorOrWarning(errorList, flowsheet, Severity.Error);
				AddExternalEquationSetTypeErrorOrWarning(errorList, flowsheet, Severity.Warning);
			}

			if (modelKernel != null)
			{
				// These flags are checked independently, so several entries can be added, always
				// in this order: input, specification, solver, parser, thermo, input out of range.
				if (modelKernel.HasInputError)
				{
					errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.ParameterError, StringResources.TooltipRequiredData));
				}

				if (modelKernel.HasSpecificationError)
				{
					errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, StringResources.TooltipModelNotSpecified));
				}

				if (modelKernel.HasSolverError)
				{
					// If this is a flow sheet, use a more complete error method.
					var modelError = isFlowsheet ? GetFlowsheetErrorMessage(modelKernel, simulation) : modelKernel.GetModelNotSolvedToolTip(modelKernel.Implementation.ToString(), simulation);
					// A null tooltip adds nothing, even though HasSolverError is set.
					if (modelError != null)
					{
						errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, modelError));
					}
				}
				
				if (modelKernel.HasParserError)
				{
					// The parse error message also depends on isFlowsheet.
					errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, ErrorHelper.GetParseErrorMessage(modelKernel, isFlowsheet)));
				}

				if (modelKernel.HasCorrOutOfRangeError)
				{
					// Adds at most one CorrelationWarning entry, which combines all distinct
					// out-of-bound messages.
					AddThermoWarnings(modelKernel, errorList);
				}

				if(modelKernel.HasInputOutOfRangeError)
				{
					errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, StringResources.TooltipInputWarning));
				}
			}

			// Runs for every model, including those for which no kernel was found.
			AddCustomMessages(model, errorList);
		}

		//This method replaces the summary error message with a more verbose error in flow sheets
		internal static string GetFlowsheetErrorMessage(ModelKernel modelKernel, ISimulation simulation)
		{
			// Example: summary "S" and tooltip "T" give "S\r\n Flowsheet equations error message
			// is \r\n T". If the tooltip is null, only "S" is returned.
			var errorMessageSummary = ErrorHelper.GetSummaryErrorMessage(modelKernel);
			var errorNotSolvedToolTip = modelKernel.GetModelNotSolvedToolTip(modelKernel.Implementation.ToString(), simulation);
			if (errorNotSolvedToolTip == null)
				return errorMessageSummary;
			return errorMessageSummary + "\r\n Flowsheet equations error message is \r\n" + errorNotSolvedToolTip;
		}

		/// <summary>
		/// The cast throws if modelBase is not a ModelKernel. Recursive externals with no existing
		/// equations are skipped. Each non-blank InputOutOfBound message is appended once, compared
		/// ordinally, so messages that differ only in case are both kept. The caller owns the
		/// builder and must free it.
		/// </summary>
		internal static void AddThermoWarnings(IModelBase modelBase, ref PooledStringBuilder stringBuilder)
		{
			var modelKernel = (ModelKernel)modelBase;
			HashSet<string> uniqueMessages = new HashSet<string>(StringComparer.Ordinal);
			foreach(IExternal external in modelKernel.ExternalsRecursive)
			{
				ISolnEquations isolnEquations = external.ExistingExternalEquations;
				if(isolnEquations != null)
				{
					foreach(ISolnEquation isolnEquation in isolnEquations)
					{
						if(isolnEquation.EquationErrorType == ErrorType.InputOutOfBound)
						{
							string errorMessage = isolnEquation.ErrorMessage;
							if(!String.IsNullOrWhiteSpace(errorMessage) && uniqueMessages.Add(errorMessage))
							{
								stringBuilder.Builder.AppendLine(errorMessage);
							}
						}
					}
				}
			}
		}

		internal static void AddThermoWarnings(IModelBase modelBase, ICollection<ErrorInfo<ModelErrorType>> errorList)
		{
			// The builder is filled by the ref overload, and ToStringAndFree then returns its
			// text.
			PooledStringBuilder pooledBuilder = new PooledStringBuilder();
			AddThermoWarnings(modelBase, ref pooledBuilder);
			string messageCopy = pooledBuilder.ToStringAndFree();
			// With no out-of-bound messages nothing is added, so the entry never consists of the
			// title alone.
			if(!String.IsNullOrEmpty(messageCopy))
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.CorrelationWarning, StringResources.ThermoWarningTitle + "\n" + messageCopy));
			}
		}

		/// <summary>
		/// Equation Set Type can be different in logical flowsheet and physical flowsheet.
		/// That might cause a Solver Error or solvedWithErrors
		/// </summary>
		/// <param name="errorList">the error list</param>
		/// <param name="flowsheet">the flowsheet</param>
		/// <param name="severity">the severity we want to show to user</param>
		private static void AddExternalEquationSetTypeErrorOrWarning(ICollection<ErrorInfo<ModelErrorType>> errorList, IFlowsheet flowsheet, Severity severity)
		{
			// To avoid duplicate normal error message as we add Fluid error, we check either normal Error or thermo warnings are empty
			if (errorList.Count == 0)
			{
				// Only errors of the requested severity are written, one "SimObjName: Message"
				// line each.
				IList<IExternalEquationSetTypeError> fluidErrors = flowsheet.GetExternalEqnSetTypeErrors();

				// if there are both error and warnings, just add one error message.
				PooledStringBuilder stringBuilder = PooledStringBuilder.GetInstance();
				foreach (IExternalEquationSetTypeError error in fluidErrors.Where(a => a.Severity == severity))
				{
					stringBuilder.Builder.Append(error.SimObjName).Append(": ").AppendLine(error.Message);
				}

				string messageCopy = stringBuilder.ToStringAndFree();
				// An empty result means the flowsheet has no errors of this severity, so no entry
				// is added.
				if (!String.IsNullOrEmpty(messageCopy))
				{
					var errorType = severity == Severity.Error ? ModelErrorType.SolverError : ModelErrorType.SolvedWithWarning;
					// Trim removes the trailing newline left by the last AppendLine. Error
					// severity maps to SolverError under the fluid error title, and warning
					// severity maps to SolvedWithWarning under the fluid warning title.
					ErrorInfo<ModelErrorType> errorInfo = severity == Severity.Error
																	? new ErrorInfo<ModelErrorType>(errorType, StringResources.FluidErrorTitle + "\n" + messageCopy.Trim())
																	: new ErrorInfo<ModelErrorType>(errorType, StringResources.FluidWarningTile + "\n" + messageCopy.Trim());
					errorList.Add(errorInfo);
				}
			}
		}

		private static void AddCustomMessages(IModelBase model, List<ErrorInfo<ModelErrorType>> errorList)
		{
			// Both builders come from the pool and are filled by the model's rollup. Both are
			// released through ToStringAndFree before their contents are checked.
			PooledStringBuilder customErrors = PooledStringBuilder.GetInstance();
			PooledStringBuilder customWarnings = PooledStringBuilder.GetInstance();
			model.GetRollupOfCustomMessages(ref customErrors, ref customWarnings);

			string customErrorsCopy = customErrors.ToStringAndFree();
			string customWarningsCopy = customWarnings.ToStringAndFree();

			// Custom errors are added before custom warnings, and each is added only when its text
			// is non-empty.
			if (!String.IsNullOrEmpty(customErrorsCopy))
			{
				AddCustomErrorMessage(model, errorList, customErrorsCopy);
			}

			if (!string.IsNullOrEmpty(customWarningsCopy))
			{
				AddCustomWarningMessage(model, errorList, customWarningsCopy);
			}
		}

		private static void AddCustomErrorMessage(IModelBase model, ICollection<ErrorInfo<ModelErrorType>> errorList, string customError)
		{
			string errorMessage;
			// For a flowsheet, the rolled-up text is replaced by its model's summary error
			// message. Other models get the custom error title followed by the trimmed text.
			if (model is Flowsheet flowsheet)
			{
				errorMessage = ErrorHelper.GetSummaryErrorMessage(flowsheet.Model);
			}
			else
			{
				errorMessage = StringResources.CustomErrorTitle + customError.Trim();
			}

			errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.CustomError, errorMessage));
		}

		private static void AddCustomWarningMessage(IModelBase model, ICollection<ErrorInfo<ModelErrorType>> errorList, string customWarning)
		{
			// A flowsheet gets a fixed resource text. Other models get the custom error title
			// followed by the trimmed warning text.
			string warningMessage = model is IFlowsheet ? StringResources.CustomWarningInModels : StringResources.CustomErrorTitle + customWarning.Trim();
			
			errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.CustomWarning, warningMessage));
		}

		/// <summary>
		/// hasInputError comes from the caller, not from errorState. Up to five entries are added
		/// in a fixed order. The input, solver and stale entries carry errorMessage plus a resource
		/// text as a third argument. The out-of-range and specification entries use only a resource
		/// text.
		/// </summary>
		public static List<ErrorInfo<ModelErrorType>> AddVariableErrors(IErrorState errorState, string errorMessage, bool hasInputError)
		{
			List<ErrorInfo<ModelErrorType>> errorList = new List<ErrorInfo<ModelErrorType>>();

			if (hasInputError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.ParameterError, errorMessage, StringResources.TooltipInputError));
			}

			if (errorState.HasInputOutOfRangeError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, StringResources.TooltipInputWarning));
			}

			if (errorState.HasSolverError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, errorMessage, StringResources.TooltipNotSolved));
			}

			if (errorState.HasSpecificationError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolverError, StringResources.TooltipVariableNotSolved));
			}

			if (errorState.HasStaleError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.Stale, errorMessage, StringResources.TooltipStale));
			}

			return errorList;
		}

		/// <summary>
		/// This is a utility method that converts a IErrorState to Parameter Error info messages.
		/// It returns a list of model errors.
		/// </summary>
		public static List<ErrorInfo<ModelErrorType>> ParameterErrorList(IErrorState errorState)
		{
			// Adds up to two entries, one for an input error and one for input out of range.
			List<ErrorInfo<ModelErrorType>> errorList = new List<ErrorInfo<ModelErrorType>>();

			if (errorState.HasInputError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.ParameterError, StringResources.TooltipInputError));
			}

			if (errorState.HasInputOutOfRangeError)
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, StringResources.TooltipInputWarning));
			}
			return errorList;
		}
	
		public static List<ErrorInfo<ModelErrorType>> ParameterErrorList(this IInternalParameterInstance parameterInstance)
		{
			List<ErrorInfo<ModelErrorType>> errorList = new List<ErrorInfo<ModelErrorType>>();
			// The badge color is compared with ==, which is ordinal and case-sensitive. Any other
			// value, for example "Green", returns an empty list.
			var badgeColor = parameterInstance.GetBadgeColor(null);
			if (badgeColor == "Red")
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.ParameterError, StringResources.TooltipInputError));
			}
			else if (badgeColor == "Yellow")
			{
				errorList.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.SolvedWithWarning, StringResources.TooltipInputWarning));
			}

			return errorList;
		}

		/// <summary>
		/// This is a utility method that converts a IOptimizationSet to OptimizationSetErrorType error info messages.
		/// It returns a list of model errors.
		/// </summary>
		public static List<ErrorInfo<OptimizationSetErrorType>> OptimizationSetErrorList(IOptimizationSet optimizationSet)
		{
			// An objective-function entry and a variable-status entry can both be added. After
			// them comes at most one run entry: run error, then stale, then solver warning.
			var errorList = new List<ErrorInfo<OptimizationSetErrorType>>();

			if (optimizationSet.HasObjectiveFunctionError)
			{
				errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.ObjectiveFunctionError, optimizationSet.ObjectiveFunctionErrorMessage));
			}

			// Status values not listed add no entry.
			switch (optimizationSet.VariablesError)
			{
				case VariableStatusType.NoError:
					break;
				case VariableStatusType.Error:
					errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.Error, optimizationSet.VariablesErrorMessage));
					break;
				case VariableStatusType.Warning:
					errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.Warning, optimizationSet.VariablesErrorMessage));
					break;
			}

			if (optimizationSet.HasError)
			{
				errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunError, optimizationSet.ErrorMessage));
			}
			else if (optimizationSet.ErrorState.HasStaleError)
			{
				errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunStale, optimizationSet.ErrorMessage));
			}
			else if (optimizationSet.IsSolverError)
			{
				errorList.Add(new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunWarning, optimizationSet.RunErrorMessage));
			}

			return errorList;
		}

		/// <summary>
		/// This is a utility method that converts a IOptimizationSetVariableData to OptimizationSetErrorType error info message.
		/// It returns the error.
		/// </summary>
		public static ErrorInfo<OptimizationSetErrorType> OptimizationSetVariableDataError(IOptimizationVariableData optimizationSetVariableData)
		{
			// The first match is returned. A parser error with neither status set to Error falls
			// through to the stale check, and when nothing matches the result is NoError.
			if (optimizationSetVariableData.ErrorState.HasParserError)
			{
				if (optimizationSetVariableData.VariableStatus == VariableStatusType.Error)
				{
					return new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunError, optimizationSetVariableData.ErrorMessage);
				}
				if (optimizationSetVariableData.VariableBoundStatus == VariableStatusType.Error)
				{
					return new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunError, optimizationSetVariableData.VariableBoundErrorMessage);
				}
			}

			if (optimizationSetVariableData.ErrorState.HasStaleError)
			{
				if (optimizationSetVariableData.VariableStatus == VariableStatusType.Warning)
				{
					return new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunStale, optimizationSetVariableData.ErrorMessage);
				}
				if (optimizationSetVariableData.VariableBoundStatus == VariableStatusType.Warning)
				{
					return new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.RunStale, optimizationSetVariableData.VariableBoundErrorMessage);
				}
			}

			return new ErrorInfo<OptimizationSetErrorType>(OptimizationSetErrorType.NoError, StringResources.TooltipNoError);
		}

		/// <summary>
		/// This is a utility method that converts a ICaseStudyVariableParameterData to CaseStudyErrorType error info messages.
		/// It returns the model error.
		/// </summary>
		public static ErrorInfo<CaseStudyErrorType> CaseStudyVariableParameterDataError(ICaseStudyVariableParameterData caseStudyVariableParameterData)
		{
			// Flag and status must agree. For example, HasParserError with a Warning status does
			// not give InputError and goes on to the stale check.
			if (caseStudyVariableParameterData.ErrorState.HasParserError && caseStudyVariableParameterData.VariableStatus == VariableStatusType.Error)
			{
				return new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.InputError, caseStudyVariableParameterData.ErrorMessage);
			}

			if (caseStudyVariableParameterData.ErrorState.HasStaleError && caseStudyVariableParameterData.VariableStatus == VariableStatusType.Warning)
			{
				return new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.RunStale, caseStudyVariableParameterData.ErrorMessage);
			}

			return new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.NoError, StringResources.TooltipNoError);
		}

		/// <summary>
		/// This is a utility method that converts a ICaseStudy to CaseStudyErrorType error info messages.
		/// It returns a list of model errors.
		/// </summary>
		public static List<ErrorInfo<CaseStudyErrorType>> CaseStudyErrorList(ICaseStudy caseStudy)
		{
			List<ErrorInfo<CaseStudyErrorType>> errorList = new List<ErrorInfo<CaseStudyErrorType>>();

			// Every entry uses caseStudy.ErrorMessage. There can be one status-based entry plus
			// one input or stale entry, and an input error takes precedence over stale.
			switch (caseStudy.VariableParamsError)
			{
				case VariableStatusType.NoError:
					break;
				case VariableStatusType.Error:
					errorList.Add(new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.Error, caseStudy.ErrorMessage));
					break;
				case VariableStatusType.Warning:
					errorList.Add(new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.Warning, caseStudy.ErrorMessage));
					break;
			}

			if (caseStudy.ErrorState.HasInputError)
			{
				errorList.Add(new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.InputError, caseStudy.ErrorMessage));
			}
			else if(caseStudy.ErrorState.HasStaleError)
			{
				errorList.Add(new ErrorInfo<CaseStudyErrorType>(CaseStudyErrorType.RunStale, caseStudy.ErrorMessage));
			}

			return errorList;
		}
	}
}
