/*
 * Moves parameter state between a Parameter and the keyed Bools, Strings, Doubles and Ints
 * dictionaries of an ItemMsg, in both directions. LoadFrom applies incoming keys through four
 * typed loaders run in a fixed order (bools, strings, doubles, ints) and sums how many keys each
 * one applied, so later loaders can overwrite flags set by earlier ones. AssembleItemMsg writes
 * the parameter's flags, units, defaults and error keys, then adds its value and limits to the
 * dictionary that matches its data type. The key names for display units, parameter type, enum
 * values and limits are the same ones LoadFrom reads.
 */
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
    /// <summary>
    /// The Unit Of Work Processor for Parameters
    /// </summary>
    public static class ParameterUnitOfWorkProcessor
    {
        /// <summary>
        /// Utilize the processor to load the Parameter from a UnitOfWork
        /// </summary>        
        /// <param name="parameter">the instance of parameter</param>
        /// <param name="message">UnitOfWork to update within the instance</param>
        /// <returns>The number of objects updated</returns>
        public static int LoadFrom(Parameter parameter, ItemMsg message)
        {
            // The result counts keys applied, not objects: a message carrying HasError, a string
            // Value and a double ServerMinValue returns 1 + 1 + 1 = 3, and a message whose four
            // dictionaries are all null returns 0.
            int updateCount = 0;

            // Bools run first so that IsUomSetByUser from this message is already on the parameter
            // when LoadDisplayUnits tests it, and so that the value and limit loaders that follow
            // can still change the IsSetByUser, IsMinSetByUser and IsMaxSetByUser flags.
            updateCount += LoadBools(parameter, message.Bools);
            updateCount += LoadStrings(parameter, message.Strings);
            // Doubles and then ints run after strings, so if one message carries ServerMinValue in
            // several dictionaries the int entry is assigned last and wins; only the string path
            // replaces the Track_DefaultMin and Track_DefaultMax sentinels.
            updateCount += LoadDoubles(parameter, message.Doubles);
            updateCount += LoadInts(parameter, message.Ints);
            
            return updateCount;
        }

        #region String Methods

        /// <summary>
        /// Returns 0 without touching the parameter when the dictionary is null; otherwise each
        /// helper adds one for each key it found.
        /// </summary>
        private static int LoadStrings(Parameter parameter, IDictionary<string, string> stringMessages)
        {
            int updateCount = 0;

            if (stringMessages != null)
            {
                // Each helper below refills messageValue through TryGetValue before it reads it,
                // so the value passed in by reference does not affect what they store.
                string messageValue = LoadValue(parameter, stringMessages, ref updateCount);

                LoadServerMinMaxValue(parameter, stringMessages, ref updateCount, ref messageValue);
                // The parameter type is loaded before display units because it copies InternalUnit
                // into DefaultUnit, and LoadDisplayUnits resets the units to DefaultUnit when the
                // user has not chosen them.
                LoadServerParameterType(parameter, stringMessages, ref updateCount, ref messageValue);
                LoadDisplayUnits(parameter, stringMessages, ref updateCount, ref messageValue);
                LoadServerParameterEnumValues(parameter, stringMessages, ref updateCount, ref messageValue);
            }

            return updateCount;
        }

        /// <summary>
        /// Stores the enumeration values text exactly as received, with no sentinel handling.
        /// </summary>
        private static void LoadServerParameterEnumValues(Parameter parameter, IDictionary<string, string> stringMessages, 
            ref int updateCount, ref string messageValue)
        {
            if (stringMessages.TryGetValue("ServerParameterEnumValues", out messageValue))
            {
                parameter.ParameterEnumValues = messageValue;
                updateCount++;
            }
        }

        private static void LoadServerParameterType(Parameter parameter, IDictionary<string, string> stringMessages, ref int updateCount, ref string messageValue)
        {
            if (stringMessages.TryGetValue("ServerParameterType", out messageValue))
            {
                parameter.ParameterType = messageValue;

                // After a type change the default unit is taken from InternalUnit, and
                // LoadDisplayUnits in the same call may then apply it.
                parameter.DefaultUnit = parameter.InternalUnit;

                updateCount++;
            }
        }

        private static void LoadDisplayUnits(Parameter parameter, IDictionary<string, string> stringMessages,
            ref int updateCount, ref string messageValue)
        {
            // The key's presence alone triggers the update and the count, but its text is used
            // only when IsUomSetByUser is true; otherwise the units of measure are reset to
            // DefaultUnit and the incoming display units are ignored.
            if (stringMessages.TryGetValue("ServerDisplayUnits", out messageValue))
            {
                if (parameter.IsUomSetByUser)
                {
                    parameter.DisplayUnits = messageValue;
                }
                else
                {
                    parameter.UnitsOfMeasure.Reset(parameter.DefaultUnit);
                }

                updateCount++;
            }
        }

        /// <summary>
        /// Each limit key counts separately, so a message with both ServerMinValue and
        /// ServerMaxValue adds 2.
        /// </summary>
        private static void LoadServerMinMaxValue(Parameter parameter, IDictionary<string, string> stringMessages, 
            ref int updateCount, ref string messageValue)
        {
            if (stringMessages.TryGetValue("ServerMinValue", out messageValue))
            {
                // Track_DefaultMin is a sentinel that is replaced with the text of DefaultMinValue
                // before assignment, so the sentinel itself is not stored as MinValue;
                // Track_DefaultMax is handled the same way below.
                if (messageValue == "Track_DefaultMin")
                {
                    messageValue = parameter.DefaultMinValue.ToString();
                }

                parameter.MinValue = messageValue;
                updateCount++;
            }

            if (stringMessages.TryGetValue("ServerMaxValue", out messageValue))
            {
                if (messageValue == "Track_DefaultMax")
                {
                    messageValue = parameter.DefaultMaxValue.ToString();
                }

                parameter.MaxValue = messageValue;
                updateCount++;
            }
        }

        /// <summary>
        /// Returns null when the Value key is absent, since TryGetValue leaves its out value at its
        /// default.
        /// </summary>
        private static string LoadValue(Parameter parameter, IDictionary<string, string> stringMessages, ref int updateCount)
        {
            string messageValue;

            if (stringMessages.TryGetValue("Value", out messageValue))
            {
                bool isSetByUser = true;

                // Track_Default clears the value and marks it as not set by the user: Value =
                // Track_Default leads to SetValueByUserPropagate with an empty string and
                // SetByUserPropagate(false), while any other text, an empty string included, is
                // stored with the flag true.
                if (messageValue == "Track_Default")
                {
                    messageValue = string.Empty;
                    isSetByUser = false;
                }

                // Fluid-type validation and the badge colour refresh run after both the value and
                // the flag are set, so they see the new state.
                parameter.SetValueByUserPropagate(messageValue);

                parameter.SetByUserPropagate(isSetByUser);
                
                parameter.ValidateParameterFluidTypeValue();

                parameter.UpdateBadgeColor();

                updateCount++;
            }

            return messageValue;
        }
        #endregion

        #region Bool Methods
        /// <summary>
        /// Returns 0 when the dictionary is null. The bool returned by the first helper is passed
        /// on only as a scratch value; each later helper refills it through TryGetValue before use.
        /// </summary>
        private static int LoadBools(Parameter parameter, IDictionary<string, bool> boolMessages)
        {
            int updateCount = 0;

            if (boolMessages != null)
            {
                bool messageValue = LoadHasErrorAndIsChangedRequiredProperties(parameter, boolMessages, ref updateCount);

                LoadFavoriteBools(parameter, boolMessages, ref updateCount, ref messageValue);
                LoadTrackingGlobalBools(parameter, boolMessages, ref updateCount, ref messageValue);
                LoadIsSetByUsers(parameter, boolMessages, ref updateCount, ref messageValue);
                LoadIsMinMaxSetByUser(parameter, boolMessages, ref updateCount, ref messageValue);
            }

            return updateCount;
        }

        /// <summary>
        /// Returns the out value of the last lookup, which is false when IsChangeRequired is absent
        /// even if HasError was found.
        /// </summary>
        private static bool LoadHasErrorAndIsChangedRequiredProperties(Parameter parameter, IDictionary<string, bool> boolMessages, ref int updateCount)
        {
            bool messageValue;

            if (boolMessages.TryGetValue("HasError", out messageValue))
            {
                // No trigger of receiver logic for this flag

                parameter.HasError = messageValue;

                updateCount++;
            }

            if (boolMessages.TryGetValue("IsChangeRequired", out messageValue))
            {
                // No trigger of receiver logic for this flag

                parameter.IsChangeRequired = messageValue;

                updateCount++;
            }

            return messageValue;
        }

        /// <summary>
        /// Copies the two favourite flags independently; each key that is present adds one.
        /// </summary>
        private static void LoadFavoriteBools(Parameter parameter, IDictionary<string, bool> boolMessages, ref int updateCount, ref bool messageValue)
        {
            if (boolMessages.TryGetValue("IsFavorite", out messageValue))
            {
                parameter.IsFavorite = messageValue;

                updateCount++;
            }

            if (boolMessages.TryGetValue("IsFavoriteOverridden", out messageValue))
            {
                parameter.IsFavoriteOverridden = messageValue;
                
                updateCount++;
            }
        }

        private static void LoadTrackingGlobalBools(Parameter parameter, IDictionary<string, bool> boolMessages, ref int updateCount, ref bool messageValue)
        {
            if (boolMessages.TryGetValue("IsTrackingGlobalOff", out messageValue))
            {
                var topObject = parameter.TopObject;

                updateCount++;
            }
        }

        /// <summary>
        /// IsSetByUser refreshes the badge colour at once, but a string Value in the same message
        /// is loaded afterwards and calls SetByUserPropagate with its own flag, so IsSetByUser =
        /// true sent with Value = Track_Default ends with SetByUserPropagate(false) applied last.
        /// </summary>
        private static void LoadIsSetByUsers(Parameter parameter, IDictionary<string, bool> boolMessages, ref int updateCount, ref bool messageValue)
        {
            if (boolMessages.TryGetValue("IsSetByUser", out messageValue))
            {
                parameter.IsSetByUser = messageValue;
                parameter.UpdateBadgeColor();

                updateCount++;
            }

            if (boolMessages.TryGetValue("IsUomSetByUser", out messageValue))
            {
                // IsUomSetByUser is stored before LoadStrings runs, so it decides how
                // ServerDisplayUnits in the same message is handled.
                parameter.IsUomSetByUser = messageValue;

                updateCount++;
            }
        }

        /// <summary>
        /// These copies can be overridden in the same call: a double or int ServerMinValue or
        /// ServerMaxValue loaded later forces the matching flag to true, so IsMinSetByUser = false
        /// sent together with a double ServerMinValue ends true.
        /// </summary>
        private static void LoadIsMinMaxSetByUser(Parameter parameter, IDictionary<string, bool> boolMessages, ref int updateCount, ref bool messageValue)
        {
            if (boolMessages.TryGetValue("IsMinSetByUser", out messageValue))
            {
                parameter.IsMinSetByUser = messageValue;

                updateCount++;
            }

            if (boolMessages.TryGetValue("IsMaxSetByUser", out messageValue))
            {
                parameter.IsMaxSetByUser = messageValue;
                updateCount++;
            }
        }
        #endregion
        

        #region Strong Type Processing

        /// <summary>
        /// Works like LoadDoubles for integer entries: any numeric Value or limit is treated as a
        /// user edit and sets the matching set-by-user flag before the assignment, but
        /// SetIsModifiedWhenSolveSufficiencyModeOff is not called. Returns 0 for a null dictionary.
        /// </summary>
        private static int LoadInts(Parameter parameter, IDictionary<string, int> intMessages)
        {
            int updateCount = 0;

            if (intMessages != null)
            {
                int messageValue;

                if (intMessages.TryGetValue("Value", out messageValue))
                {
                    // The flag is set directly here, not through SetByUserPropagate as on the
                    // string path.
                    parameter.IsSetByUser = true;

                    parameter.SetValueByUserPropagate(messageValue);

                    parameter.UpdateBadgeColor();

                    updateCount++;
                }

                if (intMessages.TryGetValue("ServerMinValue", out messageValue))
                {
                    parameter.IsMinSetByUser = true;

                    parameter.MinValue = messageValue;

                    updateCount++;
                }

                if (intMessages.TryGetValue("ServerMaxValue", out messageValue))
                {
                    parameter.IsMaxSetByUser = true;

                    parameter.MaxValue = messageValue;

                    updateCount++;
                }
            }

            return updateCount;
        }

        /// <summary>
        /// Numeric entries have no sentinel form; each key found adds one, so Value, ServerMinValue
        /// and ServerMaxValue together add 3. Returns 0 for a null dictionary.
        /// </summary>
        private static int LoadDoubles(Parameter parameter, IDictionary<string, double> doubleMessages)
        {
            int updateCount = 0;

            if (doubleMessages != null)
            {
                double messageValue;

                if (doubleMessages.TryGetValue("Value", out messageValue))
                {
                    parameter.IsSetByUser = true;

                    parameter.SetValueByUserPropagate(messageValue);

                    // Only the double path calls this; the badge colour is then refreshed as on
                    // the int path.
                    parameter.SetIsModifiedWhenSolveSufficiencyModeOff();

                    parameter.UpdateBadgeColor();

                    updateCount++;
                }

                if (doubleMessages.TryGetValue("ServerMinValue", out messageValue))
                {
                    parameter.IsMinSetByUser = true;

                    parameter.MinValue = messageValue;

                    updateCount++;
                }

                if (doubleMessages.TryGetValue("ServerMaxValue", out messageValue))
                {
                    parameter.IsMaxSetByUser = true;

                    parameter.MaxValue = messageValue;

                    updateCount++;
                }
            }

            return updateCount;
        }
        #endregion

        /// <summary>
        /// Processor for Parameter to Assemble an UnitOfWork of the Parameter
        /// </summary>        
        /// <param name="parameter">the instance of SimObject</param>
        /// <param name="item">UnitOfWork of the Parameter</param>
        public static void AssembleItemMsg(Parameter parameter, ItemMsg item)
        {
            // Dictionaries are created only when absent, and keys are added with Add, so running
            // this on an item that already holds one of these keys throws on the first repeated
            // key.
            if (item.Bools == null)
            {
                item.Bools = new Dictionary<string, bool>();
            }

            item.Bools.Add("IsScalar", parameter.IsScalar);
            item.Bools.Add("AllowUomEdit", parameter.AllowUomEdit);
            item.Bools.Add("AllowMinMaxEdit", parameter.AllowMinMaxEdit);
            item.Bools.Add("IsParameterEnumerationType", parameter.IsEnumerationTypeParameter);
            item.Bools.Add("IsParameterReadOnly", parameter.IsParameterReadOnly);

            item.Bools.Add("HasError", parameter.HasError);

            item.Bools.Add("IsMinMaxInvalid", parameter.IsMinMaxInvalid);
            item.Bools.Add("IsChangeRequired", parameter.IsChangeRequired);

            item.Bools.Add("IsFavorite", parameter.IsFavorite);
            item.Bools.Add("IsFavoriteOverridden", parameter.IsFavoriteOverridden);

            item.Bools.Add("IsSetByUser", parameter.IsSetByUser);

            item.Bools.Add("IsMinSetByUser", parameter.IsMinSetByUser);
            item.Bools.Add("IsMaxSetByUser", parameter.IsMaxSetByUser);

            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            // ParameterDataTypes is read from the Parameter type, not the instance, so every
            // parameter's message carries the same text under this key.
            item.Strings.Add("Dimension", parameter.Dimension);
            item.Strings.Add("ServerDisplayUnits", parameter.DisplayUnits);
            item.Strings.Add("InternalUnit", parameter.InternalUnit);
            item.Strings.Add("ServerParameterType", parameter.ParameterType);
            item.Strings.Add("BadgeColor", parameter.State.BadgeColor);
            item.Strings.Add("ServerParameterEnumValues", parameter.ParameterEnumValues);
            item.Strings.Add("ParameterDataTypes", Parameter.ParameterDataTypes);
            item.Strings.Add("InvalidMinMaxTooltip", parameter.InvalidMinMaxTooltip);
            item.Strings.Add("ParameterErrorMessage", parameter.ParameterErrorMessage);

            // The default value and limits are sent as text whatever the data type, so a double
            // parameter carries DefaultValue both here and under Doubles.
            item.Strings.Add("DefaultValue", CommonUtilities.ConvertType<string>(parameter.DefaultValue));
            item.Strings.Add("DefaultMinValue", CommonUtilities.ConvertType<string>(parameter.DefaultMinValue));
            item.Strings.Add("DefaultMaxValue", CommonUtilities.ConvertType<string>(parameter.DefaultMaxValue));

            // Error keys are written before the null-state check, so they are sent even when the
            // value entries are not.
            GenerateErrorMessage(item, parameter);

            // A parameter in ParameterStateNull gets flags, units, defaults and error keys but no
            // Value, ServerMinValue or ServerMaxValue in any dictionary.
            if (parameter.State is ParameterStateNull)
            {
                return;
            }

            if (parameter.ParameterDataType == ParameterDataType.DoubleType)
            {
                if (item.Doubles == null)
                {
                    item.Doubles = new Dictionary<string, double>();
                }

                // The default is converted with SafeConvertType and reused as the second argument
                // when converting the instance value, while the limits and default limits go
                // through ConvertType.
                double tempDouble = CommonUtilities.SafeConvertType<double>(parameter.DefaultValue);
                item.Doubles.Add("DefaultValue", tempDouble);
                item.Doubles.Add("Value", CommonUtilities.SafeConvertType<double>(parameter.InstanceValue, tempDouble));
                item.Doubles.Add("ServerMinValue", CommonUtilities.ConvertType<double>(parameter.MinValue));
                item.Doubles.Add("ServerMaxValue", CommonUtilities.ConvertType<double>(parameter.MaxValue));

                item.Doubles.Add("DefaultMinValue", CommonUtilities.ConvertType<double>(parameter.DefaultMinValue));
                item.Doubles.Add("DefaultMaxValue", CommonUtilities.ConvertType<double>(parameter.DefaultMaxValue));
            }

            if (parameter.ParameterDataType == ParameterDataType.IntType)
            {
                if (item.Ints == null)
                {
                    item.Ints = new Dictionary<string, int>();
                }

                // Unlike the double branch, the int default is converted with ConvertType before
                // being reused as the second argument for the instance value.
                int tempInt = CommonUtilities.ConvertType<int>(parameter.DefaultValue);
                item.Ints.Add("DefaultValue", tempInt);
                item.Ints.Add("Value", CommonUtilities.SafeConvertType<int>(parameter.InstanceValue, tempInt));
                item.Ints.Add("ServerMinValue", CommonUtilities.ConvertType<int>(parameter.MinValue));
                item.Ints.Add("ServerMaxValue", CommonUtilities.ConvertType<int>(parameter.MaxValue));

                item.Ints.Add("DefaultMinValue", CommonUtilities.ConvertType<int>(parameter.DefaultMinValue));
                item.Ints.Add("DefaultMaxValue", CommonUtilities.ConvertType<int>(parameter.DefaultMaxValue));
            }

            // Text-like types put Value and limits in Strings, next to the DefaultValue text
            // already added above; a data type matched by none of the three branches gets no Value
            // entry.
            if (parameter.ParameterDataType == ParameterDataType.StringType 
                || parameter.ParameterDataType == ParameterDataType.FluidType
                || parameter.ParameterDataType == ParameterDataType.ListType)
            {
                item.Strings.Add("Value", CommonUtilities.ConvertType<string>(parameter.InstanceValue));
                item.Strings.Add("ServerMinValue", CommonUtilities.ConvertType<string>(parameter.MinValue));
                item.Strings.Add("ServerMaxValue", CommonUtilities.ConvertType<string>(parameter.MaxValue));
            }
        }

        /// <summary>
        /// ErrorsUpdated is added for every parameter; InputError and its fixed tooltip are added
        /// only when ErrorState reports an input error.
        /// </summary>
        private static void GenerateErrorMessage(ItemMsg message, Parameter parameter)
        {
            message.AddString("ErrorsUpdated", "Errors");

            if (parameter.ErrorState.HasInputError)
            {
                message.AddString("InputError", "InputError");
                message.AddString("InputErrorTooltip", "Please set or confirm this required value.");
            }
        }
    }
}
