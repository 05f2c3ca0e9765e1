/*
 * Copies values from property-name dictionaries onto an IVariable and reports how many recognized
 * keys were used. LoadBooleans and LoadDoubles walk their dictionary with a switch, while
 * LoadStrings probes fixed keys and then adds the counts of several helpers, so unknown keys are
 * ignored and never counted. A null dictionary yields 0. The static SessionService is shared
 * state: it must be set before a ServerDisplayUnits entry holding a unit name is loaded, because
 * that path sends a WorkInProgress update through it.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using Ixvoto.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using Newtonsoft.Json;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Utilities;

    /// <summary>
    /// This static class holds methods for Loading Variables
    /// </summary>
    public static class VariableLoadMethods
    { 
        /// <summary>
        /// Gets or sets the session service.
        /// </summary>
        /// <value>The session service.</value> 
        public static ICommunication SessionService { get; set; }

        /// <summary>
        /// Loads the booleans.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded values</returns>
        public static int LoadBooleans(IVariable variable, Dictionary<string, bool> dictionary)
        {
            // Counts recognized keys, not properties actually changed; for example {Fixed: true,
            // IsGlobal: false, Foo: true} returns 2.
            int loadCount = 0;
            // Only the dictionary is null-checked, so the variable must be non-null whenever a key
            // that assigns a property is present.
            if (dictionary != null)
            {
                foreach (string s in dictionary.Keys)
                {
                    bool value = dictionary[s];

                    switch (s)
                    {
                        // "Fixed" and "IsFavoriteOverridden" are counted but set nothing on the
                        // variable.
                        case "Fixed":
                            loadCount++;
                            break;
                        // Keys with the "Server" prefix map to properties without it, so
                        // ServerProcess sets Process.
                        case "ServerProcess":
                            variable.Process = value;
                            loadCount++;
                            break;
                        case "ServerFluidFlow":
                            variable.FluidFlow = value;
                            loadCount++;
                            break;
                        case "ServerDynamics":
                            variable.Dynamics = value;
                            loadCount++;
                            break;
                        case "ConnectToTopLevel":
                            variable.ConnectToTopLevel = value;
                            loadCount++;
                            break;
                        case "TotalizedVariable":
                            variable.TotalizedVariable = value;
                            loadCount++;
                            break;
                        case "IsSetByUser":
                            variable.IsSetByUser = value;
                            loadCount++;
                            break;
                        case "IsChangeRequired":
                            variable.IsChangeRequired = value;
                            loadCount++;
                            break;
                        case "IsFavoriteOverridden":
                            loadCount++;
                            break;
                        case "IsFavorite":
                            variable.IsFavorite = value;
                            loadCount++;
                            break;
                        case "IsGlobal":
                            variable.IsGlobal = value;
                            loadCount++;
                            break;
                        case "IsInvariant":
                            variable.IsInvariant = value;
                            loadCount++;
                            break;
                    }
                }
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the doubles.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded values</returns>
        public static int LoadDoubles(IVariable variable, Dictionary<string, double> dictionary)
        {
            int loadCount = 0;

            if (dictionary == null)
            {
                return loadCount;
            }

            // Keys are applied in the dictionary's enumeration order. When both Value and
            // DefaultValue are present, the comparison in LoadDoubleValue uses whatever
            // DefaultValue holds at that moment.
            foreach (string s in dictionary.Keys)
            {
                double value = dictionary[s];

                switch (s)
                {
                    // Value goes through LoadDoubleValue instead of a plain assignment, so
                    // UsingValue and the fluid type link are updated as well.
                    case "Value":
                        LoadDoubleValue(variable, value);
                        loadCount++;
                        break;
                    case "DefaultValue":
                        variable.DefaultValue = value;
                        loadCount++;
                        break;
                    case "MinValue":
                        variable.MinValue = value;
                        loadCount++;
                        break;
                    case "MaxValue":
                        variable.MaxValue = value;
                        loadCount++;
                        break;
                }
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the double value.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="value">The value.</param>
        private static void LoadDoubleValue(IVariable variable, double value)
        {
            variable.Value = value;
            // The flag is only changed for variables whose top object is outside the library
            // namespace and that are not already using their value. It is only ever switched on
            // here, never off.
            if (!variable.IsTopObjectLibraryNameSpace && !variable.UsingValue)
            {
                // [VALIDATION_CAUTION] We have to compare a double-type variable with a default_value,
                //                    which might not be correctly deserialized because of a precision of JSON float format
                if (Math.Abs(variable.Value - variable.DefaultValue) > 1e-30)
                {
                    // The 1e-30 threshold counts almost any difference. With Value 2.5 and
                    // DefaultValue 2.0 the gap is 0.5, so UsingValue becomes true; with equal
                    // values it stays false.
                    variable.UsingValue = true;
                }
            }

            // An explicit numeric value detaches the variable from any fluid type link variable.
            variable.FluidTypeLinkVariable = null;
        }
 
        /// <summary>
        /// Loads the strings.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded values</returns>
        public static int LoadStrings(IVariable variable, Dictionary<string, string> dictionary)
        {
            int loadCount = 0;

            if (dictionary == null)
            {
                return loadCount;
            }
            // Fixed keys are probed with TryGetValue, so the order of assignment is fixed
            // regardless of dictionary order: Precision, ServerVarType, Dimension, Group, then the
            // helpers below.
            string value;

            if (dictionary.TryGetValue("Precision", out value))
            {
                variable.Precision = value;
                loadCount++;
            }


            if (dictionary.TryGetValue("ServerVarType", out value))
            {
                // The "ServerVarType" key feeds the VarType property.
                variable.VarType = value;
                loadCount++;
            }

            if (dictionary.TryGetValue("Dimension", out value))
            {
                variable.Dimension = value;
                loadCount++;
            }

            if (dictionary.TryGetValue("Group", out value))
            {
                variable.Group = value;
                loadCount++;
            }
            
            // Each helper returns its own count and the counts are summed. The private helpers
            // rely on the null check above, while the two public switchable loaders repeat it
            // because they can be called on their own.
            loadCount += LoadStringsForViewProperties(variable, dictionary);

            loadCount += LoadOverrideDefaultValuesStrings(variable, dictionary);

            // The fluid-type-link strings are applied before the plain Value string. Both steps
            // may call SetInternalValue, and the link is assigned only after the first of those
            // calls.
            loadCount += LoadFluidTypeLinkVariableStrings(variable, dictionary);

            loadCount += LoadOverrideValuesStrings(variable, dictionary);

            loadCount += LoadSwitchableValuesForMinMax(variable, dictionary);

            loadCount += LoadSwitchableValuesForUnitsOfMeasure(variable, dictionary);

            return loadCount;
        }

        /// <summary>
        /// Loads the Switchable Values for Min/Max
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        /// the count of values loaded.
        /// </returns>
        public static int LoadSwitchableValuesForMinMax(IVariable variable, Dictionary<string, string> dictionary)
        {
            // Both arguments are checked here because this method is public and may be called
            // outside LoadStrings.
            int loadCount = 0; 
           
            if (dictionary == null || variable == null)
            {
                return loadCount;
            }

            foreach (KeyValuePair<string, string> entry in dictionary)
            {
                string key = entry.Key;
                string value = entry.Value;

                switch (key)
                {
                    case "MaximumValue":
                        // Each bound is parsed from its string, its fluid type link is cleared so
                        // the explicit value stands, and min/max are validated. With both keys
                        // present, validation runs twice, and the first run sees only one bound
                        // updated.
                        variable.MaximumValue.LoadFrom(value);
                        variable.FluidTypeLinkVariableMax = null;
                        variable.ValidateVariableMinMax();
                        loadCount++;
                        break;
                    case "MinimumValue":
                        variable.MinimumValue.LoadFrom(value);
                        variable.FluidTypeLinkVariableMin = null;
                        variable.ValidateVariableMinMax();
                        loadCount++;
                        break;
                }
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the Switchable Values for Units of Measure
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        /// the count of values loaded.
        /// </returns>
        public static int LoadSwitchableValuesForUnitsOfMeasure(IVariable variable, Dictionary<string, string> dictionary)
        {
            // At most 1 is returned, since a dictionary holds the ServerDisplayUnits key at most
            // once.
            int loadCount = 0;

            if (dictionary == null || variable == null)
            {
                return loadCount;
            }

            foreach (KeyValuePair<string, string> entry in dictionary)
            {
                string key = entry.Key;
                string value = entry.Value;

                if (key == "ServerDisplayUnits")
                {

                    // The two keywords only switch UseTheValue on the units of measure. Any other
                    // string, including an empty one, is taken as a display unit name.
                    if (value == "Track_Default")
                    {
                        variable.UnitsOfMeasure.UseTheValue = false;
                    }
                    else if (value == "Stop_Tracking_Default")
                    {
                        variable.UnitsOfMeasure.UseTheValue = true;
                    }
                    else
                    {
                        // This path requires the variable's owner to be an LmModelBase and
                        // SessionService to be set, because UpdateVariableRefDisplayUnit uses
                        // both.
                        variable.DisplayUnits = value;

                        // Notify the variable ref objects that the display unit has changed.
                        UpdateVariableRefDisplayUnit(variable);
                    }

                    loadCount++;
                }
            }

            return loadCount;
        }

        /// <summary>
        /// Notifies the variable ref display unit changed.
        /// </summary>
        /// <param name="variable">The variable.</param>
        private static void UpdateVariableRefDisplayUnit(IVariable variable)
        {
            // All matching references are gathered into one WorkInProgress, so a single update is
            // sent.
            var wip = new WorkInProgress();
            // The lookup below dereferences mod, so the owner must be an LmModelBase.
            LmModelBase mod = variable.Owner as LmModelBase;
            AssertUtilities.IsNotNull(mod);
            // Only graphical objects of the variable-ref item type are considered. They are
            // matched by their "Name" string value against the variable's flattened name.
            foreach (IGraphicalObject resultGO in mod.GraphicalObjectsDictionary.Values.Where(g => g.ItemType == SimObject.ItemTypes.GraphicalObjectVariableRef))
            {
                if (resultGO.GetSValue("Name") == variable.FlattenName())
                {
                    wip.AddDirtyItem(resultGO);
                }
            }

            // The update is sent even when no reference matched and the work item is empty.
            SessionService.SendUpdate(wip);
        }

        /// <summary>
        /// Loads the strings for properties related with a variable displayed on a variableView.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded variables</returns>
        private static int LoadStringsForViewProperties(IVariable variable, Dictionary<string, string> dictionary)
        {
            int loadCount = 0; 

            string value; 
            BadgeColor tcColor;
            // BadgeColor is counted only when the text parses as a member name or number of the
            // enum. Text that does not parse leaves the color unchanged and is not counted.
            if (dictionary.TryGetValue("BadgeColor", out value) && Enum.TryParse(value, out tcColor))
            {
                variable.BadgeColor = tcColor;
                loadCount++;
            }

            if (dictionary.TryGetValue("VarTooltip", out value))
            {
                variable.VarTooltip = value;
                loadCount++;
            }

            if (dictionary.TryGetValue("VarTypeStatusToolTip", out value))
            {
                variable.VarTypeStatusToolTip = value;
                loadCount++;
            }

            if (dictionary.TryGetValue("ProcessSpecificationLocked", out value))
            {
                // Unlike BadgeColor, the lock options are counted even when parsing fails, in
                // which case the property keeps its previous value.
                VariableSpecificationLockOptions procLocCode;
                if (Enum.TryParse(value, out procLocCode))
                {
                    variable.ProcessSpecificationLocked = procLocCode;
                }

                loadCount++;
            }

            if (dictionary.TryGetValue("FluidFlowSpecificationLocked", out value))
            {
                VariableSpecificationLockOptions ffSpecLocCode;
                if (Enum.TryParse(value, out ffSpecLocCode))
                {
                    variable.FluidFlowSpecificationLocked = ffSpecLocCode;
                }

                loadCount++;
            }

            if (dictionary.TryGetValue("DynamicsSpecificationLocked", out value))
            {
                VariableSpecificationLockOptions dynSpecLocCode;
                if (Enum.TryParse(value, out dynSpecLocCode))
                {
                    variable.DynamicsSpecificationLocked = dynSpecLocCode;
                }

                loadCount++;
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the override default values strings.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded variables</returns>
        private static int LoadOverrideDefaultValuesStrings(IVariable variable, Dictionary<string, string> dictionary)
        {
            int loadCount = 0;

            string value;
            // A blank string resets the default through SetInternalDefaultValue. A non-blank
            // string is counted but ignored here, because numeric defaults arrive through
            // LoadDoubles.
            if (dictionary.TryGetValue("DefaultValue", out value))
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    variable.SetInternalDefaultValue();
                }
                loadCount++;
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the fluid type link variable strings.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>The number of loaded variables</returns>
        private static int LoadFluidTypeLinkVariableStrings(IVariable variable, Dictionary<string, string> dictionary)
        {
            int loadCount = 0;

            string value;
            if (dictionary.TryGetValue("FluidTypeLinkVariable", out value))
            {
                // A non-blank link name first sets the internal value and then stores the link. A
                // blank one is counted but leaves the existing link in place.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    variable.SetInternalValue();
                    variable.FluidTypeLinkVariable = value;
                }

                loadCount++;
            }

            // The min and max link names are stored exactly as given, including empty or null
            // strings.
            if (dictionary.TryGetValue("FluidTypeLinkVariableMin", out value))
            {
                variable.FluidTypeLinkVariableMin = value;
                loadCount++;
            }

            if (dictionary.TryGetValue("FluidTypeLinkVariableMax", out value))
            {
                variable.FluidTypeLinkVariableMax = value;
                loadCount++;
            }

            return loadCount;
        }

        /// <summary>
        /// Loads the values declared in a string.
        /// </summary>
        /// <param name="variable">The variable.</param>
        /// <param name="dictionary">The dictionary.</param>
        /// <returns>
        /// The number of values in the dictionaryand that have a
        /// matching variable.
        /// </returns>
        private static int LoadOverrideValuesStrings(IVariable variable, Dictionary<string, string> dictionary)
        {
            int loadCount = 0;

            string value;
            // A blank Value string resets the value through SetInternalValue. A non-blank string
            // is counted but has no effect, since numeric values come through LoadDoubles.
            if (dictionary.TryGetValue("Value", out value))
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    variable.SetInternalValue();
                }

                loadCount++;
            }

            return loadCount;
        }
    }
}
