/*
 * Converts simulation variables to and from XML. On export, AssembleSimulationXmlMsg writes a full
 * description of one variable: name, description, type, unit, per-mode Specified flags with spec
 * sets, value, min, max and favorite. AssembleVariableXmlMsg instead writes only what differs from
 * the defaults: an array-wide element at index 0, then one element per overridden scalar or array
 * entry, with the name qualified by a cached submodel path. Both export paths share the helpers
 * for Specified elements, unit conversion and override tests, so a change there affects both.
 * Import reads an array entry's Specified and Value elements back, applying Specified first and
 * then the value. The two sides use the same encoding: an empty Specified means true, a missing
 * Mode means the current mode, a missing IsSetByUser means true and a missing SpecSet means 0.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.SpecSet;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Variables
{
    /// <summary>
    /// The helpers take the Variable by ref. The extension uses "this ref", so Variable is a
    /// struct, and passing it by ref lets each helper read the caller's instance without copying
    /// it.
    /// </summary>
    public static class VariableImportExportMethods
    {
        /// <summary>
        /// Builds the complete XML for one variable in a simulation export, or returns null when
        /// the variable must be left out, so callers must check for null. The caller's extra
        /// elements become the first children. They are followed by Name, Description, Type, UOM,
        /// the per-mode Specified elements with an optional IsSetByUser, then Value, Min, Max and
        /// finally Favorite.
        /// </summary>
        public static XElement AssembleSimulationXmlMsg(
            this ref Variable variable,
            XNamespace ns,
            ISimulationInternal sim,
            int arrayIndex,
            params XElement[] elements)
        {
            bool isSimulationTimeVariable = false;

            // The flag is set for any variable named "t" that passes validation. It drops that
            // variable's Type element, and also its Description when that is "Simulation Time". A
            // "t" with any other description always passes validation.
            if (variable.Name == "t")
            {
                // Null tells the caller to skip a simulation-time "t" that has no exported value
                // and neither its min nor its max use flag set.
                if (!ValidateSimulationTimeVariable(ref variable, sim))
                {
                    return null;
                }

                isSimulationTimeVariable = true;
            }

            // Variables the main flowsheet reports as system variables are dropped whatever their
            // state. This runs after the "t" check, so a system "t" is dropped as well.
            if (sim.MainIFlowsheet.IsSystemVariable(variable.ObjectId))
            {
                return null;
            }

            // The null content argument adds nothing, so the caller's elements become the first
            // children, ahead of everything appended below.
            XElement element = new XElement(ns + variable.ItemTypeString, null, elements);
            AssembleVariableGenericProperties(ns, ref variable, element, isSimulationTimeVariable);
            AssembleVariableTypeAndUom(ns, ref variable, isSimulationTimeVariable, element);
            // Specified elements come before Value, Min and Max. The IsSetByUser test inside reads
            // the element's text at this point, which already includes any Name, Description and
            // Type text added above.
            AssembleVariableSpecificationsAndValues(ref variable, ns, element, sim, arrayIndex);
            AssembleFavoriteOverridden(ref variable, ns, element);
            return element;
        }

        /// <summary>
        /// Writes the overrides of one variable entry into xElementContainer, for a model or a
        /// submodel, and is called once per array index. cachedSubmodelFullName is only computed
        /// when it is null or empty, so a value left over from another model would be reused as is.
        /// </summary>
        public static void AssembleVariableXmlMsg(
            ref Variable variableInstance,
            IModelBase model,
            bool isSubmodel,
            XNamespace ns,
            int arrayIndex,
            ref string cachedSubmodelFullName,
            in string topModelName,
            XElement xElementContainer,
            ISimulationInternal sim)
        {
            // array variables, special call for array var properties
            if (arrayIndex == 0 && !variableInstance.IsScalar)
            {
                // The array-wide element is written once, on index 0, before the per-entry
                // element, so in the container it comes ahead of entry 0.
                AssembleVariableArrayProperties(ns, ref variableInstance, xElementContainer, model, isSubmodel, ref cachedSubmodelFullName, topModelName, sim);
            }

            // Validate if the instance is overridden for ANY property.
            if (ValidateInstanceOverriddenNew(ref variableInstance, sim.CurrentSimulationMode, arrayIndex))
            {
                XElement element = new XElement(ns + variableInstance.ItemTypeString, null);

                // the value of variable name
                string variableName = variableInstance.Name;
                // check if the variable is array
                if (!variableInstance.IsScalar)
                {
                    // Array entries are named by VariableSvc.GetElementName for this index, while
                    // the array-wide element uses the bare variable name.
                    variableName = VariableSvc.GetElementName(ref variableInstance, null, arrayIndex);
                }

                if (isSubmodel)
                {
                    // Submodel variables are written with the submodel path relative to the top
                    // model, joined to the variable name by a dot.
                    GetSubmodelFullName(model, ref cachedSubmodelFullName, topModelName);
                    element.Add(new XElement(ns + "Name", cachedSubmodelFullName + '.' + variableName));
                }
                else
                {
                    element.Add(new XElement(ns + "Name", variableName));
                }

                // For arrays, a user-chosen unit is written only once, on the array-wide element,
                // so entries carry no UOM.
                if (variableInstance.IsUomSetByUser && variableInstance.IsScalar)
                {
                    element.Add(new XElement(ns + "UOM", variableInstance.DisplayUnits));
                }

                // Value is written for this index, but Min and Max only for scalars, because array
                // bounds go on the array-wide element.
                AssembleValueMinMaxOverridden(ref variableInstance, ns, element, sim.CurrentSimulationMode, arrayIndex);
                AssembleIsSpecifiedOverridden(ref variableInstance, ns, element, arrayIndex, sim);
                // Favorite applies to the whole array, so for arrays it is written only on the
                // array-wide element.
                if (variableInstance.IsScalar)
                {
                    AssembleFavoriteOverridden(ref variableInstance, ns, element);
                }
                // Adds an empty IsTrackingGlobalOff marker when that flag is set, for scalars and
                // array entries alike.
                GetTrackingGlobalOverridden(ref variableInstance, ns, element);

                // more than the "Name" element was added
                if (element.Elements().Count() > 1)
                {
                    // ValidateInstanceOverriddenNew can return true for an array entry because of
                    // a UOM, Min, Max or Favorite override, but those are written only on the
                    // array-wide element. That would leave an element holding just Name, which
                    // this count check keeps out.
                    xElementContainer.Add(element);
                }
            }
        }

        /// <summary>
        /// Fills the cache once from the model's full submodel name, dropping the top model name
        /// and the one separator character after it. For example, "Top.Sub1.Sub2" with topModelName
        /// "Top" gives Substring(4), which is "Sub1.Sub2". Once the cache is non-empty the model
        /// argument is ignored. The full name must be longer than topModelName, or Substring
        /// throws.
        /// </summary>
        private static void GetSubmodelFullName(IModelBase model, ref string cachedSubmodelFullName, in string topModelName)
        {
            if (String.IsNullOrEmpty(cachedSubmodelFullName))
            {
                cachedSubmodelFullName = model.GetSubmodelFullName().Substring(topModelName.Length + 1);
            }
        }

        /// <summary>
        /// Writes UOM with the display unit only when the user chose the unit. Both the full export
        /// and the array-wide element use this.
        /// </summary>
        public static void AssembleVariableUomProperty(XNamespace ns, ref Variable variable, XElement element)
        {
            if (variable.IsUomSetByUser)
            {
                element.Add(new XElement(ns + "UOM", variable.DisplayUnits));
            }
        }

        /// <summary>
        /// Writes the array-wide element, named with the bare variable name. It holds settings that
        /// apply to every entry: UOM, Min, Max, Favorite, and Specified elements for modes whose
        /// override covers all entries.
        /// </summary>
        private static void AssembleVariableArrayProperties(
                                XNamespace ns,
                                ref Variable variable,
                                XElement xElementContainer,
                                IModelBase model,
                                bool isSubmodel,
                                ref string cachedSubmodelFullName,
                                in string topModelName,
                                ISimulationInternal sim)
        {
            // This test mirrors the helpers called below. This method does not check the child
            // count, so without the early return an element holding only Name would be added.
            if (!variable.IsUomSetByUser && !IsMinValueOverridden(ref variable) && !IsMaxValueOverridden(ref variable) && !variable.IsFavoriteOverridden &&
                !variable.IsSpecifiedOvDirAllArrayElements(SimulationMode.Process) &&
                !variable.IsSpecifiedOvDirAllArrayElements(SimulationMode.FluidFlow) && !variable.IsSpecifiedOvDirAllArrayElements(SimulationMode.Dynamics))
            {
                return;
            }

            XElement element = new XElement(ns + variable.ItemTypeString, null);
            if (isSubmodel)
            {
                GetSubmodelFullName(model, ref cachedSubmodelFullName, topModelName);
                element.Add(new XElement(ns + "Name", cachedSubmodelFullName + '.' + variable.Name));
            }
            else
            {
                element.Add(new XElement(ns + "Name", variable.Name));
            }

            AssembleVariableUomProperty(ns, ref variable, element);
            AssembleMinValueOverridden(ref variable, ns, element);
            AssembleMaxValueOverridden(ref variable, ns, element);
            AssembleFavoriteOverridden(ref variable, ns, element);
            AssembleIsSpecifiedOverridden(ref variable, ns, element, sim);
            xElementContainer.Add(element);
        }

        public static void AssembleVariableNameProperty(XNamespace ns, ref Variable variable, XElement element)
        {
            if (!String.IsNullOrEmpty(variable.Name))
            {
                XElement xElement = new XElement(ns + "Name", variable.Name);
                element.Add(xElement);
            }
        }

        private static void AssembleVariableTypeAndUom(XNamespace ns, ref Variable variable, bool isSimulationTimeVariable, XElement element)
        {
            AssembleVariableTypeProperty(ns, ref variable, isSimulationTimeVariable, element);
            AssembleVariableUomProperty(ns, ref variable, element);
        }

        private static void AssembleVariableTypeProperty(XNamespace ns, ref Variable variable, bool isSimulationTimeVariable, XElement element)
        {
            if (variable.VarType != null && !isSimulationTimeVariable)
            {
                VariableType varType = SystemVariableTypes.GetVariableTypeObject(variable.VarType);
                if (varType != null)
                {
                    string variableType = varType.DisplayName;
                    XElement xElement = new XElement(ns + "Type", variableType);
                    element.Add(xElement);
                }
            }
        }

        /// <summary>
        /// A favorite override is written as an empty Favorite element when IsFavorite is true, and
        /// as &lt;Favorite&gt;false&lt;/Favorite&gt; when it is false.
        /// </summary>
        private static void AssembleFavoriteOverridden(ref Variable instanceVariable, XNamespace ns, XElement element)
        {
            AssertUtilities.IsNotNull(instanceVariable);
            if (instanceVariable.IsFavoriteOverridden)
            {
                element.Add(instanceVariable.IsFavorite ? new XElement(ns + "Favorite"): new XElement(ns + "Favorite", instanceVariable.IsFavorite));
            }
        }

        /// <summary>
        /// Variant used by the full export and the array-wide element. Scalars test each mode's
        /// specified override, while arrays pass a mode only when its override covers all entries.
        /// One Specified element is written per passing mode, using the helpers' default index 0.
        /// </summary>
        private static void AssembleIsSpecifiedOverridden(ref Variable instanceVariable, XNamespace ns, XElement varXElement, ISimulationInternal sim)
        {
            // in case of NULL element
            if (instanceVariable.IsArrayVariableWithNoElements)
            {
                return;
            }

            // Despite its name, this flag records whether any Specified element was written, for
            // scalars as well as arrays. When none was written, no IsSetByUser is added.
            var isSpecifiedAllArrayElements = false;
            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.Process) : instanceVariable.IsSpecifiedOvDirAllArrayElements(SimulationMode.Process))
            {
                GetSpecifiedValueForProcessMode(ref instanceVariable, ns, varXElement, sim);
                isSpecifiedAllArrayElements = true;
            }
            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.FluidFlow) : instanceVariable.IsSpecifiedOvDirAllArrayElements(SimulationMode.FluidFlow))
            {
                GetSpecifiedValueForFluidFlowMode(ref instanceVariable, ns, varXElement, sim);
                isSpecifiedAllArrayElements = true;
            }
            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.Dynamics) : instanceVariable.IsSpecifiedOvDirAllArrayElements(SimulationMode.Dynamics))
            {
                GetSpecifiedValueForDynamicsMode(ref instanceVariable, ns, varXElement, sim);
                isSpecifiedAllArrayElements = true;
            }
            if (!isSpecifiedAllArrayElements)
            {
                return;
            }

            // IsSetByUser is written only as false, since import treats a missing element as true.
            // XElement.Value is the concatenated text of all descendants, so any text already
            // present, such as Name or a false Specified, satisfies the text test.
            if (instanceVariable.IsSpecifiedInMode(sim.CurrentSimulationMode) &&
                !string.IsNullOrEmpty(varXElement.Value) && !instanceVariable.IsSetByUser)
            {
                varXElement.Add(new XElement(ns + "IsSetByUser", false));
            }
        }

        /// <summary>
        /// Per-entry variant. Arrays test only the override of this index, and IsSetByUser is never
        /// written for array entries.
        /// </summary>
        private static void AssembleIsSpecifiedOverridden(ref Variable instanceVariable, XNamespace ns, XElement varXElement, int arrayIndex, ISimulationInternal sim)
        {
            // in case of NULL element
            if (instanceVariable.IsArrayVariableWithNoElements)
            {
                return;
            }

            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.Process) : instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.Process, arrayIndex))
            {
                GetSpecifiedValueForProcessMode(ref instanceVariable, ns, varXElement, sim, arrayIndex);
            }
            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.FluidFlow) : instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.FluidFlow, arrayIndex))
            {
                GetSpecifiedValueForFluidFlowMode(ref instanceVariable, ns, varXElement, sim, arrayIndex);
            }
            if (instanceVariable.IsScalar ? instanceVariable.IsSpecifiedOvDir(SimulationMode.Dynamics) : instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.Dynamics, arrayIndex))
            {
                GetSpecifiedValueForDynamicsMode(ref instanceVariable, ns, varXElement, sim, arrayIndex);
            }

            if (instanceVariable.IsScalar && instanceVariable.IsSpecifiedInMode(sim.CurrentSimulationMode) &&
                !string.IsNullOrEmpty(varXElement.Value) && !instanceVariable.IsSetByUser)
            {
                varXElement.Add(new XElement(ns + "IsSetByUser", false));
            }
        }

        /// <summary>
        /// Encodes the Dynamics specified flag. In the current mode, an empty Specified means true
        /// and &lt;Specified&gt;false&lt;/Specified&gt; means false, with no Mode attribute. In any
        /// other mode the flag is written as text with Mode="Dynamics". LoadFromXmlSpecified
        /// decodes both forms.
        /// </summary>
        private static void GetSpecifiedValueForDynamicsMode(ref Variable instanceVariable, XNamespace ns, XElement varXElement, ISimulationInternal sim, int arrayIndex = 0)
        {
            XElement variableXElement;
            bool isSpecified = instanceVariable.IsSpecifiedInMode(SimulationMode.Dynamics, arrayIndex);

            if (sim.CurrentSimulationMode == SimulationMode.Dynamics)
            {
                variableXElement = isSpecified ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false);
            }
            else
            {
                variableXElement = new XElement(ns + "Specified", isSpecified);
                variableXElement.Add(new XAttribute("Mode", SimulationMode.Dynamics.ToString()));
            }

            AddSpecSetAttributeForVariable(variableXElement, SimulationMode.Dynamics, instanceVariable.ObjectId, arrayIndex, sim,
                instanceVariable.IsSpecifiedOverriddenInMode(SimulationMode.Dynamics), instanceVariable.IsScalar);

            varXElement.Add(variableXElement);
        }

        /// <summary>
        /// Uses the same encoding as the Dynamics helper, for FluidFlow. The array-wide caller gets
        /// the default index 0.
        /// </summary>
        private static void GetSpecifiedValueForFluidFlowMode(ref Variable instanceVariable, XNamespace ns, XElement varXElement, ISimulationInternal sim,
                                                                int arrayIndex = 0)
        {
            XElement variableXElement;
            bool isSpecified = instanceVariable.IsSpecifiedInMode(SimulationMode.FluidFlow, arrayIndex);

            if (sim.CurrentSimulationMode == SimulationMode.FluidFlow)
            {
                variableXElement = isSpecified ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false);
            }
            else
            {
                variableXElement = new XElement(ns + "Specified", isSpecified);
                variableXElement.Add(new XAttribute("Mode", SimulationMode.FluidFlow.ToString()));
            }

            AddSpecSetAttributeForVariable(variableXElement, SimulationMode.FluidFlow, instanceVariable.ObjectId, arrayIndex, sim,
                instanceVariable.IsSpecifiedOverriddenInMode(SimulationMode.FluidFlow), instanceVariable.IsScalar);

            varXElement.Add(variableXElement);
        }

        /// <summary>
        /// Uses the same encoding as the Dynamics helper, for Process. The if/else here picks the
        /// same two forms as the conditional expression in the other two helpers.
        /// </summary>
        private static void GetSpecifiedValueForProcessMode(ref Variable instanceVariable, XNamespace ns, XElement varXElement, ISimulationInternal sim, int arrayIndex = 0)
        {
            XElement variableXElement;

            bool isSpecified = instanceVariable.IsSpecifiedInMode(SimulationMode.Process, arrayIndex);

            if (sim.CurrentSimulationMode == SimulationMode.Process)
            {
                if (isSpecified)
                {
                    variableXElement = new XElement(ns + "Specified");
                }
                else
                {
                    variableXElement = new XElement(ns + "Specified", false);
                }
            }
            else
            {
                variableXElement = new XElement(ns + "Specified", isSpecified);
                variableXElement.Add(new XAttribute("Mode", SimulationMode.Process.ToString()));
            }

            AddSpecSetAttributeForVariable(variableXElement, SimulationMode.Process, instanceVariable.ObjectId, arrayIndex, sim,
                instanceVariable.IsSpecifiedOverriddenInMode(SimulationMode.Process), instanceVariable.IsScalar);

            varXElement.Add(variableXElement);
        }

        /// <summary>
        /// Asks the main flowsheet's spec set manager which spec set holds the variable in this
        /// mode and for this entry. The number is added as a SpecSet attribute only when it is
        /// positive, and import reads a missing attribute as 0.
        /// </summary>
        private static void AddSpecSetAttributeForVariable(XContainer xmlSpecified, SimulationMode mode,
                                                            long variableObjID, int arrayIndex, ISimulationInternal sim, bool isSpecifiedOverridden, bool isScalar)
        {
            // sim is cast to ISimulation to reach MainFlowsheet, which is cast to IModelInstance.
            // Either cast throws InvalidCastException if the object does not implement that
            // interface.
            var specManager = ModelExtensionHelper.GetSpecSetManager((IModelInstance)((ISimulation)sim).MainFlowsheet);
            int specSet = specManager.GetSpecSetForVariable(variableObjID, mode, isSpecifiedOverridden, isScalar, arrayIndex);

            if (specSet > 0)
            {
                xmlSpecified.Add(new XAttribute("SpecSet", specSet));
            }
            
        }

        /// <summary>
        /// Values for the full export. The export test uses arrayIndex, but the written Value comes
        /// from the Value property. Min and Max follow when overridden, and all three pass through
        /// GetConvertedValue.
        /// </summary>
        private static void GetVariableValues(ref Variable instanceVariable, XNamespace ns, XElement element, ISimulationInternal sim, int arrayIndex)
        {
            if (ExportVariableValueNew(ref instanceVariable, sim.CurrentSimulationMode, arrayIndex))
            {
                double returnValue = GetConvertedValue(ref instanceVariable, instanceVariable.Value, true);
                element.Add(new XElement(ns + "Value", returnValue));
            }

            if (IsMinValueOverridden(ref instanceVariable))
            {
                double returnValue = GetConvertedValue(ref instanceVariable, instanceVariable.MinValue, false);
                element.Add(new XElement(ns + "Min", returnValue));
            }

            if (IsMaxValueOverridden(ref instanceVariable))
            {
                double returnValue = GetConvertedValue(ref instanceVariable, instanceVariable.MaxValue, false);
                element.Add(new XElement(ns + "Max", returnValue));
            }
        }

        /// <summary>
        /// Per-entry values. Value uses the element at arrayIndex and is left unconverted for
        /// arrays, because GetConvertedValue converts only array bounds. Min and Max are written
        /// here only for scalars.
        /// </summary>
        private static void AssembleValueMinMaxOverridden(
            ref Variable instanceVariable, 
            XNamespace ns, 
            XElement element, 
            SimulationMode currentSimulationMode, 
            int arrayIndex)
        {
            if (ExportVariableValueNew(ref instanceVariable, currentSimulationMode, arrayIndex))
            {
                double value = instanceVariable.GetValue(arrayIndex);
                double returnValue = GetConvertedValue(ref instanceVariable, value, true);
                element.Add(new XElement(ns + "Value", returnValue));
            }

            if (instanceVariable.IsScalar)
            {
                AssembleMinValueOverridden(ref instanceVariable, ns, element);
                AssembleMaxValueOverridden(ref instanceVariable, ns, element);
            }
        }

        private static void AssembleMaxValueOverridden(ref Variable instanceVariable, XNamespace ns, XElement element)
        {
            if (IsMaxValueOverridden(ref instanceVariable))
            {
                double returnValue = GetConvertedValue(ref instanceVariable, instanceVariable.MaxValue, false);
                element.Add(new XElement(ns + "Max", returnValue));
            }
        }

        private static void AssembleMinValueOverridden(ref Variable instanceVariable, XNamespace ns, XElement element)
        {
            if (IsMinValueOverridden(ref instanceVariable))
            {
                double returnValue = GetConvertedValue(ref instanceVariable, instanceVariable.MinValue, false);
                element.Add(new XElement(ns + "Min", returnValue));
            }
        }

        /// <summary>
        /// Calls UomConverter.Convert with the display unit, the internal unit and the variable
        /// type, but only when the user chose a unit that differs from the internal one. Scalars
        /// convert value, Min and Max. Arrays convert only Min and Max, where isValue is false. For
        /// example, an array with a differing user unit and isValue true gets its value back
        /// unchanged.
        /// </summary>
        private static double GetConvertedValue(ref Variable instanceVariable, double value, bool isValue)
        {
            double convertedValue = value;

            if (instanceVariable.IsUomSetByUser && instanceVariable.DisplayUnits != instanceVariable.InternalUnit)
            {
                // The condition reduces to IsScalar || !isValue.
                if (instanceVariable.IsScalar || (!instanceVariable.IsScalar && !isValue))
                {
                    convertedValue = UomConverter.Convert(instanceVariable.DisplayUnits, instanceVariable.InternalUnit, convertedValue, instanceVariable.VarType);
                }
            }

            return convertedValue;
        }

        private static void GetTrackingGlobalOverridden(ref Variable instanceVariable, XNamespace ns, XElement element)
        {
            if (IsTrackingGlobalOverridden(ref instanceVariable))
            {
                element.Add(new XElement(ns + "IsTrackingGlobalOff"));
            }
        }

        /// <summary>
        /// Min counts as overridden only when its use flag is on and it differs from its default by
        /// more than 1E-10. For example, MinValue 5.0 against MinDefault 5.0 + 1E-12 differs by
        /// 1E-12, so it is not written.
        /// </summary>
        private static bool IsMinValueOverridden(ref Variable instanceVariable)
        {
            return instanceVariable.MinUseTheValue && (Math.Abs(instanceVariable.MinValue - instanceVariable.MinDefault) > 1E-10);
        }

        /// <summary>
        /// Max uses the same use flag and 1E-10 tolerance test as Min.
        /// </summary>
        private static bool IsMaxValueOverridden(ref Variable instanceVariable)
        {
            return instanceVariable.MaxUseTheValue && (Math.Abs(instanceVariable.MaxValue - instanceVariable.MaxDefault) > 1E-10);
        }

        private static bool IsFavoriteOverridden(ref Variable instanceVariable)
        {
            return instanceVariable.IsFavoriteOverridden;
        }

        private static bool IsTrackingGlobalOverridden(ref Variable instanceVariable)
        {
            return instanceVariable.IsTrackingGlobalOff;
        }

        /// <summary>
        /// A value is exported only for an entry specified in the given mode. It is exported
        /// whenever the user set it, and otherwise only when it differs from VariableSvc's default
        /// for that entry. double.Equals is exact, so any difference counts, and two NaN values
        /// compare equal.
        /// </summary>
        private static bool ExportVariableValueNew(
            ref Variable instanceVariable,
            SimulationMode simulationMode,
            int arrayIndex)
        {
            if (instanceVariable.IsSpecifiedInMode(simulationMode, arrayIndex))
            {
                if (!instanceVariable.GetIsSetByUser(arrayIndex))
                {
                    return !instanceVariable.GetValue(
                            arrayIndex).Equals(VariableSvc.GetDefaultValue(in instanceVariable, arrayIndex));
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the entry has any state worth exporting: an exported value, a user
        /// unit, a min, max, favorite or tracking override, or a specified override in any mode.
        /// The checks run in that order and stop at the first hit.
        /// </summary>
        private static bool ValidateInstanceOverriddenNew(ref Variable instanceVariable, SimulationMode currentSimulationMode, int arrayIndex)
        {
            if (ExportVariableValueNew(
                ref instanceVariable,
                currentSimulationMode,
                arrayIndex))
            {
                return true;
            }

            if (instanceVariable.IsUomSetByUser)
            {
                return true;
            }

            if (IsMinValueOverridden(ref instanceVariable) ||
                IsMaxValueOverridden(ref instanceVariable) ||
                IsFavoriteOverridden(ref instanceVariable) ||
                IsTrackingGlobalOverridden(ref instanceVariable))
            {
                return true;
            }

            return IsSpecifiedOverriddenInVariableNew(ref instanceVariable, arrayIndex);
        }

        /// <summary>
        /// Scalars check the override per mode, while arrays check it for this index only.
        /// </summary>
        private static bool IsSpecifiedOverriddenInVariableNew(ref Variable instanceVariable, int arrayIndex)
        {
            if (instanceVariable.IsScalar)
            {
                return instanceVariable.IsSpecifiedOvDir(SimulationMode.Process) ||
                       instanceVariable.IsSpecifiedOvDir(SimulationMode.FluidFlow) ||
                       instanceVariable.IsSpecifiedOvDir(SimulationMode.Dynamics);
            }

            return instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.Process, arrayIndex) ||
                   instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.FluidFlow, arrayIndex) ||
                   instanceVariable.IsSpecifiedOvDirOnArrayElement(SimulationMode.Dynamics, arrayIndex);
        }

        /// <summary>
        /// Adds Name only when it is non-empty, then Description under the rule below.
        /// </summary>
        private static void AssembleVariableGenericProperties(XNamespace ns, ref Variable variable, XElement element, bool isSimulationTimeVariable)
        {
            AssembleVariableNameProperty(ns, ref variable, element);
            if (!String.IsNullOrEmpty(variable.Description))
            {
                // Only the "t" variable whose text is exactly "Simulation Time" loses its
                // Description; other descriptions of "t" are kept. String.Format without
                // placeholders returns the literal text.
                if (!isSimulationTimeVariable || !variable.Description.Equals(String.Format(System.Globalization.CultureInfo.InvariantCulture, "Simulation Time")))
                {
                    XElement xElement = new XElement(ns + "Description", variable.Description);
                    element.Add(xElement);
                }
            }
        }

        /// <summary>
        /// Decides whether the "t" variable is exported. A "t" whose description is not exactly
        /// "Simulation Time" always is. The simulation-time "t" is exported only when its index-0
        /// value would be exported in the current mode, or when its MinUseTheValue or
        /// MaxUseTheValue flag is set. Unlike IsMinValueOverridden, those flags count even when the
        /// value equals the default.
        /// </summary>
        private static bool ValidateSimulationTimeVariable(ref Variable variable, ISimulationInternal sim)
        {
            if (variable.Description != String.Format(System.Globalization.CultureInfo.InvariantCulture, "Simulation Time"))
            {
                return true;
            }

            if (ExportVariableValueNew(ref variable, sim.CurrentSimulationMode, 0))
            {
                return true;
            }

            if (variable.MaxUseTheValue)
            {
                return true;
            }

            if (variable.MinUseTheValue)
            {
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Specified elements, with an optional IsSetByUser, are written before Value, Min and Max.
        /// This sets the child order and means the IsSetByUser text test sees only what came before
        /// it.
        /// </summary>
        internal static void AssembleVariableSpecificationsAndValues(
            ref Variable variable,
            XNamespace ns,
            XElement element,
            ISimulationInternal sim,
            int arrayIndex)
        {
            AssembleIsSpecifiedOverridden(ref variable, ns, element, sim);
            GetVariableValues(ref variable, ns, element, sim, arrayIndex);
        }

        /// <summary>
        /// Reads an optional Value and IsSetByUser from an array entry's XML and updates varData in
        /// the given mode. A missing IsSetByUser counts as true, matching the export, which writes
        /// only false. A missing Value leaves varData untouched. The XElement casts throw
        /// FormatException on text that is not a number or a boolean.
        /// </summary>
        private static void LoadFromXmlArrayVarDataValue(XContainer container, XNamespace ns, IVariableData varData, IVariableInstance variable, SimulationMode simulationMode)
        {
            var value = (double?)container.Element(ns + "Value");
            var isSetByUserXmlElement = container.Element(ns + "IsSetByUser");
            var isSetByUser = isSetByUserXmlElement == null || (bool)isSetByUserXmlElement;

            if (value != null)
            {
                varData.UpdateValue((double)value, isSetByUser, simulationMode);
            }
        }

        /// <summary>
        /// Same as the reader above, for variables without a VarType. A present Value also marks
        /// varData specified through ISolnVariableData before the update, so varData must implement
        /// that interface or the cast throws.
        /// </summary>
        private static void LoadFromXmlArrayVarDataValueWithoutVarType(XContainer container, XNamespace ns, IVariableData varData, SimulationMode simulationMode)
        {
            var value = (double?)container.Element(ns + "Value");
            var isSetByUserXmlElement = container.Element(ns + "IsSetByUser");
            var isSetByUser = isSetByUserXmlElement == null || (bool)isSetByUserXmlElement;

            if (value != null)
            {
                ((ISolnVariableData)varData).IsSpecified = true;
                varData.UpdateValue((double)value, isSetByUser, simulationMode);
            }
        }

        /// <summary>
        /// Applies one array entry's XML element: every Specified child first, then its Value,
        /// using the reader chosen by whether the variable has a VarType. simulation must also
        /// implement ISimulationInternal.
        /// </summary>
        public static void LoadValuesSpecForArrayVariables(XNamespace ns, XContainer element, IVariableInstance variable,
                                            IVariableData varData, ISimulation simulation)
        {
            // this has to be done before setting the value.
            foreach (var xmlSpecified in element.Elements(ns + "Specified"))
            {
                LoadFromXmlSpecified(xmlSpecified, variable, varData, simulation);
            }

            if (variable.VarType != null)
            {
                LoadFromXmlArrayVarDataValue(element, ns, varData, variable, ((ISimulationInternal)simulation).CurrentSimulationMode);
            }
            else
            {
                LoadFromXmlArrayVarDataValueWithoutVarType(element, ns, varData, ((ISimulationInternal)simulation).CurrentSimulationMode);
            }
        }

        /// <summary>
        /// Decodes one Specified element. Mode picks the mode and defaults to the current one when
        /// absent or empty. Empty text means true, and other text is cast to bool. For the three
        /// known modes it then records the spec set for this array entry.
        /// </summary>
        private static void LoadFromXmlSpecified(XElement xmlSpecified, IVariableInstance variable, IVariableData varData, ISimulation simulation)
        {
            var specifiedMode = (string)xmlSpecified.Attribute("Mode");

            if (String.IsNullOrEmpty(specifiedMode))
            {
                // Using the current mode's name lets the switch below match the unmarked form that
                // the export helpers write for the current mode.
                specifiedMode = ((ISimulationInternal)simulation).CurrentSimulationMode.ToString();
            }

            switch (specifiedMode)
            {
                case "Process":
                    if (string.IsNullOrEmpty(xmlSpecified.Value))
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.Process, true, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    else
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.Process, (bool)xmlSpecified, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    break;
                case "FluidFlow":
                    if (string.IsNullOrEmpty(xmlSpecified.Value))
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, true, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    else
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.FluidFlow, (bool)xmlSpecified, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    break;
                case "Dynamics":
                    if (string.IsNullOrEmpty(xmlSpecified.Value))
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, true, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    else
                    {
                        variable.UpdateIsSpecifiedInMode(SimulationMode.Dynamics, (bool)xmlSpecified, varData.ComponentName, (ISimulationInternal)simulation);
                    }
                    break;
                // A Mode naming none of the three modes returns here, before the spec set load
                // below, which needs a valid mode name.
                default:
                    LoadFromXmlSpecifiedForBackwardCompatibility(xmlSpecified, variable);
                    return;
            }

            // first, get spec set information.
            var xmlSpecSet = xmlSpecified.Attribute("SpecSet");
            // variable must be a VariableWrapper. The ref points into it, so the wrapped variable
            // is passed on without a copy.
            ref Variable variableRef = ref ((VariableWrapper)variable).VariableRef;
            // The entry's index is found from varData.ComponentName, not from a numeric index.
            int elementIndexBasedOnDisplayName = VariableSvc.GetElementIndexBasedOnDisplayName(ref variableRef, varData.ComponentName);

            var specManager = (SpecSetManager)ModelExtensionHelper.GetSpecSetManager((IModelInstance)simulation.MainFlowsheet);
            // A missing SpecSet attribute is passed as 0, matching the export, which omits values
            // that are not above zero. Enum.Parse succeeds because only the three mode names reach
            // this point.
            specManager.LoadSpecSetForArrayVariables(
                in variableRef,
                xmlSpecSet == null ? 0 : (int)xmlSpecSet,
                (SimulationMode)Enum.Parse(typeof(SimulationMode), specifiedMode),
                elementIndexBasedOnDisplayName);
        }

        /// <summary>
        /// Handles a Specified element whose Mode is not one of the three modes by setting the
        /// mode-independent IsSpecified flag. An empty element again means true.
        /// </summary>
        private static void LoadFromXmlSpecifiedForBackwardCompatibility(XElement xmlSpecified, IVariableInstance variable)
        {
            if (String.IsNullOrEmpty(xmlSpecified.Value))
            {
                variable.IsSpecified = true;
            }
            else
            {
                variable.IsSpecified = (bool)xmlSpecified;
            }
        }
    }
}
