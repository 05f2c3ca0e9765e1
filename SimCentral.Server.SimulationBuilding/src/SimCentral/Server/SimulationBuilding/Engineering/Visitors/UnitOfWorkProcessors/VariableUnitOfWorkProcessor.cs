/*
 * Moves variable state between an IVariableInstance and an ItemMsg in both directions. LoadFrom
 * applies the message's bools, strings and doubles through VariableLoadMethods, lets each entry of
 * VariableDataList apply the same message, and returns the summed count of applied entries.
 * AssembleItemMsg writes units, tooltips, values, limits and flags, then the error keys, and for
 * non-scalar variables adds a badge colour and the component list of the current fluid type.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using Ixvoto.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
    /// <summary>
    /// The Unit Of Work Processor for Variables
    /// </summary>
    public static class VariableUnitOfWorkProcessor
    {
        /// <summary>
        /// Utilize the processor to load the Variable from a UnitOfWork
        /// </summary>        
        /// <param name="variable">the instance of Variable</param>
        /// <param name="message">UnitOfWork to update within the instance</param>
        /// <returns>The number of objects updated</returns>
        public static int LoadFrom(IVariableInstance variable, ItemMsg message)
        {
            // The count covers the three shared loaders plus whatever each variable data entry
            // reports; an empty VariableDataList adds 0.
            int updateCount = 0;
            updateCount += VariableLoadMethods.LoadBooleans(variable, message.Bools);
            updateCount += VariableLoadMethods.LoadStrings(variable, message.Strings);
            updateCount += VariableLoadMethods.LoadDoubles(variable, message.Doubles);

            updateCount += variable.VariableDataList.Sum(variableData => variableData.LoadFrom(message));

            bool messageValue;
            // For a scalar, IsSetByUser is also copied to element 0 as both its IsSetByUser and
            // UsingValue, after the per-data loads have run; this step adds nothing to the count.
            if (variable.IsScalar && message.Bools != null && message.Bools.TryGetValue("IsSetByUser", out messageValue))
            {
                variable[0].IsSetByUser = messageValue;
                variable[0].UsingValue = messageValue;
            }

            return updateCount;
        }

        /// <summary>
        /// Processor for Variable to Assemble an UnitOfWork of the Variable
        /// </summary>        
        /// <param name="variable">the instance of Variable</param>
        /// <param name="item">UnitOfWork of the Variable</param>
        public static void AssembleItemMsg(IVariableInstance variable, ItemMsg item)
        {
            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            item.Strings.Add("Dimension", variable.Dimension);
            item.Strings.Add("FluidTypeLinkVariable", variable.FluidTypeLinkVariable);
            item.Strings.Add("Precision", variable.Precision);
            item.Strings.Add("ToolTip", variable.ToolTip);
            item.Strings.Add("ServerVarType", variable.VarType);
            item.Strings.Add("ServerDisplayUnits", variable.DisplayUnits);
            item.Strings.Add("ServerVarTooltip", variable.TooltipValueOutOfRange);
            item.Strings.Add("InternalUnit", variable.InternalUnit);
            item.Strings.Add("VarTypeStatusToolTip", variable.VarTypeStatusToolTip);
            item.Strings.Add("InvalidMinMaxTooltip", variable.InvalidMinMaxTooltip);
            // A VarTypeAttribute of None is sent as an empty string rather than the text None.
            item.Strings.Add("VarTypeAttribute", variable.VarTypeAttribute == SolverVariableType.None ? string.Empty : variable.VarTypeAttribute.ToString());
            item.Strings.Add("ServerSolvedStatus", variable.SolvedStatus.ToString());

            if (item.Doubles == null)
            {
                item.Doubles = new Dictionary<string, double>();
            }

            item.Doubles.Add("DefaultValue", variable.DefaultValue);
            item.Doubles.Add("Value", variable.Value);
            item.Doubles.Add("MinValue", variable.MinValue);
            item.Doubles.Add("MaxValue", variable.MaxValue);

            if (item.Ints == null)
            {
                item.Ints = new Dictionary<string, int>();
            }

            item.Ints.Add("ArraySize", variable.ArraySize);

            // Booleans
            if (item.Bools == null)
            {
                item.Bools = new Dictionary<string, bool>();
            }

            item.Bools.Add("IsScalar", variable.IsScalar);
            item.Bools.Add("Error", variable.IsSpecificationWrong);
            item.Bools.Add("IsFavorite", variable.IsFavorite);
            item.Bools.Add("IsSetByUser", variable.IsSetByUser);
            item.Bools.Add("IsChangeRequired", variable.IsChangeRequired);
            item.Bools.Add("VarTypeError", variable.VarTypeError);
            item.Bools.Add("IsMinMaxInvalid", variable.IsMinMaxInvalid);
            item.Bools.Add("UsingMinValue", variable.VariableState.MinUseTheValue);
            item.Bools.Add("UsingMaxValue", variable.VariableState.MaxUseTheValue);
            item.Bools.Add("UsingValue", variable.UsingValue);

            // CompList is added empty here; for a non-scalar with a current fluid type it is
            // replaced below through the indexer.
            item.AddString("CompList", string.Empty);

            item.Bools.Add("Fixed", variable.IsSpecified);
            item.Bools.Add("Fixable", variable.Fixable);
            item.Bools.Add("Freeable", variable.Freeable);
            item.AddBool("IsConnectorVariable", false);

            item.AddBool("IsFavoriteOverridden", variable.IsFavoriteOverridden);

            // Add in error messages
            AssembleErrorMessage(item, variable.ErrorState, variable.SolverVariable == null ? string.Empty : variable.SolverVariable.ErrorMessage);

            // The rest of this method is not applicable for scalars
            if (variable.IsScalar)
            {
                // Scalars stop here, after their error keys are written, and get no BadgeColor or
                // component list.
                return;
            }

            // The indexer is used so an existing BadgeColor entry is replaced rather than causing
            // a throw as Add would.
            item.Strings["BadgeColor"] = "Transparent";

            if (variable.CurrentFluidType != null)
            {
                // Component names are joined in SequenceId order: A with SequenceId 2 and B with
                // SequenceId 1 give B,A.
                string componentList = variable.CurrentFluidType.FluidComponentDictionary.OrderBy(comp => comp.SequenceId)
                    .Select(component => component.Name)
                    .JoinWith(",");

                item.Strings["CompList"] = componentList;

                if (variable.IsFixedIndeterministic)
                {
                    item.AddBool("Fixed", false);
                }

                item.AddBool("IsFixedInDeterministic", variable.IsFixedIndeterministic);
            }
        }

        /// <summary>
        /// ErrorsUpdated goes in through Strings.Add, so it throws if the key is already present,
        /// while the other keys use AddString. Solver, input and out-of-range errors are checked
        /// independently, so one message can carry all three key pairs.
        /// </summary>
        private static void AssembleErrorMessage(ItemMsg itemMsg, IErrorState errorState, string unsolvableErrorMessage)
        {
            itemMsg.Strings.Add("ErrorsUpdated", "Errors");
            if (errorState.HasSolverError)
            {
                itemMsg.AddString("NotSolved", "NotSolved");
                
                // The tooltip is the solver variable's error message, or an empty string when the
                // variable has no solver variable.
                itemMsg.AddString("NotSolvedTooltip", unsolvableErrorMessage);
            }

            if (errorState.HasInputError)
            {
                itemMsg.AddString("InputError", "InputError");
                itemMsg.AddString("InputErrorTooltip", "Please set or confirm this required value.");
            }

            if (errorState.HasInputOutOfRangeError)
            {
                itemMsg.AddString("InputWarning", "InputWarning");
                itemMsg.AddString("InputWarningTooltip", StringResources.TooltipInputWarning);
            }
        }
    }
}
