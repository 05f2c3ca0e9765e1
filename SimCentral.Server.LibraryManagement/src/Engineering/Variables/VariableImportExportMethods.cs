using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
	/// <summary>
	/// Provides utility methods for importing and exporting variables
	/// to NextGen XML format.
	/// </summary>
	public static class VariableImportExportMethods
	{

		#region Simulation Export XML

		/// <summary>
		///      Assembles the simulation XML MSG output.
		/// </summary>
		/// <param name="simObj">The simulation object representing the variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="elements">The variable XML elements.</param>
		/// <returns>
		///      The simulation xml with variable(s).
		/// </returns>
		public static XElement AssembleSimulationXmlMsg(ISimObject simObj, XNamespace ns, params XElement[] elements)
		{
			// Only IVariable objects produce XML; any other ISimObject yields null.
			if (simObj is IVariable variable)
			{
				bool isSimulationTimeVariable = false;

				// The simulation time variable "t" is exported only when it differs from its
				// defaults, and it is marked so that its type and default description are left
				// out.
				if (variable.Name == "t")
				{
					if (!ValidateSimulationTimeVariable(variable))
					{
						return null;
					}
					isSimulationTimeVariable = true;
				}

				XElement varXElement = new XElement(ns + variable.ItemTypeString);

				// Caller-supplied elements are added first, so they precede Name, Description,
				// Type, UOM and values in document order.
				varXElement.Add(elements);

				AssembleVariableGenericProperties(ns, variable, varXElement, isSimulationTimeVariable);

				AssembleVariableTypeAndUom(ns, variable, isSimulationTimeVariable, varXElement);

				AssembleSimulationXmlMsgValues(variable, ns, varXElement, isSimulationTimeVariable);

				return varXElement;
			}

			return null;
		}

        #endregion

        #region Model Export Xml

        /// <summary>
        ///      Assembles the model XML MSG.
        /// </summary>
        /// <param name="simObj">The simulation object representing the model variable.</param>
        /// <param name="sourceVariable">The source variable.</param>
        /// <param name="modelName">The name of the model.</param>
        /// <param name="isSubmodel">If the model is a submodel.</param>
        /// <param name="ns">The XML namespace to use.</param>
        /// <returns>
        ///      The model xml with the variable(s)
        /// </returns>
        public static XElement AssembleModelVariableXmlMsg(ISimObject simObj, ISimObject sourceVariable, string modelName, bool isSubmodel, XNamespace ns)
		{
			var instanceVariable = sourceVariable as IVariable;
			// The process mode is always used as the current mode, so Process flags are written
			// without a Mode attribute.
			SimulationMode currentMode = SimulationMode.Process;
			if (simObj is IVariable child)
				return CompareVariables(child, instanceVariable, currentMode, modelName, isSubmodel, ns);

			return null;
		}

		/// <summary>
		///      Assembles the model XML MSG for submodels.
		/// </summary>
		/// <param name="child">The child variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="modelName">The name of the model.</param>
		/// <param name="isSubmodel">If the model is a submodel.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="varData">The variable data.</param>
		/// <returns>
		///      The model xml with the variable(s).
		/// </returns>
		public static XElement AssembleModelVariableXmlMsg(IVariable child, ISimObject sourceVariable, string modelName, bool isSubmodel, XNamespace ns, ILmVariableData varData)
		{
			
			// If any input is null, nothing is exported.
			if (child == null || sourceVariable == null || varData == null)
				return null;

			IVariable instanceVariable = child;

			IVariable localSourceVariable = sourceVariable as IVariable;

			SimulationMode currentMode = SimulationMode.Process;

			return CompareVariables(instanceVariable, localSourceVariable, currentMode, modelName, isSubmodel, ns, varData);
			
		}

		/// <summary>
		///      compares the instance variable to the source variable and returns the difference of the two variables
		///      mainly used for model override models.
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="currentMode">The current mode.</param>
		/// <param name="modelName">The name of the model.</param>
		/// <param name="isSubmodel">If the model is a submodel</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <returns>An XML element of the overriden variable.</returns>
		private static XElement CompareVariables(IVariable instanceVariable, IVariable sourceVariable,
			SimulationMode currentMode, string modelName, bool isSubmodel, XNamespace ns)
		{
			if (ValidateInstanceOverridden(instanceVariable, sourceVariable, currentMode))
			{
				XElement varXElement = new XElement(ns + instanceVariable.ItemTypeString);
				//add in the name
				varXElement.Add(isSubmodel
					? new XElement(ns + "Name", modelName + "." + instanceVariable.Name)
					: new XElement(ns + "Name", instanceVariable.Name));

				// Description is written only when it differs from the source, so an unchanged
				// description is inherited on import.
				if (instanceVariable.Description != sourceVariable.Description)
				{
					varXElement.Add(new XElement(ns + "Description", instanceVariable.Description));
				}

				// Get the variable min, max and value
				GetVariableValues(instanceVariable, sourceVariable, ns, varXElement);

				// Get the specified values.
				GetSpecifiedValues(instanceVariable, sourceVariable, ns, varXElement, currentMode);

				return varXElement;
			}

			return null;
		}

		/// <summary>
		///      compares the instance variable to the source variable and returns the difference of the two variables
		///      mainly used for model override models.
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="currentMode">The current mode.</param>
		/// <param name="modelName">The name of the model.</param>
		/// <param name="isSubmodel">If the model is a submodel.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="varData">The variable data.</param>
		/// <returns>
		///      The overriden variable.
		/// </returns>
		private static XElement CompareVariables(IVariable instanceVariable, IVariable sourceVariable,
			SimulationMode currentMode, string modelName, bool isSubmodel, XNamespace ns, ILmVariableData varData)
		{
			if (ValidateInstanceOverridden(instanceVariable, sourceVariable, currentMode, varData))
			{
				// Variable data without a component name is never exported, even when it is
				// overridden.
				if (!string.IsNullOrEmpty(varData.ComponentName))
				{
					XElement varXElement = new XElement(ns + instanceVariable.ItemTypeString);
					// add in the name
					varXElement.Add(isSubmodel
						? new XElement(ns + "Name", varData.FlattenName.Substring(varData.FlattenName.IndexOf(modelName + ".", StringComparison.OrdinalIgnoreCase)))
						: new XElement(ns + "Name", varData.FlattenName.Substring(varData.FlattenName.LastIndexOf('.') + 1)));
					// Get the variable min, max and value
					GetVariableValues(instanceVariable, sourceVariable, ns, varXElement, varData);

					// Get the specified values.
					GetSpecifiedValues(varData, sourceVariable, ns, varXElement, currentMode);

					return varXElement;
				}
			}

			return null;
		}

		/// <summary>
		///      Gets the specified values.
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="varXElement">The XElement representing the variable.</param>
		/// <param name="currentMode">The current mode.</param>
		private static void GetSpecifiedValues(IVariable instanceVariable, IVariable sourceVariable, XNamespace ns, XElement varXElement, SimulationMode currentMode)
		{
			if (instanceVariable.Process != sourceVariable.Process)
			{
				if (currentMode == SimulationMode.Process)
					varXElement.Add(instanceVariable.Process ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					// For a mode other than the current one, the flag is tagged with a Mode
					// attribute. This lets the importer route it to the matching per-mode
					// property.
					var processSpecified = new XElement(ns + "Specified", instanceVariable.Process);
					processSpecified.Add(new XAttribute("Mode", "Process"));
					varXElement.Add(processSpecified);
				}
			}

			if (instanceVariable.FluidFlow != sourceVariable.FluidFlow)
			{
				if (currentMode == SimulationMode.FluidFlow)
					varXElement.Add(instanceVariable.FluidFlow ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					var fluidFlowSpecified = new XElement(ns + "Specified", instanceVariable.FluidFlow);
					fluidFlowSpecified.Add(new XAttribute("Mode", "FluidFlow"));
					varXElement.Add(fluidFlowSpecified);
				}
			}

			if (instanceVariable.Dynamics != sourceVariable.Dynamics)
			{
				if (currentMode == SimulationMode.Dynamics)
					varXElement.Add(instanceVariable.Dynamics ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					var dynamicSpecified = new XElement(ns + "Specified", instanceVariable.Dynamics);
					dynamicSpecified.Add(new XAttribute("Mode", "Dynamics"));
					varXElement.Add(dynamicSpecified);
				}
			}
			// varXElement.Value concatenates all descendant text, so it is non-empty once any
			// Name, Value or similar text exists. IsSetByUser is written only as false, and the
			// importer treats its absence as true.
			if (instanceVariable.Fixed && !string.IsNullOrEmpty(varXElement.Value) && !instanceVariable.IsSetByUser)
			{
				varXElement.Add(new XElement(ns + "IsSetByUser", false));
			}
		}

		/// <summary>
		///      Gets the specified values.
		/// </summary>
		/// <param name="instanceVariableData">The instance variable data.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="varXElement">The XElement representing the variable.</param>
		/// <param name="currentMode">The current mode.</param>
		private static void GetSpecifiedValues(ILmVariableData instanceVariableData, IVariable sourceVariable, XNamespace ns, XElement varXElement, SimulationMode currentMode)
		{
			if (instanceVariableData.Process != sourceVariable.Process)
			{
				if (currentMode == SimulationMode.Process)
					varXElement.Add(instanceVariableData.Process ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					var processSpecified = new XElement(ns + "Specified", instanceVariableData.Process);
					processSpecified.Add(new XAttribute("Mode", "Process"));
					varXElement.Add(processSpecified);
				}
			}
			if (instanceVariableData.FluidFlow != sourceVariable.FluidFlow)
			{
				if (currentMode == SimulationMode.FluidFlow)
					varXElement.Add(instanceVariableData.FluidFlow ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					var fluidFlowSpecified = new XElement(ns + "Specified", instanceVariableData.FluidFlow);
					fluidFlowSpecified.Add(new XAttribute("Mode", "FluidFlow"));
					varXElement.Add(fluidFlowSpecified);
				}
			}

			if (instanceVariableData.Dynamics != sourceVariable.Dynamics)
			{
				if (currentMode == SimulationMode.Dynamics)
					varXElement.Add(instanceVariableData.Dynamics ? new XElement(ns + "Specified") : new XElement(ns + "Specified", false));
				else
				{
					var dynamicsSpecified = new XElement(ns + "Specified", instanceVariableData.Dynamics);
					dynamicsSpecified.Add(new XAttribute("Mode", "Dynamics"));
					varXElement.Add(dynamicsSpecified);
				}
			}

			if (instanceVariableData.Fixed && !string.IsNullOrEmpty(varXElement.Value) && !instanceVariableData.IsSetByUser)
			{
				varXElement.Add(new XElement(ns + "IsSetByUser", false));
			}
		}

		/// <summary>
		///      Gets the variable values.
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="element">The XElement containing the variable.</param>
		private static void GetVariableValues(IVariable instanceVariable, IVariable sourceVariable, XNamespace ns, XElement element)
		{
			bool bValueComplete = false;
			bool exportValue = ExportVariableValue(instanceVariable);

			if (instanceVariable.UnitsOfMeasure.UseTheValue)
			{
				element.Add(new XElement(ns + "UOM", instanceVariable.DisplayUnits));
				// The display unit is compared with the source's internal unit, while the
				// conversion uses the instance's own internal unit.
				if ((instanceVariable.DisplayUnits != sourceVariable.InternalUnit) && exportValue)
				{
					// UomConverter.Convert takes the target unit first. Here it converts the
					// internal value into display units, and the importer converts back with the
					// arguments swapped.
					var convertedValue = UomConverter.Convert(instanceVariable.DisplayUnits,
							instanceVariable.InternalUnit, instanceVariable.Value, instanceVariable.VarType);
					element.Add(new XElement(ns + "Value", convertedValue));
					bValueComplete = true;
				}
			}

			// If the value was not already written in converted form, it is written raw in
			// internal units.
			if (exportValue && !bValueComplete)
			{
				element.Add(new XElement(ns + "Value", instanceVariable.Value));
			}

			// Min and Max are converted to display units only when a UOM element was written.
			// The importer converts them back only when a UOM element is present.
			if (IsMinValueOverridden(instanceVariable, sourceVariable))
			{
				var convertedMinValue = !instanceVariable.UnitsOfMeasure.UseTheValue ? instanceVariable.MinValue : UomConverter.Convert(instanceVariable.DisplayUnits,
						instanceVariable.InternalUnit, instanceVariable.MinValue, instanceVariable.VarType);
				element.Add(new XElement(ns + "Min", convertedMinValue));
			}

			if (IsMaxValueOverridden(instanceVariable, sourceVariable))
			{
				var convertedMaxValue = !instanceVariable.UnitsOfMeasure.UseTheValue ? instanceVariable.MaxValue : UomConverter.Convert(instanceVariable.DisplayUnits,
						instanceVariable.InternalUnit, instanceVariable.MaxValue, instanceVariable.VarType);
				element.Add(new XElement(ns + "Max", convertedMaxValue));
			}
		}

		/// <summary>
		///      Determines whether the minimum value on the instance variable is overridden
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <returns>
		///      <c>true</c> if minimum value is overridden; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsMinValueOverridden(IVariable instanceVariable, IVariable sourceVariable)
		{
			// A difference within 1e-10 is treated as equal, so floating-point noise does not
			// register as an override.
			return Math.Abs(instanceVariable.MinValue - sourceVariable.MinValue) > 1e-10;
		}

		/// <summary>
		///      Determines whether the maximum value on the instance variable is overridden
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <returns>
		///      <c>true</c> if maximum value is overridden; otherwise, <c>false</c>.
		/// </returns>
		private static bool IsMaxValueOverridden(IVariable instanceVariable, IVariable sourceVariable)
		{
			return Math.Abs(instanceVariable.MaxValue - sourceVariable.MaxValue) > 1e-10;
		}

		/// <summary>
		///      Gets the variable data value.
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="element">The XElement representing the variable.</param>
		/// <param name="varData">The variable data.</param>
		private static void GetVariableValues(IVariable instanceVariable, IVariable sourceVariable, XNamespace ns, XElement element, ILmVariableData varData)
		{
			if (ExportVariableValue(instanceVariable, varData))
			{
				if (instanceVariable.DisplayUnits != sourceVariable.InternalUnit)
				{
					var convertedValue = UomConverter.Convert(instanceVariable.DisplayUnits,
							instanceVariable.InternalUnit, varData.Value, instanceVariable.VarType);
					element.Add(new XElement(ns + "Value", convertedValue));
				}
				else
					element.Add(new XElement(ns + "Value", varData.Value));
			}
		}
		/// <summary>
		///      Determines whether the variable value is exported to the xml file
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <returns> True or false</returns>
		private static bool ExportVariableValue(IVariable instanceVariable)
		{
			// The value is exported only for fixed scalar variables that are user-set or differ
			// from their default. Array variables never export a value here; their members go
			// through the variable-data overloads.
			if (instanceVariable.Fixed && (instanceVariable.IsSetByUser || !instanceVariable.IsValueInDefault()))
				return instanceVariable.IsScalar;
			return false;
		}

		/// <summary>
		///      Determines whether the variable data value is exported to the xml file
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="varData">The variable data.</param>
		/// <returns>True or false</returns>
		private static bool ExportVariableValue(IVariable instanceVariable, ILmVariableData varData)
		{
			// For variable data, "not default" means the value differs from the owning variable's
			// DefaultValue by more than 1e-10.
			return varData.Fixed && (varData.IsSetByUser || Math.Abs(varData.Value - instanceVariable.DefaultValue) > 1e-10);
		}

		/// <summary>
		///      Validates that the variable has been overridden before exporting to xml
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="currentMode">The current mode.</param>
		/// <returns>
		///  if the variable has been overriden
		/// </returns>
		private static bool ValidateInstanceOverridden(IVariable instanceVariable, IVariable sourceVariable, SimulationMode currentMode)
		{
			// The checks run cheapest and most common first. Any one true check is enough to
			// export the variable. The mode flags are compared only for scalars.
			if (ExportVariableValue(instanceVariable))
				return true;

			if (instanceVariable.UnitsOfMeasure.UseTheValue)
				return true;

			if (IsMinValueOverridden(instanceVariable, sourceVariable) ||
				IsMaxValueOverridden(instanceVariable, sourceVariable))
			{
				return true;
			}

			if (!instanceVariable.IsScalar)
				return false;

			return ValidateVariablesMode(currentMode, instanceVariable, sourceVariable);
		}

		/// <summary>
		///      Validates that the variable has been overridden before exporting to xml
		/// </summary>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="currentMode">The current mode.</param>
		/// <param name="varData">The variable data.</param>
		/// <returns>
		///  If the variable is overriden
		/// </returns>
		private static bool ValidateInstanceOverridden(IVariable instanceVariable, IVariable sourceVariable, SimulationMode currentMode, ILmVariableData varData)
		{
			if (ExportVariableValue(instanceVariable, varData))
				return true;

			return ValidateVariableDataMode(currentMode, sourceVariable, varData);
		}

		/// <summary>
		///      Validates the variables mode.
		/// </summary>
		/// <param name="currentMode">The current mode.</param>
		/// <param name="instanceVariable">The instance variable.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <returns>
		///      if the mode is valid
		/// </returns>
		private static bool ValidateVariablesMode(SimulationMode currentMode, IVariable instanceVariable, IVariable sourceVariable)
		{
			// The Fixed state in the current mode is compared against the source's flag for that
			// mode. Each mode uses its own flag.
			if (currentMode == SimulationMode.Process && (instanceVariable.Fixed != sourceVariable.Process))
				return true;

			if (currentMode == SimulationMode.FluidFlow && (instanceVariable.Fixed != sourceVariable.FluidFlow))
				return true;

			if (currentMode == SimulationMode.Dynamics && (instanceVariable.Fixed != sourceVariable.Dynamics))
				return true;

			if (instanceVariable.IsScalar)
			{
				if (instanceVariable.Process != sourceVariable.Process)
					return true;
				if (instanceVariable.FluidFlow != sourceVariable.FluidFlow)
					return true;
				if (instanceVariable.Dynamics != sourceVariable.Dynamics)
					return true;
			}

			return false;
		}

		/// <summary>
		///      Validates the variable data mode.
		/// </summary>
		/// <param name="currentMode">The current mode.</param>
		/// <param name="sourceVariable">The source variable.</param>
		/// <param name="instanceVariableData">The instance variable data.</param>
		/// <returns>
		///      if variable data mode is valid
		/// </returns>
		private static bool ValidateVariableDataMode(SimulationMode currentMode, IVariable sourceVariable, ILmVariableData instanceVariableData)
		{
			if (currentMode == SimulationMode.Process && instanceVariableData.Fixed != sourceVariable.Process)
				return true;

			if (currentMode == SimulationMode.FluidFlow && instanceVariableData.Fixed != sourceVariable.FluidFlow)
				return true;

			if (currentMode == SimulationMode.Dynamics && (instanceVariableData.Fixed != sourceVariable.Dynamics))
				return true;

			if (instanceVariableData.Process != sourceVariable.Process)
				return true;
			if (instanceVariableData.FluidFlow != sourceVariable.FluidFlow)
				return true;
			if (instanceVariableData.Dynamics != sourceVariable.Dynamics)
				return true;

			return false;
		}

		/// <summary>
		///      Assembles the variable type in XML and the UOM
		/// </summary>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="variable">The variable.</param>
		/// <param name="isSimulationTimeVariable">if the variable is simulation time variable </param>
		/// <param name="element">The element to add to XML.</param>
		private static void AssembleVariableTypeAndUom(XNamespace ns, IVariable variable, bool isSimulationTimeVariable, XElement element)
		{
			// Type is omitted for the time variable and for types the registry does not resolve.
			if (variable.VarType != null)
			{
				if (!isSimulationTimeVariable)
				{
					var varType = SystemVariableTypes.GetVariableTypeObject(variable.VarType);
					if (varType != null)
					{
						string type = varType.VarType;
						element.Add(new XElement(ns + "Type", type));
					}
				}
			}

			if (variable.UnitsOfMeasure.UseTheValue)
			{
				element.Add(new XElement(ns + "UOM", variable.DisplayUnits));
			}
		}

		/// <summary>
		///      Assembles the variable generic properties.
		/// </summary>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="variable">The variable.</param>
		/// <param name="element">The element.</param>
		/// <param name="isSimulationTimeVariable">if simulation time variable.</param>
		private static void AssembleVariableGenericProperties(XNamespace ns, IVariable variable, XElement element, bool isSimulationTimeVariable)
		{
			if (!string.IsNullOrEmpty(variable.Name))
			{
				var name = new XElement(ns + "Name", variable.Name);
				element.Add(name);
			}

			if (!string.IsNullOrEmpty(variable.Description))
			{
				// The default description of the simulation time variable is not written to the XML.
				if (!isSimulationTimeVariable || variable.Description != $"Simulation Time")
				{
					var description = new XElement(ns + "Description", variable.Description);
					element.Add(description);
				}
			}
		}

		/// <summary>
		///      Validates the simulation time variable.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <returns>
		///      if the simulation time variable differs from its defaults and has to be exported
		/// </returns>
		private static bool ValidateSimulationTimeVariable(IVariable variable)
		{
			// Any description other than the default one forces export of "t".
			if (variable.Description != $"Simulation Time")
			{
				return true;
			}
			if (ExportVariableValue(variable))
			{
				return true;
			}
			if (variable.UnitsOfMeasure.UseTheValue)
			{
				return true;
			}
			if (variable.MaximumValue.UseTheValue)
			{
				return true;
			}
			if (variable.MinimumValue.UseTheValue)
			{
				return true;
			}

			return false;
		}
		/// <summary>
		///      Assembles the simulation XML MSG values.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="element">The element.</param>
		/// <param name="isSimulationTimeVariable">if is simulation time variable.</param>
		public static void AssembleSimulationXmlMsgValues(IVariable variable, XNamespace ns, XElement element, bool isSimulationTimeVariable)
		{
			var specified = variable.Fixed;
			// Non-time variables write Specified only when fixed. The time variable writes it only
			// when free, because it is fixed by default.
			if (!isSimulationTimeVariable & specified)
			{
				element.Add(new XElement(ns + "Specified", true));
			}
			else if (isSimulationTimeVariable && !specified)
			{
				element.Add(new XElement(ns + "Specified", false));
			}

			if (variable.MinimumValue.UseTheValue)
			{
				var minValue = UomConverter.Convert(variable.DisplayUnits, variable.InternalUnit, variable.MinValue, variable.VarType);
				element.Add(new XElement(ns + "Min", minValue));
			}

			if (variable.MaximumValue.UseTheValue)
			{
				var maxValue = UomConverter.Convert(variable.DisplayUnits, variable.InternalUnit, variable.MaxValue, variable.VarType);
				element.Add(new XElement(ns + "Max", maxValue));
			}

			bool exportValue = ExportVariableValue(variable);
			bool bValueComplete = false;
			if (variable.UnitsOfMeasure.UseTheValue && (variable.DisplayUnits != variable.InternalUnit) && exportValue)
			{
				var convertedValue = UomConverter.Convert(variable.DisplayUnits, variable.InternalUnit, variable.Value, variable.VarType);
				element.Add(new XElement(ns + "Value", convertedValue));
				bValueComplete = true;
			}

			if (exportValue && !bValueComplete)
			{
				element.Add(new XElement(ns + "Value", variable.Value));
			}

			// The element text check also sees Name and Description. Because of that, a fixed
			// variable that is not user-set gets IsSetByUser false whenever it has a name.
			if (variable.Fixed && !string.IsNullOrEmpty(element.Value) && !variable.IsSetByUser)
			{
				element.Add(new XElement(ns + "IsSetByUser", false));
			}
		}
		#endregion
		#region Model Load XML

		/// <summary>
		/// Load variable Max, Min and Value from XML with variable type.
		/// </summary>
		/// <param name="variable">Variable to load Max, Min.</param>
		/// <param name="container">XML root containing nodes with Max and Min values.</param>
		public static void LoadFromXmlMinMaxValue(IVariable variable, XContainer container)
		{
			// The namespace is hard-coded here, independent of any namespace used on export.
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var xmlDisplayUnit = (string)container.Element(ns + "UOM");
			if (!string.IsNullOrEmpty(xmlDisplayUnit))
			{
				var varType = SystemVariableTypes.GetVariableTypeObject(variable.VarType);
				// An unknown UOM is logged and ignored. DisplayUnits stays as it was, yet the Max,
				// Min and Value below are still converted because the UOM string is non-empty.
				if (varType != null && varType.CheckIfUnitExists(xmlDisplayUnit))
				{
					variable.DisplayUnits = xmlDisplayUnit;
					// UseTheValue is set directly so the value is not overridden by the variable's
					// own setter logic before the values below are applied.
					if (variable.UnitsOfMeasure != null && !variable.UnitsOfMeasure.UseTheValue)
					{
						// Set UseTheValue to true here as we got DisplayUnits from xml. We don't want Variable's setter to be called
						// because we will be overriding the value after this step.
						variable.UnitsOfMeasure.UseTheValue = true;
					}
				}
				else
				{
					Ixvoto.Utilities.Logging.LogUtilities.WriteLine("Simulation Import: Variable {0}.{1} has invalid UOM {2} provided for variable Type {3}.",
						variable.Owner.Name, variable.Name, xmlDisplayUnit, varType?.DisplayName);
				}
			}
			
			// An explicit UseTheValue element overrides the flag set from the UOM above.
			bool? useTheValue = (bool?)container.Element(ns + "UseTheValue");
			if (variable.UnitsOfMeasure != null && useTheValue.HasValue)
			{
				variable.UnitsOfMeasure.UseTheValue = Convert.ToBoolean(useTheValue, CultureInfo.InvariantCulture);
			}
			// Max and Min are loaded before Value, so the limits are in place when the value is
			// assigned.
			double? xmlMaxValue = (double?)container.Element(ns + "Max");
			LoadMaxValueFromXml(variable, xmlDisplayUnit, xmlMaxValue);
			double? xmlMinValue = (double?)container.Element(ns + "Min");
			LoadMinValueFromXml(variable, xmlDisplayUnit, xmlMinValue);
            double? xmlValue = (double?)container.Element(ns + "Value");
            if (xmlValue != null)
            {
                double value = (double)xmlValue;
                if(!string.IsNullOrEmpty(xmlDisplayUnit))
                {
                    // This converts from display units back to internal units, the reverse of the
                    // export call.
                    value = UomConverter.Convert(variable.InternalUnit, variable.DisplayUnits, value, variable.VarType);
                }
				variable.Value = value;
				bool? isSetByUser = (bool?)container.Element(ns + "IsSetByUser");
				if (isSetByUser != null)
				{
                    variable.IsSetByUser = (bool)isSetByUser;
				}
                else
                {
                    variable.IsSetByUser = true;
                }
                // A value present in the XML marks the variable as using that value. IsSetByUser
                // defaults to true when the element is absent.
                variable.UsingValue = true;
			}
		}

		/// <summary>
		///      Loads from XML Variable Data values.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="container">The container.</param>
		/// <param name="ns">The namespace.</param>
		/// <param name="varData">The variable data.</param>
		private static void LoadFromXmlVarDataValue(IVariable variable, XContainer container, XNamespace ns, ILmVariableData varData)
		{
			// Array-member values are always converted from display to internal units, even when
			// the element has no UOM. The scalar loader converts only when a UOM is present.
			var xmlValue = (double?)container.Element(ns + "Value");
			var elementIsSetByUser = container.Element(ns + "IsSetByUser");
			// A missing IsSetByUser element counts as true. Export writes IsSetByUser only as
			// false, so an absent element means the value was user-set.
			bool isSetByUser = elementIsSetByUser == null || (bool)elementIsSetByUser;
			if (xmlValue != null)
			{
				double convertedValue = (double)xmlValue;
				convertedValue = UomConverter.Convert(variable.InternalUnit, variable.DisplayUnits, convertedValue, variable.VarType);
				varData.Value = convertedValue;
				varData.IsSetByUser = isSetByUser;
				varData.UsingValue = true;
			}
		}

		/// <summary>
		/// Loads the maximum value from xml.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="xmlDisplayUnit">The XML display unit.</param>
		/// <param name="xmlMaxValue">The XML maximum value.</param>
		private static void LoadMaxValueFromXml(IVariable variable, string xmlDisplayUnit, double? xmlMaxValue)
		{
			if (xmlMaxValue != null)
			{
				double xmlMax = (double)xmlMaxValue;
				if (!string.IsNullOrEmpty(xmlDisplayUnit))
				{
					xmlMax = UomConverter.Convert(variable.InternalUnit, variable.DisplayUnits, xmlMax, variable.VarType);
				}
				variable.MaximumValue.Value = xmlMax;
			}
		}

		/// <summary>
		/// Loads the minimum value from xml.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="xmlDisplayUnit">The XML display unit.</param>
		/// <param name="xmlMinValue">The XML minimum value.</param>
		private static void LoadMinValueFromXml(IVariable variable, string xmlDisplayUnit, double? xmlMinValue)
		{
			if (xmlMinValue != null)
			{
				double xmlMin = (double)xmlMinValue;
				if (!string.IsNullOrEmpty(xmlDisplayUnit))
				{
					xmlMin = UomConverter.Convert(variable.InternalUnit, variable.DisplayUnits, xmlMin, variable.VarType);
				}
				variable.MinimumValue.Value = xmlMin;
			}
		}

		/// <summary>
		/// Method for loading the maximum and minimum values which are stored as an xml-element to a variable object.
		/// </summary>
		/// <param name="variable">The variable to be attached to the max and the min value</param>
		/// <param name="container">
		/// The XML containing the 'Max' and 'Min' settings.
		/// </param>
		public static void LoadFromXmlMinMaxValueWithoutVarType(IVariable variable, XContainer container)
		{
			XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
			var xmlDisplayUnit = (string)container.Element(ns + "UOM");
			if (!string.IsNullOrEmpty(xmlDisplayUnit))
			{
				// Without a type, units cannot be validated or converted, so Max, Min and Value
				// are taken as given.
				variable.DisplayUnits = xmlDisplayUnit ;
                if(variable.UnitsOfMeasure != null && variable.UnitsOfMeasure.UseTheValue)
                {
                    variable.SkipTrackDefault = true;
                }
			}
			double? xmlMaxValue = (double?)container.Element(ns + "Max");
			if (xmlMaxValue != null)
			{
				variable.MaximumValue.Value = (double)xmlMaxValue;
			}

			double? xmlMinValue = (double?)container.Element(ns + "Min");
			if (xmlMinValue != null)
			{
				variable.MinimumValue.Value = (double)xmlMinValue;
			}

			double? xmlValue = (double?)container.Element(ns + "Value");
			if (xmlValue != null)
			{
				// A bare Value always makes the variable fixed and user-set, and it stops default
				// tracking.
				variable.Value = (double)xmlValue;
                variable.IsSetByUser = true;
				variable.UsingValue = true;
				variable.Fixed = true;
				variable.SkipTrackDefault = true;
			}
		}

		/// <summary>
		///      Loads from XML, variable data value where the variable type is missing from the XML.
		/// </summary>
		/// <param name="container">The container.</param>
		/// <param name="ns">The namespace.</param>
		/// <param name="varData">The variable data.</param>
		private static void LoadFromXmlVarDataValueWithoutVarType(XContainer container, XNamespace ns, ILmVariableData varData)
		{
			var xmlValue = (double?)container.Element(ns + "Value");
			var elementIsSetByUser = container.Element(ns + "IsSetByUser");
			bool isSetByUser = elementIsSetByUser == null || (bool)elementIsSetByUser;

			if (xmlValue != null)
			{
				varData.Value = (double)xmlValue;
				varData.IsSetByUser = isSetByUser;
				varData.UsingValue = true;
				varData.Fixed = true;
			}
		}

		/// <summary>
		///      Loads a model variable from XML; array members are loaded into their variable data,
		///      in which case nothing is returned.
		/// </summary>
		/// <param name="mod">The model.</param>
		/// <param name="ns">The XML namespace to use.</param>
		/// <param name="element">The element.</param>
		/// <returns>
		///      the loaded variable, or null
		/// </returns>
		public static ISimObject LoadModelVariables(LmModelBase mod, XNamespace ns, XContainer element)
		{
			var modelRelativePathName = (string)element.Element(ns + "Name");
			// The name is model-relative: the segments before the last dot locate the submodel,
			// and the last segment is the variable. When there is no dot, the whole name is passed
			// as a single segment.
			var endOfModelName = modelRelativePathName.LastIndexOf('.');

			var segments = endOfModelName >= 0 ? modelRelativePathName.Substring(0, endOfModelName).Split('.') : new[] { modelRelativePathName };
			var modelForVariable = mod.FindModel(segments);

			// If the submodel is not found, the lookup falls back to the top model.
			modelForVariable = modelForVariable ?? mod;

			string lastName = modelRelativePathName.Substring(endOfModelName + 1);

			if (!modelForVariable.TryGetVariable(lastName, out IVariable variable) || variable == null)
			{
				// If we can't find the item, see if it is a variable array member: e.g. FLO[1], FLO[2],...
				if (lastName.Contains('['))
				{
					// The base name is the text before the first '['. For example, "FLO[2]" gives
					// "FLO".
					string variableArrayBaseName = lastName.Substring(0, lastName.IndexOf('['));

					if (modelForVariable.TryGetVariable(variableArrayBaseName, out variable) && variable != null)
					{
						// SingleOrDefault throws if more than one member's flattened name contains
						// lastName. Contains is a substring match, so a name like "FLO[1]" also
						// matches inside any longer flattened name that contains it.
						var varData = variable.VariableDataList.SingleOrDefault(v => v.FlattenName.Contains(lastName));
						if (varData != null)
						{
							LoadValuesSpecForArrayVariables(ns, element, variable, varData);
						}

						// An array member is written into its variable data, not returned. Null is
						// also returned when the base variable exists but no member matches, so
						// unmatched members are dropped silently.
						return null;
					}
				}
				else
				{
					// If we can't find it at all, it must be newly-deconstructed - create it.
					variable = modelForVariable.AddVariable(lastName);
				}
			}

			if (variable == null)
				return null;

			// The Type element holds the type's display name, which is resolved back to the
			// internal VarType. Unknown names keep the existing type.
			var varType = (string)element.Element(ns + "Type");
			if (varType != null)
			{
				var variableType = SystemVariableTypes.GetVariableTypeObjectByDisplayName(varType);
				if (variableType != null)
					variable.VarType = variableType.VarType;
			}

			// The Type is applied first so that unit validation and conversion use the imported
			// type.
			if (variable.VarType != null)
                LoadFromXmlMinMaxValue(variable, element);
            else
                LoadFromXmlMinMaxValueWithoutVarType(variable, element);

			var desc = (string)element.Element(ns + "Description");
			if (!string.IsNullOrEmpty(desc))
			{
				variable.Description = desc;
			}

			// Several Specified elements, one per mode, may be present. Elements without a
			// Mode attribute are read as Process; an unrecognised Mode is ignored.
			var specifieds = element.Elements(ns + "Specified").ToArray();
			foreach (XElement specified in specifieds)
			{
				if (specified != null)
				{
					LoadFromXmlSpecified(specified, variable);
				}
			}

			return variable;
		}

		/// <summary>
		///      Load values and specified values from XML for array variables.
		/// </summary>
		/// <param name="ns">The namespace to use.</param>
		/// <param name="element">The XML element.</param>
		/// <param name="variable">The variable.</param>
		/// <param name="varData">The variable data.</param>
		public static void LoadValuesSpecForArrayVariables(XNamespace ns, XContainer element, IVariable variable, ILmVariableData varData)
		{

			if (variable.VarType != null)
				LoadFromXmlVarDataValue(variable, element, ns, varData);
			else
				LoadFromXmlVarDataValueWithoutVarType(element, ns, varData);

			var specifieds = element.Elements(ns + "Specified").ToArray();
			foreach (XElement specified in specifieds)
			{
				if (specified != null)
				{
					LoadFromXmlSpecified(specified, varData);
				}
			}
		}

		/// <summary>
		///      Loads the fixed and free data from XML for the variable the specified properties are related to the variable not
		///      variable data
		/// </summary>
		/// <param name="xmlSpecified">The XML specified.</param>
		/// <param name="variable">The variable.</param>
		private static void LoadFromXmlSpecified(XElement xmlSpecified, IVariable variable)
		{
			string mode = (string)xmlSpecified.Attribute("Mode") ?? "Process";
			switch (mode)
			{
				case "Process":
					// An empty element means true, matching how export writes a fixed flag in the
					// current mode.
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						variable.Process = true;
					else
						variable.Process = (bool)xmlSpecified;
					// The per-mode lookup is kept in step with the property just set.
					SetFixedFreeModeLookUp(variable, mode, variable.Process);
					break;

				case "FluidFlow":
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						variable.FluidFlow = true;
					else
						variable.FluidFlow = (bool)xmlSpecified;
					SetFixedFreeModeLookUp(variable, mode, variable.FluidFlow);
					break;

				case "Dynamics":
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						variable.Dynamics = true;
					else
						variable.Dynamics = (bool)xmlSpecified;
					SetFixedFreeModeLookUp(variable, mode, variable.Dynamics);
					break;

				default:
					return;
			}
		}

		/// <summary>
		///      Loads the fixed and free data from XML for the variable data only the specified properties are
		///      related to the variable data
		/// </summary>
		/// <param name="xmlSpecified">The XML specified.</param>
		/// <param name="varData">The variable data.</param>
		private static void LoadFromXmlSpecified(XElement xmlSpecified, ILmVariableData varData)
		{
			string mode = (string)xmlSpecified.Attribute("Mode") ?? "Process";
			switch (mode)
			{
				case "Process":
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						varData.Process = true;
					else
						varData.Process = (bool)xmlSpecified;
					SetFixedFreeModeLookUp(varData, mode, varData.Process);
					break;

				case "FluidFlow":
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						varData.FluidFlow = true;
					else
						varData.FluidFlow = (bool)xmlSpecified;
					SetFixedFreeModeLookUp(varData, mode, varData.FluidFlow);
					break;

				case "Dynamics":
					if (string.IsNullOrEmpty(xmlSpecified.Value))
						varData.Dynamics = true;
					else
						varData.Dynamics = (bool)xmlSpecified;
					SetFixedFreeModeLookUp(varData, mode, varData.Dynamics);
					break;

				default:
					return;
			}
		}

		/// <summary>
		///      Sets the fixed free mode look up for the variable
		/// </summary>
		/// <param name="variable">The variable to set fix or free.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="fix">fixed.</param>
		private static void SetFixedFreeModeLookUp(IVariable variable, string mode, bool fix)
		{
			// The indexer assignment adds the mode key or overwrites an existing one.
			variable.FixedFreeModeLookup[mode] = fix;

		}

		/// <summary>
		///      Sets the fixed free mode look up for the variable data
		/// </summary>
		/// <param name="variableData">The variable to set fix or free data.</param>
		/// <param name="mode">The mode.</param>
		/// <param name="fix">fixed.</param>
		private static void SetFixedFreeModeLookUp(ILmVariableData variableData, string mode, bool fix)
		{
			variableData.FixedFreeModeLookup[mode] = fix;

		}

		#endregion

	}
}
