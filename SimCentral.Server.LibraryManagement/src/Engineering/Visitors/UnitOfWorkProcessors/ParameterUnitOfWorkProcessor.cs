/*
 * Applies client edits to an IParameter and builds the message that describes one. LoadFrom passes
 * each typed dictionary of the ItemMsg to its own loader in the order strings, doubles, ints,
 * bools and sums their counts. If the owning model needs propagation and something changed, it
 * recompiles the model and sends a reference update whose reason depends on whether the message
 * touched a listed attribute. Because bools load last, a bool key overrides what an earlier
 * dictionary set for the same property. AssembleItemMsg writes the descriptive fields and places
 * Value, ServerMinValue and ServerMaxValue in Doubles, Ints or Strings according to
 * ParameterDataType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using Ixvoto.Utilities;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    /// <summary>
    /// Parameter Change Processor.
    /// </summary>
    public static class ParameterUnitOfWorkProcessor
    {
        /// <summary>
        /// Bool keys whose presence in a message marks the change as an attribute change rather
        /// than a value change; add a key here to route another attribute the same way.
        /// </summary>
        private static string[] parameterAttributesSkippedForAnalyzeAndSolve = { "IsFavorite" };

        /// <summary>
        /// Loads the parameter member data.
        /// </summary>
        /// <param name="parameter">The local parameter instance.</param>
        /// <param name="message">The parameter message.</param>
        /// <param name="loadCount">The start number of change.</param>
        /// <returns>The parameter number of updates.</returns>
        public static int LoadFrom(IParameter parameter, ItemMsg message, int loadCount)
        {
            // Each loader counts from zero and the results are summed; loadCount is not part of
            // the result. A message with a Value string and an IsFavorite bool returns 2.
            var updateCount = 0;
            updateCount += LoadStrings(parameter, message.Strings);
            updateCount += LoadDoubles(parameter, message.Doubles);
            updateCount += LoadInts(parameter, message.Ints);
            updateCount += LoadBools(parameter, message.Bools);

            // A null Owner gives a null model and skips propagation; an owner of another type
            // makes the direct cast throw InvalidCastException.
            ILmModelBase model = (ILmModelBase)parameter.Owner;

            if (model != null && model.NeedPropagation)
            {
                // Propagation runs when this call applied anything, or when the caller already
                // counted changes and the message carries ConditionName. With updateCount 0,
                // loadCount 1 and a ConditionName string it still runs; with updateCount 0 and
                // loadCount 0 it does not.
                if ((updateCount > 0) || ((loadCount > 0) && (message.Strings != null) && message.Strings.ContainsKey("ConditionName")))
                {
                    // The old references are reserved before the model is compiled and validated,
                    // and UpdateReference comes last, targeting this parameter's ObjectId as a
                    // user variable.
                    parameter.ReservedOldReferencedBy();

                    model.CompileAndValidateForTypePropagation();

                    // A message with IsFavorite in Bools is reported as ParameterAttributeChanged
                    // even if it also set Value; only a message without any listed key gives
                    // ParameterValueChanged.
                    var reason = DoesParameterContainsAttributesSkippedForAnalyzeAndSolve(message) ?
                        SimulationReferenceSupport.PropagationReason.ParameterAttributeChanged :
                        SimulationReferenceSupport.PropagationReason.ParameterValueChanged;

                    model.UpdateReference(reason, SimulationReferenceSupport.PropagationTarget.UserVariable, parameter.ObjectId);
                }
            }

            return updateCount;
        }

        /// <summary>
        /// Returns true as soon as any key of itemMsg.Bools matches a listed name by ordinal,
        /// case-sensitive comparison. The bool's value is ignored, so IsFavorite=false matches too.
        /// Null or empty Bools gives false.
        /// </summary>
        private static bool DoesParameterContainsAttributesSkippedForAnalyzeAndSolve(ItemMsg itemMsg)
        {
            foreach (var attributeSkipped in parameterAttributesSkippedForAnalyzeAndSolve)
            {
                if ((itemMsg.Bools != null) && itemMsg.Bools.Any())
                {
                    foreach (var itemMessages in itemMsg.Bools)
                    {
                        if (itemMessages.Key.Equals(attributeSkipped, StringComparison.Ordinal))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Each recognised key sets its property and counts one, without comparing against the
        /// current value.
        /// </summary>
        private static int LoadStrings(IParameter parameter, IDictionary<string, string> stringMessages)
        {
            var updateCount = 0;
            if (stringMessages != null)
            {
                if (stringMessages.TryGetValue("Dimension", out var dimension))
                {
                    parameter.Dimension = dimension;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("Value", out var value))
                {
                    var valueChanged = true;

                    // "Track_Default" turns into an empty value marked as not set by user; any
                    // other string, even an empty one, is marked as set by user. Either way the
                    // key counts as one update.
                    if (value == "Track_Default")
                    {
                        value = string.Empty;
                        valueChanged = false;
                    }

                    // The value and the set-by-user flag are stored before validation and the
                    // badge and error refresh, so those steps read the new state.
                    parameter.SetValueByUserPropagate(value);
                    parameter.SetByUserPropagate(valueChanged);
                    parameter.ValidateParameterFluidTypeValue();
                    parameter.UpdateBadgeColor();
                    parameter.UpdateError();
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("ServerMinValue", out value))
                {
                    // "Track_DefaultMin" is replaced by the default minimum's ToString text. This
                    // string path leaves IsMinSetByUser as it is; an IsMinSetByUser bool in the
                    // same message sets it afterwards.
                    if (value == "Track_DefaultMin")
                    {
                        value = parameter.DefaultMinValue.ToString();
                    }

                    parameter.MinValue = value;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("ServerMaxValue", out value))
                {
                    // Same rule for the maximum: "Track_DefaultMax" becomes the default maximum's
                    // text, and IsMaxSetByUser is left as it is.
                    if (value == "Track_DefaultMax")
                    {
                        value = parameter.DefaultMaxValue.ToString();
                    }

                    parameter.MaxValue = value;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("ServerParameterType", out value))
                {
                    parameter.ParameterType = value;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("ServerDisplayUnits", out value))
                {
                    parameter.DisplayUnits = value;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("ServerParameterEnumValues", out value))
                {
                    parameter.ParameterEnumValues = value;
                    updateCount += 1;
                }

                if (stringMessages.TryGetValue("Group", out var group))
                {
                    parameter.Group = group;
                    updateCount += 1;
                }

                // When the parse fails, TryParse leaves invariantType at the enum's zero value,
                // which is assigned and counted all the same.
                if (stringMessages.TryGetValue("InvariantType", out value))
                {
                    InvariantType invariantType;
                    Enum.TryParse(value, out invariantType);

                    parameter.InvariantType = invariantType;
                    updateCount += 1;
                }
            }

            return updateCount;
        }

        private static int LoadBools(IParameter parameter, IDictionary<string, bool> boolMessages)
        {
            var updateCount = 0;

            if (boolMessages != null)
            {
                if (boolMessages.TryGetValue("HasError", out var hasError))
                {
                    parameter.HasError = hasError;
                    updateCount += 1;
                }


                if (boolMessages.TryGetValue("IsChangeRequired", out var isChangeRequired))
                {
                    parameter.IsChangeRequired = isChangeRequired;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsFavorite", out var isFavorite))
                {
                    parameter.IsFavorite = isFavorite;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsGlobal", out var isGlobal))
                {
                    parameter.IsGlobal = isGlobal;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("ConnectToTopLevel", out var connectToTopLevel))
                {
                    parameter.ConnectToTopLevel = connectToTopLevel;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsFavoriteOverridden", out var isFavoriteOverride))
                {
                    parameter.IsFavoriteOverridden = isFavoriteOverride;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsInvariant", out var isInvariant))
                {
                    // true maps to UserDefined and false to NotDefined, so this key can set no
                    // other invariant kind; it replaces an InvariantType string from the same
                    // message because bools load after strings.
                    parameter.InvariantType = isInvariant ? InvariantType.UserDefined : InvariantType.NotDefined;
                    updateCount += 1;
                }

                // Loads after the Value entries of the other dictionaries, so IsSetByUser=false
                // here overrides the true those entries set; the badge and error are refreshed to
                // match.
                if (boolMessages.TryGetValue("IsSetByUser", out var isSetByUser))
                {
                    parameter.IsSetByUser = isSetByUser;
                    parameter.UpdateBadgeColor();
                    parameter.UpdateError();
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsMinSetByUser", out var isMinSetByUser))
                {
                    parameter.IsMinSetByUser = isMinSetByUser;
                    updateCount += 1;
                }

                if (boolMessages.TryGetValue("IsMaxSetByUser", out var isMaxSetByUser))
                {
                    parameter.IsMaxSetByUser = isMaxSetByUser;
                    updateCount += 1;
                }
            }

            return updateCount;
        }

        /// <summary>
        /// An int Value, minimum or maximum sets its matching set-by-user flag to true before
        /// storing the value.
        /// </summary>
        private static int LoadInts(IParameter parameter, IDictionary<string, int> intMessages)
        {
            var updateCount = 0;
            if (intMessages != null)
            {
                if (intMessages.TryGetValue("Value", out var value))
                {
                    // The flag is set first so the badge and error refresh below see the parameter
                    // as user-set.
                    parameter.IsSetByUser = true;
                    parameter.SetValueByUserPropagate(value);
                    parameter.UpdateBadgeColor();
                    parameter.UpdateError();
                    updateCount += 1;
                }

                if (intMessages.TryGetValue("ServerMinValue", out var intValue))
                {
                    parameter.IsMinSetByUser = true;
                    parameter.MinValue = intValue;
                    updateCount += 1;
                }

                if (intMessages.TryGetValue("ServerMaxValue", out intValue))
                {
                    parameter.IsMaxSetByUser = true;
                    parameter.MaxValue = intValue;
                    updateCount += 1;
                }
            }

            return updateCount;
        }

        private static int LoadDoubles(IParameter parameter, IDictionary<string, double> doubleMessages)
        {
            int updateCount = 0;
            if (doubleMessages != null)
            {
                // Same rule as the int loader. Both loaders run, so a message with Value in
                // Doubles and in Ints applies the double first, then the int, and counts 2.
                if (doubleMessages.TryGetValue("Value", out var value))
                {
                    parameter.IsSetByUser = true;
                    parameter.SetValueByUserPropagate(value);
                    updateCount += 1;
                }

                if (doubleMessages.TryGetValue("ServerMinValue", out var doubleValue))
                {
                    parameter.IsMinSetByUser = true;
                    parameter.MinValue = doubleValue;
                    updateCount += 1;
                }

                if (doubleMessages.TryGetValue("ServerMaxValue", out doubleValue))
                {
                    parameter.IsMaxSetByUser = true;
                    parameter.MaxValue = doubleValue;
                    updateCount += 1;
                }
            }

            return updateCount;
        }

        /// <summary>
        /// Assembles the parameter message.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="item">The parameter reference item.</param>
        public static void AssembleItemMsg(IParameter parameter, ItemMsg item)
        {
            // Strings and Bools are filled with Add, so the item must not already hold any of
            // these keys, or Add throws ArgumentException.
            if (item.Bools == null)
            {
                item.Bools = new Dictionary<string, bool>();
            }

            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            item.Strings.Add("Dimension", parameter.Dimension);
            item.Strings.Add("DimensionChoices", parameter.ValidateAndGetDimensionChoices());

            item.Bools.Add("AllowUomEdit", parameter.AllowUomEdit);
            item.Bools.Add("AllowMinMaxEdit", parameter.AllowMinMaxEdit);
            item.Bools.Add("IsParameterEnumerationType", parameter.IsParameterEnumerationType);
            item.Bools.Add("HasError", parameter.HasError);
            item.Bools.Add("IsMinMaxInvalid", parameter.IsMinMaxInvalid);
            item.Bools.Add("IsChangeRequired", parameter.IsChangeRequired);
            item.Bools.Add("IsFavorite", parameter.IsFavorite);
            item.Bools.Add("IsGlobal", parameter.IsGlobal);
            item.Bools.Add("IsFavoriteOverridden", parameter.IsFavoriteOverridden);
            item.Bools.Add("ConnectToTopLevel", parameter.ConnectToTopLevel);
            item.Bools.Add("IsSetByUser", parameter.IsSetByUser);
            item.Bools.Add("IsMinSetByUser", parameter.IsMinSetByUser);
            item.Bools.Add("IsMaxSetByUser", parameter.IsMaxSetByUser);

            item.Strings.Add("ServerDisplayUnits", parameter.DisplayUnits);
            item.Strings.Add("InternalUnit", parameter.InternalUnit);
            item.Strings.Add("ServerParameterType", parameter.ParameterType);
            item.Strings.Add("BadgeColor", parameter.BadgeColor.ToString());
            item.Strings.Add("ServerParameterEnumValues", parameter.ParameterEnumValues);
            item.Strings.Add("ParameterDataTypes", LmParameterShared.ParameterDataTypes);
            item.Strings.Add("ServerParameterTooltip", parameter.ParameterBadgeTooltip);
            item.Strings.Add("InvalidMinMaxTooltip", parameter.InvalidMinMaxTooltip);
            item.Strings.Add("ParameterErrorMessage", parameter.ParameterErrorMessage);
            // The defaults go into Strings for every data type; the typed branches below send them
            // again in Doubles or Ints.
            item.Strings.Add("DefaultValue", CommonUtilities.ConvertType<string>(parameter.DefaultValue));
            item.Strings.Add("DefaultMinValue", CommonUtilities.ConvertType<string>(parameter.DefaultMinValue));
            item.Strings.Add("DefaultMaxValue", CommonUtilities.ConvertType<string>(parameter.DefaultMaxValue));
            item.Strings.Add("InvariantType", parameter.InvariantType.ToString());

            ErrorUnitOfWorkProcessor.AssembleItemMsgForErrors(item, parameter.ErrorList, null);

            if (parameter.ParameterDataType == LmParameterDataType.Double)
            {
                if (item.Doubles == null)
                {
                    item.Doubles = new Dictionary<string, double>();
                }

                // The converted default is also passed in when converting the instance value for
                // Value below.
                var defaultValue = CommonUtilities.SafeConvertType<double>(parameter.DefaultValue);

                item.Doubles.Add("DefaultValue", defaultValue);
                item.Doubles.Add("Value", CommonUtilities.SafeConvertType<double>(parameter.InstanceValue, defaultValue));
                item.Doubles.Add("ServerMinValue", CommonUtilities.ConvertType<double>(parameter.MinValue));
                item.Doubles.Add("ServerMaxValue", CommonUtilities.ConvertType<double>(parameter.MaxValue));
                item.Doubles.Add("DefaultMinValue", CommonUtilities.ConvertType<double>(parameter.DefaultMinValue));
                item.Doubles.Add("DefaultMaxValue", CommonUtilities.ConvertType<double>(parameter.DefaultMaxValue));
            }

            // The integer branch has the same shape as the double one, but its default goes
            // through ConvertType rather than SafeConvertType.
            if (parameter.ParameterDataType == LmParameterDataType.Integer)
            {
                if (item.Ints == null)
                {
                    item.Ints = new Dictionary<string, int>();
                }

                var defaultValue = CommonUtilities.ConvertType<int>(parameter.DefaultValue);

                item.Ints.Add("DefaultValue", defaultValue);
                item.Ints.Add("Value", CommonUtilities.SafeConvertType<int>(parameter.InstanceValue, defaultValue));
                item.Ints.Add("ServerMinValue", CommonUtilities.ConvertType<int>(parameter.MinValue));
                item.Ints.Add("ServerMaxValue", CommonUtilities.ConvertType<int>(parameter.MaxValue));
                item.Ints.Add("DefaultMinValue", CommonUtilities.ConvertType<int>(parameter.DefaultMinValue));
                item.Ints.Add("DefaultMaxValue", CommonUtilities.ConvertType<int>(parameter.DefaultMaxValue));
            }

            // For these data types Value, ServerMinValue and ServerMaxValue travel as strings. A
            // data type outside Double, Integer and this list gets no Value key from this method.
            if (parameter.ParameterDataType == LmParameterDataType.Enum || parameter.ParameterDataType == LmParameterDataType.Expression || parameter.ParameterDataType == LmParameterDataType.Time || parameter.ParameterDataType == LmParameterDataType.Datetime || parameter.ParameterDataType == LmParameterDataType.Boolean)
            {
                item.Strings.Add("Value", CommonUtilities.ConvertType<string>(parameter.InstanceValue));
                item.Strings.Add("ServerMinValue", CommonUtilities.ConvertType<string>(parameter.MinValue));
                item.Strings.Add("ServerMaxValue", CommonUtilities.ConvertType<string>(parameter.MaxValue));
            }

            item.AddString("Group", parameter.Group);
        }
    }
}
