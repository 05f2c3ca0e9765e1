using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;

using Ixvoto.Utilities;

using MoreLinq;

using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;

namespace SimCentral.Server.SimulationBuilding.Engineering.Errors
{
	/// <summary>
	/// Helper class to hold for reusable error handling methods and interfaces.
	/// </summary>
	public static class ErrorHelper
	{
		// the maximum number of errored-object-names that will be displayed in the tooltip
		private const int TopNumberOfObjects = 5;

		/// <summary>
		/// Object names separator to be user in tooltips to separate object names for used in messages
		/// </summary>
		public const string ObjectNamesSeparator = "\r\n    ";

		/// <summary>
		/// Gets the summary error message.
		/// </summary>
		/// <param name="model">The model.</param>
		public static string GetSummaryErrorMessage(ModelBase model)
		{
			string notSolvedErrorMessage = ErrorHelper.GetNotSolvedErrorMessage(model);
			string staleErrorMessage = ErrorHelper.GetStaleErrorMessage(model);

			PooledStringBuilder psb = PooledStringBuilder.GetInstance();

			if (!String.IsNullOrEmpty(notSolvedErrorMessage))
			{
				psb.Builder.AppendLine(notSolvedErrorMessage);
			}
			if (!String.IsNullOrEmpty(staleErrorMessage))
			{
				psb.Builder.AppendLine(staleErrorMessage);
			}
			return psb.ToStringAndFree().Trim();
		}

		/// <summary>
		/// Gets the top unsolved object names.
		/// </summary>
		/// <param name="erroredObjects">The collection of unsolved objects.</param>
		/// <param name="erroredObjectsCount">The unsolved objects count.</param>
		/// <param name="start">The initial string to be formated.</param>
		/// <returns></returns>
		internal static string GetTopErroredObjects(IEnumerable<string> erroredObjects, int erroredObjectsCount, string start)
		{
			// Lists at most the first five names, each on its own indented line after start. With
			// 8 errored objects, five names are listed and the "more" line is formatted with 3;
			// with 5 or fewer, no "more" line is added.
			string result = erroredObjects.Take(TopNumberOfObjects).Aggregate(start, (current, objName) => current + ObjectNamesSeparator + objName);

			// The overflow count comes from erroredObjectsCount rather than from the enumerable. A
			// caller that adds the model itself to the count without putting it in the list still
			// gets the right remainder.
			if (erroredObjectsCount > TopNumberOfObjects)
			{
				result = result + ObjectNamesSeparator + StringResources.TooltipNotSolvedMoreModels.FormatWith(erroredObjectsCount - TopNumberOfObjects);
			}
			return result;
		}

		/// <summary>
		/// Gets the stale error message for a model and it's contained instances.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns>The stale error message.</returns>
		private static string GetStaleErrorMessage(ModelBase model)
		{
			// An instance also carrying a solver or specification error is left out here, because
			// the not-solved message already reports it. A stale instance is never counted twice
			// across the two messages.
			int modelStaleCount = model.ModelInstanceDictionary.Count(
				modelInst => (modelInst.ErrorState.HasStaleError) && (!modelInst.ErrorState.HasSolverError) && (!modelInst.ErrorState.HasSpecificationError));

			if (modelStaleCount > 1)
			{
				return StringResources.ModelStaleMany.FormatWith(modelStaleCount);
			}
			if (modelStaleCount == 1)
			{
				return StringResources.ModelStaleOne.FormatWith(modelStaleCount);
			}
			return string.Empty;
		}

		/// <summary>
		/// Gets not solved error message for a model and it's contained instances.
		/// </summary>
		/// <param name="model">The model.</param>
		/// <returns></returns>
		private static string GetNotSolvedErrorMessage(ModelBase model)
		{
			// Only contained instances are examined here. The model's own state is checked below,
			// and only when none of its instances is in error.
			List<ModelBase> erroredModelInst = model.ModelInstanceDictionary.Where(
				modelInst => modelInst.ErrorState.HasSolverError || modelInst.ErrorState.HasSpecificationError || modelInst.HasCustomErrorMessage).ToList();

			int erroredModelInstCount = erroredModelInst.Count;
			string tooltipMessage = "";

			// When no contained instance is in error but the model itself is unsolved, the model
			// stands in as the single errored object. Its name goes into the start text, since the
			// errored list is empty. A custom error message on the model alone does not count
			// here.
			if (erroredModelInstCount == 0)
			{
				if (model.ErrorState.HasSolverError || model.ErrorState.HasSpecificationError)
				{
					erroredModelInstCount++;
					tooltipMessage = ObjectNamesSeparator + model.Name;
				}
			}

			if (erroredModelInstCount > 1)
			{
				// The count passed to GetTopErroredObjects may include the model's own name from
				// tooltipMessage. In that case the listed names come from the empty instance list
				// plus that start text.
				return StringResources.ModelNotSolvedMany.FormatWith(erroredModelInstCount, GetTopErroredObjects(erroredModelInst.Select(m => m.Name), erroredModelInstCount, tooltipMessage));
			}

			if (erroredModelInstCount == 1)
			{
				return StringResources.ModelNotSolvedOne.FormatWith(erroredModelInstCount, GetTopErroredObjects(erroredModelInst.Select(m => m.Name), erroredModelInstCount, tooltipMessage));
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets the parsing error message for a model and its submodels.
		/// </summary>
		/// <param name="model">The model.</param>
		public static string GetParseErrorMessage(ModelBase model)
		{
			List<ModelBase> commonModels = new List<ModelBase>(10);
			int equationCount = 0;
			// Flowsheets get a compact one-line list of equation names. Other models get one line
			// per equation with its tooltip.
			bool hasAnyParseModelEquations = model is IFlowsheet;

			// The model itself is listed first so its equations come before those of its
			// submodels.
			if (model.ErrorState.HasParserError) 
			{
				commonModels.Add(model);
			}

			commonModels.AddRange(model.DeepFirstBrowseOnlySubmodels.Where(
				modelInst => modelInst.ErrorState.HasParserError));

			PooledStringBuilder psb = PooledStringBuilder.GetInstance();
			foreach (ModelBase modelInst in commonModels)
			{
				// A model flagged with a parser error may still have no flagged equation. It then
				// contributes no line, and the message can end up empty.
				List<Equation> erroredEquations = modelInst.EquationDictionary.Where(
					eqnInst => eqnInst.ErrorState.HasParserError).ToList();

				if (erroredEquations.Count > 0)
				{
					equationCount += erroredEquations.Count;
					psb.Builder.AppendLine(hasAnyParseModelEquations ? String.Join(", ", erroredEquations.Select(eqnInst => SimObjectExtension.FlattenName(eqnInst))) :
						String.Join(Environment.NewLine, erroredEquations.Select(eqnInst => SimObjectExtension.FlattenName(eqnInst) + " - " + eqnInst.ToolTip)));
				}
			}
			// Trim removes the trailing newline left by AppendLine. An empty result means nothing
			// to report, and no prefix is added.
			string parseErrorMessage = psb.ToStringAndFree().Trim();
			if (!String.IsNullOrEmpty(parseErrorMessage))
			{
				if (hasAnyParseModelEquations)
				{
					// The singular or plural wording depends on the total equation count across
					// all models, not on the number of models.
					string errorBaseMessage = (equationCount > 1 ? StringResources.MultipleEquationsWithError : StringResources.OneEquationWithError);
					parseErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.ModelEquationErrorsPrefix, errorBaseMessage, Environment.NewLine, parseErrorMessage);
				}
				else
				{
					parseErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.ModelEquationVarParamErrorPrefix, Environment.NewLine, parseErrorMessage);
				}
			}
			return parseErrorMessage;
		}

		// <summary>
		// Gets the summary error message.
		// </summary>
		// <param name="modelKernel">The model kernel.</param>
		// <returns></returns>
		public static string GetSummaryErrorMessage(NewCode.ModelKernel modelKernel)
		{
			// The not-solved message always precedes the stale message, matching the ModelBase
			// overload.
			string notSolvedErrorMessage = ErrorHelper.GetNotSolvedErrorMessage(modelKernel);

			PooledStringBuilder psb = PooledStringBuilder.GetInstance();
			if (!String.IsNullOrEmpty(notSolvedErrorMessage))
			{
				psb.Builder.AppendLine(notSolvedErrorMessage);
			}
			string staleErrorMessage = ErrorHelper.GetStaleErrorMessage(modelKernel);
			if (!String.IsNullOrEmpty(staleErrorMessage))
			{
				psb.Builder.AppendLine(staleErrorMessage);
			}
			return psb.ToStringAndFree().Trim();
		}

		// <summary>
		// Gets the parsing error message.
		// </summary>
		// <param name="model">The model.</param>
		// <param name="isTooltipForMainFlowsheet">if set to <c>true</c> [is tooltip for main flowsheet].</param>
		// <returns></returns>
		public static string GetParseErrorMessage(NewCode.ModelKernel model, bool isTooltipForMainFlowsheet)
		{
			int equationCount = 0;

			PooledStringBuilder psb = PooledStringBuilder.GetInstance();
			// ModelsRecursive is walked as given, so the order of listed equations follows that
			// enumeration.
			foreach (NewCode.ModelKernel modelInst in model.ModelsRecursive)
			{
				if (modelInst.HasParserError && modelInst.Equations != null)
				{
					foreach (NewCode.Equation eqnInst in modelInst.Equations)
					{
						if (eqnInst.HasParserError)
						{
							if (isTooltipForMainFlowsheet)
							{
								// In the compact flowsheet form, equationCount doubles as the
								// "first item" test. A separator is written only before the second
								// and later names.
								if (equationCount > 0)
								{
									psb.Builder.Append(", ");
								}
								psb.Builder.Append(eqnInst.GetFlattenName());
							}
							else
							{
								// In the detailed form each equation gets its own line. The
								// trailing newline is removed by the Trim below.
								psb.Builder.AppendLine(eqnInst.GetFlattenName() + " - " + eqnInst.ToolTip);
							}
							equationCount++;
						}
					}
				}
			}
			string parseErrorMessage = psb.ToStringAndFree().Trim();

			if (!String.IsNullOrEmpty(parseErrorMessage))
			{
				if (isTooltipForMainFlowsheet)
				{
					string errorBaseMessage = (equationCount > 1 ? StringResources.MultipleEquationsWithError : StringResources.OneEquationWithError);
					parseErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.ModelEquationErrorsPrefix, errorBaseMessage, Environment.NewLine, parseErrorMessage);
				}
				else
				{
					parseErrorMessage = string.Format(CultureInfo.InvariantCulture, StringResources.ModelEquationVarParamErrorPrefix, Environment.NewLine, parseErrorMessage);
				}
			}

			return parseErrorMessage;
		}

		/// <summary>
		/// Updates the solver error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then a solver error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildSolverErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			// The parent is told only when this child's count crosses between zero and non-zero.
			// Further errors, or partial clears, stay local, so each level's count records how
			// many children are in error, not how many errors exist.
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				// A null parent marks the top of the hierarchy; the count is still updated before
				// returning.
				if (parent == null)
				{
					return;
				}
				parent.ChildSolverErrorChanged(hasError);
			}
		}

		/// <summary>
		/// Updates the specification error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then a specification error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildSpecificationErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildSpecificationErrorChanged(hasError);
			}
		}
		/// <summary>
		/// Updates the parser error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then a parser error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildParserErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildParserErrorChanged(hasError);
			}
		}

		/// <summary>
		/// Updates the stale error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then a stale error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildStaleErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildStaleErrorChanged(hasError);
			}
		}

		/// <summary>
		/// Updates the Correlation Out of Range error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then a correlation out of range error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildCorrOutOfRangeErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildCorrOutOfRangeErrorChanged(hasError);
			}
		}

		/// <summary>
		/// Updates the input error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then an input out of range error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildInputOutOfRangeErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildInputOutOfRangeErrorChanged(hasError);
			}
		}

		/// <summary>
		/// Updates the input error cumulative count based on the child error and passes the change on to the target parent.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> then an input error has been detected.</param>
		/// <param name="errorCount">The error cumulative count.</param>
		/// <param name="parent">The parent in the hierarchy of errored object that will inform of error's presence.</param>
		public static void ChildInputErrorChanged(bool hasError, ref int errorCount, IErrorReport parent)
		{
			if (ErrorHelper.IncrementOrDecrementErrorCount(hasError, ref errorCount))
			{
				if (parent == null)
				{
					return;
				}
				parent.ChildInputErrorChanged(hasError);
			}
		}
		
		/// <summary>
		/// Updates the error cumulative count based on child error.
		/// </summary>
		/// <param name="hasError">if set to <c>true</c> [has error].</param>
		/// <param name="errorCount">The child error cumulative count (generated by counting the errors present at child).</param>
		/// <returns></returns>
		private static bool IncrementOrDecrementErrorCount(bool hasError, ref int errorCount)
		{
			// This first time that an error occurs, it needs to be propagated to the parent.
			// Thus if after the increment the error count is 1, that means that the child now
			// has an error and error state changed has occurred, false otherwise.
			if (hasError && Interlocked.Increment(ref errorCount) == 1) 
			{
				// Interlocked keeps concurrent child reports from losing updates to the shared
				// count.
				return true;
			}

			// Each time a child specification error is cleared we need to decrement the child
			// error count and inform the parents (only if all the children specification errors are cleared).
			if (!hasError && DecrementToZero(ref errorCount))
			{
				return true;
			}

			// no changes to propagate to parent as the child does not have any error yet or still has errors.
			return false;
		}

		/// <summary>
		/// Decrements the count unless it is already zero; returns true when it reaches zero.
		/// </summary>
		internal static bool DecrementToZero(ref int errorCount)
		{
			int current;
			do
			{
				current = errorCount;
				if (current == 0)
				{
					return false;
				}
			}
			while (Interlocked.CompareExchange(ref errorCount, current - 1, current) != current);
			return current == 1;
		}

		/// <summary>
		/// Gets the stale error message for a model and it's contained instances.
		/// </summary>
		/// <param name="modelKernel">The model kernel.</param>
		private static string GetStaleErrorMessage(NewCode.ModelKernel modelKernel)
		{
			string errorMessage = string.Empty;
			if (modelKernel.HasStaleError)
			{
				// The count runs only when the kernel itself is flagged stale. A kernel with stale
				// descendants but no stale flag of its own yields no message.
				int modelStaleCount = modelKernel.GetAllModels().OfType<NewCode.ModelKernel>().Count(
					modelInst => (modelInst.HasStaleError) && (!modelInst.HasSolverError) && (!modelInst.HasSpecificationError));

				errorMessage = (modelStaleCount > 1) ? StringResources.ModelStaleMany.FormatWith(modelStaleCount) : (modelStaleCount == 1) ? StringResources.ModelStaleOne.FormatWith(modelStaleCount) : string.Empty;
			}
			return errorMessage;
		}

		/// <summary>
		/// Gets not solved error message for a model and it's contained instances.
		/// </summary>
		/// <param name="modelKernel">The model kernel.</param>
		private static string GetNotSolvedErrorMessage(NewCode.ModelKernel modelKernel)
		{
			string errorMessage = string.Empty;
			string tooltipMessage = "";

			// The kernel's own flags gate the whole message. Descendants in error produce nothing
			// unless the kernel is flagged too.
			if ((modelKernel.HasSolverError || modelKernel.HasSpecificationError || modelKernel.HasCustomErrorMessage))
			{
				List<NewCode.ModelKernel> erroredModelInst = modelKernel.GetAllModels().OfType<NewCode.ModelKernel>().Where(modelInst => modelInst.HasSolverError || modelInst.HasSpecificationError || modelInst.HasCustomErrorMessage).ToList();
				int erroredModelInstCount = erroredModelInst.Count;

				// this piece of code may seem odd at first but this way it can run without FindAll being a complexity killer
				if ((modelKernel.container is IFlowsheet) && modelKernel.Equations != null && modelKernel.Equations.Exists(equation => equation.EquationError))
				{
					erroredModelInstCount++;
					tooltipMessage = ObjectNamesSeparator + modelKernel.Name;
				}
				else
				{
					if (erroredModelInstCount == 0)
					{
						erroredModelInstCount++;
						tooltipMessage = ObjectNamesSeparator + modelKernel.Name;
					}
				}

				// A count of zero cannot reach here, because the branches above always leave it at
				// one or more.
				errorMessage = erroredModelInstCount > 1
					? StringResources.ModelNotSolvedMany.FormatWith(
						erroredModelInstCount, GetTopErroredObjects(erroredModelInst.Select(m => m.Name), erroredModelInstCount, tooltipMessage))
					: StringResources.ModelNotSolvedOne.FormatWith(erroredModelInstCount,
						GetTopErroredObjects(erroredModelInst.Select(m => m.Name), erroredModelInstCount, tooltipMessage));
			}

			return errorMessage;
		}
	}
}
