using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Globalization;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    /// <summary>
    /// Defines parameter import/export methods.
    /// </summary>
    public static class ParameterImportExportMethods
    {
        /// <summary>
        /// Assembles parameter properties in XML string to be sent to presentation layer for simulation import.
        /// </summary>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="elements">New XML elements to be added.</param>
        /// <returns>XML containing parameter properties.</returns>
        public static XElement AssembleSimulationXmlMsg(
            IInternalParameterInstance parameter,
            XNamespace ns,
            params XElement[] elements)
        {
            AssertUtilities.IsNotNull(parameter);

            // The time step is recognised by name alone, ignoring case, so "dt", "DT" and "Dt" all
            // take the special path.
            var isSimulationDtParameter = parameter.Name.Equals("dt", StringComparison.OrdinalIgnoreCase);
            if (isSimulationDtParameter &&
                !ValidateSimulationDtParameter(parameter))
            {
                // A time step that still has its stock description and carries no changed value,
                // limit or units is left out entirely, so callers must accept a null result.
                return null;
            }

            var element = new XElement(ns + parameter.ItemTypeString, null, elements);

            if (!string.IsNullOrEmpty(parameter.Name))
            {
                var elementName = new XElement(ns + "Name", parameter.Name);
                element.Add(elementName);
            }

            // For the time step, the stock description "Simulation Time Step" is not written; any
            // other description still is.
            if (!string.IsNullOrEmpty(parameter.Description) && (!isSimulationDtParameter || parameter.Description != string.Format(CultureInfo.InvariantCulture, "Simulation Time Step")))
            {
                var elementDescription = new XElement(ns + "Description", parameter.Description);
                element.Add(elementDescription);
            }

            // Value elements go after Name and Description, so the element order in the output
            // follows the call order here.
            AssembleSimulationXmlMsgValues(ref parameter, ns, element, isSimulationDtParameter);

            return element;
        }

        /// <summary>
        /// Assembles parameter values in XML string to be sent to presentation layer for simulation import.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        /// <param name="isSimulationDtParameter">Is simulation dt parameter or not.</param>
        private static void AssembleSimulationXmlMsgValues<T>(
            ref T parameter,
            XNamespace ns,
            XElement element,
            bool isSimulationDtParameter)
            where T : IInternalParameterInstance
        {
            // Integer parameters write the data type name as Type; real parameters write the
            // display name of their variable type instead.
            if (parameter.LmParameterDataType == LmParameterDataType.Integer)
            {
                element.Add(new XElement(ns + "Type", parameter.LmParameterDataType));
            }
            else if(parameter.LmParameterDataType == LmParameterDataType.Real
                && !string.IsNullOrEmpty(parameter.ParameterType))
            {
                AssembleSimulationXmlForRealType(ref parameter, ns, element, isSimulationDtParameter);
            }

            // An empty Required element marks a parameter whose value must be changed before use.
            if (parameter.IsChangeRequired)
            {
                element.Add(new XElement(ns + "Required"));
            }

            AssembleXmlMsgParameterType(ref parameter, ns, element);
        }

        /// <summary>
        /// Assembles real type parameter values in XML string to be sent to presentation layer for simulation import.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        /// <param name="isSimulationDtParameter">Is simulation dt parameter or not.</param>
        private static void AssembleSimulationXmlForRealType<T>(
            ref T parameter,
            XNamespace ns,
            XElement element,
            bool isSimulationDtParameter)
            where T : IInternalParameterInstance
        {
            // The time step gets no Type element even when it is real.
            if (!isSimulationDtParameter)
            {
                var varType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
                if (varType != null)
                {
                    var typeStr = varType.DisplayName;

                    element.Add(new XElement(ns + "Type", typeStr));
                }
            }

            // Units are written when the units object asks for its value to be used or when the
            // user picked the units.
            if (parameter.UnitsOfMeasure.UseTheValue || parameter.IsUomSetByUser)
            {
                var elementUom = new XElement(ns + "UOM", parameter.DisplayUnits);
                element.Add(elementUom);
            }
        }

        /// <summary>
        /// Assembles parameter type values in XML string to be sent to presentation layer for simulation import.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        private static void AssembleXmlMsgParameterType<T>(
            ref T parameter,
            XNamespace ns,
            XElement element)
            where T : IInternalParameterInstance
        {
            if (parameter.LmParameterDataType == LmParameterDataType.Real)
            {
                AssembleXmlMsgForRealTypeParameter(ref parameter, ns, element);
            }

            // Runs for every parameter but only adds elements for integers, so a real parameter
            // never gets integer-style limits.
            AssembleXmlMsgParameterTypeInt(ref parameter, ns, element);
        }

        /// <summary>
        /// Assembles parameter min/max values in XML string to be sent to presentation layer for simulation export.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        private static void AssembleXmlMsgParameterTypeInt<T>(
            ref T parameter,
            XNamespace ns,
            XElement element)
            where T : IInternalParameterInstance
        {
            if (parameter.LmParameterDataType == LmParameterDataType.Integer)
            {
                // The value is written only when the user set it; a stored default is not
                // exported.
                if (parameter.InstanceValue != null && parameter.IsSetByUser)
                {
                    element.Add(new XElement(ns + "Value", parameter.InstanceValue));
                }

                // A limit is written when it is non-zero or the user set the value; a zero limit
                // on an untouched parameter is treated as unset.
                if (parameter.MinValue != null && ((int)parameter.MinValue != 0 || parameter.IsSetByUser))
                {
                    element.Add(new XElement(ns + "Min", parameter.MinValue));
                }

                if (parameter.MaxValue != null && ((int)parameter.MaxValue != 0 || parameter.IsSetByUser))
                {
                    element.Add(new XElement(ns + "Max", parameter.MaxValue));
                }
            }
        }

        /// <summary>
        /// Assembles real type parameter min/max values in XML string to be sent to presentation layer for simulation export.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        private static void AssembleXmlMsgForRealTypeParameter<T>(
            ref T parameter,
            XNamespace ns,
            XElement element)
            where T : IInternalParameterInstance
        {
            // The value counts as changed when the user set it or it differs from the default.
            var exportParamValue = ExportParameterValue(parameter.State);
            var isValueElementAdded = false;
            // The converted value, if written, comes first; the raw value below is only a
            // fallback, so at most one Value element is added.
            isValueElementAdded = AssembleXmlMsgForRealTypeParameterUnit(ref parameter, ns, element, exportParamValue, isValueElementAdded);

            if (exportParamValue && !isValueElementAdded)
            {
                // Written in internal units, which here equal the display units or no display
                // units apply.
                element.Add(new XElement(ns + "Value", parameter.State.InstanceValue));
            }

            AssembleXmlMsgForRealMinMaxSetByUser(ref parameter, ns, element);
        }

        /// <summary>
        /// Assembles real type parameter min/max values in XML string to be sent to presentation layer for simulation export.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        private static void AssembleXmlMsgForRealMinMaxSetByUser<T>(
            ref T parameter,
            XNamespace ns,
            XElement element)
            where T : IInternalParameterInstance
        {
            // Limits are stored in internal units and written in display units, formatted with the
            // invariant culture so the decimal separator is always a point.
            if (parameter.IsMinSetByUser)
            {
                var parammin = UomConverter.Convert(parameter.DisplayUnits, parameter.InternalUnit, parameter.MinValue.ConvertType<double>(), parameter.ParameterType)
                    .ToString(CultureInfo.InvariantCulture);
                element.Add(new XElement(ns + "Min", parammin));
            }

            if (parameter.IsMaxSetByUser)
            {
                var parammax = UomConverter.Convert(parameter.DisplayUnits, parameter.InternalUnit, parameter.MaxValue.ConvertType<double>(), parameter.ParameterType)
                    .ToString(CultureInfo.InvariantCulture);
                element.Add(new XElement(ns + "Max", parammax));
            }
        }

        /// <summary>
        /// Assembles real type parameter unit and value in XML string to be sent to presentation layer for simulation export.
        /// </summary>
        /// <typeparam name="T">Type being processed.</typeparam>
        /// <param name="parameter">Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XML element to be added to.</param>
        /// <param name="exportParameterValue">If export parameter value is required.</param>
        /// <param name="valueElementAdded">If value element added or not.</param>
        /// <returns>If value element added or not.</returns>
        private static bool AssembleXmlMsgForRealTypeParameterUnit<T>(
            ref T parameter,
            XNamespace ns,
            XElement element,
            bool exportParameterValue,
            bool valueElementAdded)
            where T : IInternalParameterInstance
        {
            // A display-unit value is written only when units apply and differ from internal
            // units; otherwise the caller writes the raw value.
            if (parameter.UnitsOfMeasure.UseTheValue || parameter.IsUomSetByUser)
            {
                if (parameter.DisplayUnits != parameter.InternalUnit && exportParameterValue)
                {
                    var parameterValue = UomConverter.Convert(
                            parameter.DisplayUnits,
                            parameter.InternalUnit,
                            parameter.InstanceValue.ConvertType<double>(),
                            parameter.ParameterType)
                        .ToString(CultureInfo.InvariantCulture);
                    element.Add(new XElement(ns + "Value", parameterValue));
                    valueElementAdded = true;
                }
            }

            return valueElementAdded;
        }

        /// <summary>
        /// Gets export parameter value or not.
        /// </summary>
        /// <param name="pState">Parameter state.</param>
        /// <returns>Whether parameter is set by user or no.</returns>
        private static bool ExportParameterValue(IParameterState pState)
        {
            // True when the user set the value or it no longer matches its default.
            return pState.IsSetByUser || !pState.IsValueInDefault();
        }

        /// <summary>
        /// Validates simulation dt parameter or not.
        /// </summary>
        /// <param name="parameter">Instance parameter.</param>
        /// <returns>If simulation dt parameter is valid or not.</returns>
        private static bool ValidateSimulationDtParameter(
            IInternalParameterInstance parameter)
        {
            // Any time step whose description is not the stock text is always kept.
            if (parameter.Description != string.Format(CultureInfo.InvariantCulture, "Simulation Time Step"))
            {
                return true;
            }

            // A stock time step is kept only if its units, value or either limit carry something
            // to write.
            if (parameter.UnitsOfMeasure.UseTheValue ||
                ExportParameterValue(parameter.State) ||
                parameter.IsMaxSetByUser ||
                parameter.IsMinSetByUser)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Assembles parameter XML string to be sent to presentation layer for simulation export.
        /// </summary>
        /// <param name="parameterInstance">Parameter Instance being processed.</param>
        /// <param name="model">Parent model.</param>
        /// <param name="isSubmodel">Whether it is submodel or not.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <param name="cachedSubmodelFullName">Cached Submodel FullName.</param>
        /// <param name="topModelName">Topmodel Name.</param>
        /// <param name="isFlowsheetParameter">Is Flowsheet Parameter or not.</param>
        /// <returns>XML element.</returns>
        public static XElement AssembleParameterXmlMsg(
            this IInternalParameterInstance parameterInstance,
            IModelBase model,
            bool isSubmodel,
            XNamespace ns,
            int arrayIndex,
          ref string cachedSubmodelFullName,
          in string topModelName,
            bool isFlowsheetParameter = false)
        {
            // Flowsheet parameters are always written; others only when the element at this index,
            // its units, favourite or tracking flag was changed.
            if (isFlowsheetParameter || IsParameterInstanceOverridden(parameterInstance, arrayIndex))
            {
                var element = new XElement(ns + parameterInstance.ItemTypeString);
                var parameterName = parameterInstance.Name;

                var isSimulationDtParameter = parameterInstance.Name.Equals("dt", StringComparison.OrdinalIgnoreCase);
                // A time step with nothing overridden returns null even as a flowsheet parameter.
                if (isSimulationDtParameter && !IsParameterInstanceOverridden(parameterInstance, arrayIndex))
                {
                    return null;
                }

                if (!parameterInstance.IsScalar)
                {
                    // Array elements are named by component, so parameter "P" with component "2"
                    // becomes "P[2]".
                    parameterName = parameterName + "[" + parameterInstance.GetElementComponentName(arrayIndex) + "]";
                }

                if (isSubmodel)
                {
                    // The submodel path is computed once and handed back through the ref argument,
                    // so later parameters of the same submodel reuse it; the caller must clear it
                    // before moving to another submodel.
                    if (string.IsNullOrEmpty(cachedSubmodelFullName))
                    {
                        // Drops the top model name and the dot after it, so "Top.Sub1.Valve" with
                        // top model "Top" becomes "Sub1.Valve". The full name must be longer than
                        // the top model name or Substring throws.
                        cachedSubmodelFullName = model.GetSubmodelFullName().Substring(topModelName.Length + 1);
                    }

                    // Submodel parameters are named by their path below the top model plus the
                    // parameter name, for example "Sub1.Valve.P[2]".
                    element.Add(new XElement(ns + "Name", cachedSubmodelFullName + "." + parameterName));
                }
                else
                {
                    element.Add(new XElement(ns + "Name", parameterName));
                }

                // Only flowsheet parameters carry a description, and never the time step.
                if (isFlowsheetParameter &&
                    (!isSimulationDtParameter && !string.IsNullOrEmpty(parameterInstance.Description)))
                {
                    element.Add(new XElement(ns + "Description", parameterInstance.Description));
                }

                if (isFlowsheetParameter)
                {
                    if (parameterInstance.LmParameterDataType == LmParameterDataType.Integer)
                    {
                        element.Add(new XElement(ns + "Type", parameterInstance.LmParameterDataType));
                    }
                    else if (parameterInstance.LmParameterDataType == LmParameterDataType.Real)
                    {
                        if (!string.IsNullOrEmpty(parameterInstance.ParameterType))
                        {
                            var varType = SystemVariableTypes.GetVariableTypeObject(parameterInstance.ParameterType);
                            if (varType != null)
                            {
                                element.Add(new XElement(ns + "Type", varType.DisplayName));
                            }
                        }
                        else
                        {
                            // With no parameter type, a Type element is still written, holding the
                            // empty or null type.
                            element.Add(new XElement(ns + "Type", parameterInstance.ParameterType));
                        }
                    }
                }

                if (parameterInstance.IsFavoriteOverridden)
                {
                    // A favourite is marked by an empty Favorite element; a cleared favourite is
                    // written with the text "false" so the two can be told apart.
                    element.Add(parameterInstance.IsFavorite ? new XElement(ns + "Favorite") : new XElement(ns + "Favorite", parameterInstance.IsFavorite));
                }

                // An empty element marks that global tracking is switched off for this parameter.
                if (parameterInstance.IsTrackingGlobalOff)
                {
                    element.Add(new XElement(ns + "IsTrackingGlobalOff"));
                }

                // Data types not listed here produce no element and the method returns null.
                switch (parameterInstance.LmParameterDataType)
                {
                    case LmParameterDataType.Real:
                        return CompareParametersReal(parameterInstance, ns, element, arrayIndex);

                    case LmParameterDataType.DateTime:
                    case LmParameterDataType.String:
                    case LmParameterDataType.Boolean:
                        return CompareParameters(parameterInstance, ns, element, arrayIndex);

                    case LmParameterDataType.Enumeration:
                    case LmParameterDataType.FilePath:
                        return CompareParametersEnumOrString(parameterInstance, ns, element, arrayIndex);

                    case LmParameterDataType.Integer:
                        return CompareParametersInteger(parameterInstance, ns, element, arrayIndex);
                }
            }
            else
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Assembles block string based on type.
        /// </summary>
        /// <param name="parameter">parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>XML element.</returns>
        private static XElement CompareParameters(
            IInternalParameterInstance parameter,
            XNamespace ns,
            XElement element,
            int arrayIndex)
        {
            // The persisted form of the element value is what gets compared and written.
            var value = parameter.GetElementValueForPersistence(arrayIndex);
            // The value is written when the user set this element or it differs from the default.
            if (parameter.GetElementIsSetByUser(arrayIndex) || value != parameter.DefaultValue)
            {
                element.Add(new XElement(ns + "Value", value));
            }

            // The per-element flag is written only when the parameter as a whole is marked as set
            // by the user.
            if (((ITrackable)parameter).IsSetByUser)
            {
                element.Add(new XElement(ns + "IsSetByUser", parameter.GetElementIsSetByUser(arrayIndex)));
            }

            return element;
        }

        /// <summary>
        /// Assembles block string based on enum or string type.
        /// </summary>
        /// <param name="parameterInstance">parameterInstance being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>XML element.</returns>
        private static XElement CompareParametersEnumOrString(
            IInternalParameterInstance parameterInstance,
            XNamespace ns,
            XElement element,
            int arrayIndex)
        {
            // Enumeration and file path values are written as they stand, with no unit conversion.
            if (parameterInstance.GetElementIsSetByUser(arrayIndex) || parameterInstance.GetElementValue(arrayIndex) != parameterInstance.DefaultValue)
            {
                element.Add(new XElement(ns + "Value", parameterInstance.GetElementValue(arrayIndex)));
            }

            return element;
        }

        /// <summary>
        /// Assembles block string based on real type.
        /// </summary>
        /// <param name="parameterInstance">parameterInstance being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>XML element.</returns>
        private static XElement CompareParametersReal(
            IInternalParameterInstance parameterInstance,
            XNamespace ns,
            XElement element,
            int arrayIndex)
        {
            // The value is exported when this element was set by the user, the units were chosen
            // by the user, or a date-time shows the blue badge.
            var exportParamValue = IsParamValueUomOverridden(parameterInstance, arrayIndex);
            var valueElementAdded = false;
            // Conversion to display units is tried first; the raw value below is written only if
            // no converted value was added.
            valueElementAdded = CompareParameterRealUnits(parameterInstance, ns, element, arrayIndex, exportParamValue);

            if (exportParamValue && !valueElementAdded)
            {
                element.Add(new XElement(ns + "Value", parameterInstance.GetElementValue(arrayIndex)));
            }

            // Limits are taken in internal units and compared with the library definition before
            // conversion.
            var parameterInstanceMinValue = parameterInstance.MinValue.ConvertType<double>();
            var parameterInstanceMaxValue = parameterInstance.MaxValue.ConvertType<double>();

            CompareParameterRealMinMaxValue(
                parameterInstance,
                parameterInstance.LmParameterType,
                ns,
                element,
                parameterInstanceMinValue,
                parameterInstanceMaxValue);

            return element;
        }

        /// <summary>
        /// Gets is param value uom overridden or not.
        /// </summary>
        /// <param name="parameterInstance">ParameterInstance being processed.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>Is param value uom overridden or not.</returns>
        private static bool IsParamValueUomOverridden(IInternalParameterInstance parameterInstance, int arrayIndex)
        {
            // A date-time with the blue badge counts as changed even when no set-by-user flag is
            // raised.
            return parameterInstance.GetElementIsSetByUser(arrayIndex) || parameterInstance.IsUomSetByUser ||
                   (parameterInstance.LmParameterDataType == LmParameterDataType.DateTime && parameterInstance.GetBadgeColor() == "Blue");
        }

        /// <summary>
        /// Compare parameter real min max value and add if different.
        /// </summary>
        /// <param name="instanceParameter">Instance Parameter being processed.</param>
        /// <param name="sourceParameter">Source Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XElement being processed.</param>
        /// <param name="instanceParameterMinValue">Value of instanceParameterMinValue parameter.</param>
        /// <param name="instanceParameterMaxValue">Value of instanceParameterMaxValue parameter.</param>
        private static void CompareParameterRealMinMaxValue(
            IInternalParameterInstance instanceParameter,
            IParameter sourceParameter,
            XNamespace ns,
            XElement element,
            double instanceParameterMinValue,
            double instanceParameterMaxValue)
        {
            // The 1e-10 tolerance keeps rounding noise in stored doubles from being exported as a
            // changed limit; a limit set by the user is written even when equal.
            if (Math.Abs(instanceParameterMinValue - sourceParameter.MinValue.ConvertType<double>()) > 0.0000000001 || instanceParameter.IsMinSetByUser)
            {
                // Written in display units with the invariant culture, so the value reads the same
                // on any locale.
                string instanceParamValue = UomConverter.Convert(instanceParameter.DisplayUnits, instanceParameter.InternalUnit, instanceParameterMinValue, instanceParameter.ParameterType)
                    .ToString(CultureInfo.InvariantCulture);
                element.Add(new XElement(ns + "Min", instanceParamValue));
            }

            if (Math.Abs(instanceParameterMaxValue - sourceParameter.MaxValue.ConvertType<double>()) > 0.0000000001 || instanceParameter.IsMaxSetByUser)
            {
                string instanceParamValue = UomConverter.Convert(instanceParameter.DisplayUnits, instanceParameter.InternalUnit, instanceParameterMaxValue, instanceParameter.ParameterType)
                    .ToString(CultureInfo.InvariantCulture);
                element.Add(new XElement(ns + "Max", instanceParamValue));
            }
        }

        /// <summary>
        /// Compare parameter real units and add if different.
        /// </summary>
        /// <param name="parameterInstance">Instance Parameter being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="element">XElement being processed.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <param name="exportParameterValue">If param value sholud be exported or not.</param>
        /// <returns>If different value is created or not.</returns>
        private static bool CompareParameterRealUnits(
            IInternalParameterInstance parameterInstance,
            XNamespace ns,
            XElement element,
            int arrayIndex,
            bool exportParameterValue)
        {
            bool valueElementAdded = false;
            // Units are written on export only when the user chose them, not when the units object
            // merely asks for its value.
            if (parameterInstance.IsUomSetByUser)
            {
                element.Add(new XElement(ns + "UOM", parameterInstance.DisplayUnits));

                // With equal display and internal units no converted value is written and the
                // caller writes the raw value instead.
                if (parameterInstance.DisplayUnits != parameterInstance.InternalUnit && exportParameterValue)
                {
                    var elementValue = UomConverter.Convert(
                            parameterInstance.DisplayUnits,
                            parameterInstance.InternalUnit,
                            parameterInstance.GetElementValue(arrayIndex).ConvertType<double>(),
                            parameterInstance.ParameterType)
                        .ToString(CultureInfo.InvariantCulture);

                    element.Add(new XElement(ns + "Value", elementValue));
                    valueElementAdded = true;
                }
            }

            return valueElementAdded;
        }

        /// <summary>
        /// Assembles block string based on integer type.
        /// </summary>
        /// <param name="parameterInstance">parameterInstance being processed.</param>
        /// <param name="ns">Namespace.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>XML element.</returns>
        private static XElement CompareParametersInteger(
            IInternalParameterInstance parameterInstance,
            XNamespace ns,
            XElement element,
            int arrayIndex)
        {
            // The value is compared as text with the default's string form, ignoring case, and is
            // always written when the parameter was set by the user.
            if (!parameterInstance.GetElementValue(arrayIndex).Equals(parameterInstance.DefaultValue.ToString(), StringComparison.OrdinalIgnoreCase) || parameterInstance.IsSetByUser)
            {
                element.Add(new XElement(ns + "Value", parameterInstance.GetElementValue(arrayIndex)));
            }

            // Integer limits are compared with the library type's limits and written unconverted.
            if ((int)parameterInstance.MinValue != (int)parameterInstance.LmParameterType.MinValue || parameterInstance.IsMinSetByUser)
            {
                element.Add(new XElement(ns + "Min", parameterInstance.MinValue));
            }

            if ((int)parameterInstance.MaxValue != (int)parameterInstance.LmParameterType.MaxValue || parameterInstance.IsMaxSetByUser)
            {
                element.Add(new XElement(ns + "Max", parameterInstance.MaxValue));
            }

            return element;
        }

        /// <summary>
        /// Determines if a parameter instance is overridden by the user such that local modifications should be exported.
        /// </summary>
        /// <param name="parameterInstance">Parameter Instance being processed.</param>
        /// <param name="arrayIndex">Index in array - default 0 for scalar cases.</param>
        /// <returns>Whether or not the given parameter instance is overridden.</returns>
        private static bool IsParameterInstanceOverridden(IInternalParameterInstance parameterInstance, int arrayIndex)
        {
            // This matches the value test used for real parameters, so any parameter exported on
            // these grounds also gets its value written.
            if (parameterInstance.GetElementIsSetByUser(arrayIndex) ||
                parameterInstance.IsUomSetByUser ||
                (parameterInstance.LmParameterDataType == LmParameterDataType.DateTime && parameterInstance.GetBadgeColor() == "Blue"))
            {
                return true;
            }

            // A changed favourite alone is enough to export the parameter, even with an unchanged
            // value.
            if (parameterInstance.IsFavoriteOverridden)
            {
                return true;
            }

            // Tracking switched off alone is also enough to export the parameter.
            if (parameterInstance.IsTrackingGlobalOff)
            {
                return true;
            }

            return false;
        }
    }
}
