using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
  /// <summary>
  /// Class provides Parameter methods related to import and export to an xml document.
  /// </summary>
  public static class ParameterImportExportMethods
  {
    /// <summary>
    /// Method to assemble the Parameter import and export XML message.
    /// </summary>
    /// <param name="parameter">Parameter to assemble into.</param>
    /// <param name="ns">The namespace.</param>
    /// <param name="elements">List of XElement objects.</param>
    /// <returns>The constructed and assembled XML Message.</returns>
    public static XElement AssembleSimulationXmlMsg(this IParameter parameter, XNamespace ns, params XElement[] elements)
    {
      AssertUtilities.IsNotNull(parameter);

      // The name "dt" is matched case-insensitively, so "DT" also counts; it omits its default
      // description and never writes a Type.
      var isSimulationDtParameter = parameter.Name.Equals("dt", StringComparison.OrdinalIgnoreCase);

      if (isSimulationDtParameter)
      {
        // An untouched dt parameter yields null, so callers must handle a null element.
        var isValid = ValidateSimulationDtParameter(parameter);
        if (!isValid)
        {
          return null;
        }
      }

      // XElement ignores the null content; the caller's elements come first, ahead of Name,
      // Description and the values.
      var element = new XElement(
        ns + parameter.ItemTypeString,
        null,
        elements);

      // Only export a name if it is not empty.
      if (!string.IsNullOrEmpty(parameter.Name))
      {
        var name = new XElement(ns + "Name", parameter.Name);
        element.Add(name);
      }

      // Do not export description if it is default description.
      if (!string.IsNullOrEmpty(parameter.Description) && 
        (!isSimulationDtParameter || parameter.Description != string.Format(CultureInfo.InvariantCulture, "Simulation Time Step")))
      {
        var description = new XElement(ns + "Description", parameter.Description);
        element.Add(description);
      }

      AssembleSimulationXmlMsgValues(parameter, ns, element, isSimulationDtParameter);

      return element;
    }

    /// <summary>
    /// Helper method to assemble simulation XML message values.
    /// </summary>
    /// <param name="parameter">Parameter to use.</param>
    /// <param name="ns">The namespace.</param>
    /// <param name="element">The existing element to dump the new elements into.</param>
    /// <param name="isSimulationDtParameter">Flag to indicate if this is the simulation dt parameter.</param>
    private static void AssembleSimulationXmlMsgValues(IParameter parameter, XNamespace ns, XElement element, bool isSimulationDtParameter)
    {
      // Integer parameters write the data type name; Real parameters write the variable type
      // display name, which AddTypeToParameter maps back on import.
      if (parameter.ParameterDataType == LmParameterDataType.IntegerType)
      {
        XElement datatype = new XElement(ns + "Type", parameter.ParameterDataType);
        element.Add(datatype);
      }
      else if (parameter.ParameterDataType == LmParameterDataType.RealType
        && !string.IsNullOrEmpty(parameter.ParameterType))
      {
        if (!isSimulationDtParameter)
        {
          VariableType variableType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
          if (null != variableType)
          {
            string displayName = variableType.DisplayName;
            XElement datatype = new XElement(ns + "Type", displayName);
            element.Add(datatype);
          }
        }

        // Sets the value of the parameter to property UOM.
        if (parameter.UnitsOfMeasure.UseTheValue)
        {
          XElement uom = new XElement(ns + "UOM", parameter.DisplayUnits);
          element.Add(uom);
        }
      }

      // Set change required if not set.
      if (parameter.IsChangeRequired)
      {
        // An empty element; its presence alone marks the parameter as required.
        XElement req = new XElement(ns + "Required");
        element.Add(req);
      }

      AssembleXmlMsgParameterType(parameter, ns, element);
    }

    /// <summary>
    /// Assemble the min or max XML message.
    /// </summary>
    /// <param name="parameter">Parameter.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="element">XML element.</param>
    private static void AssembleXmlMsgParameterType(IParameter parameter, XNamespace ns, XElement element)
    {
      if (parameter.ParameterDataType == LmParameterDataType.RealType)
      {
        // Add the value if it is overridden.
        bool exportValue = ExportParameterValue(parameter);

        // Value is stored using its native uom, need to convert to display uom.
        bool isConvertedValue = false;
        // Conversion runs only when the unit override is on and the units differ; otherwise the
        // stored value is written as is below.
        if (parameter.UnitsOfMeasure.UseTheValue
          && parameter.DisplayUnits != parameter.InternalUnit
          && exportValue)
        {
          var valString = UomConverter.Convert(
              parameter.DisplayUnits,
              parameter.InternalUnit,
              parameter.InstanceValue.ConvertType<double>(),
              parameter.ParameterType).
            ToString(CultureInfo.InvariantCulture);

          XElement val = new XElement(ns + "Value", valString);
          element.Add(val);
          isConvertedValue = true;
        }

        // Add the value if it is overridden.
        if (exportValue && !isConvertedValue)
        {
          XElement val = new XElement(ns + "Value", parameter.InstanceValue);
          element.Add(val);
        }

        // Min and Max are written only when the user set them, converted in the same way as the
        // value.
        if (parameter.IsMinSetByUser)
        {
          var minValString = UomConverter.Convert(
              parameter.DisplayUnits,
              parameter.InternalUnit,
              parameter.MinValue.ConvertType<double>(),
              parameter.ParameterType).
            ToString(CultureInfo.InvariantCulture);
          XElement min = new XElement(ns + "Min", minValString);
          element.Add(min);
        }

        if (parameter.IsMaxSetByUser)
        {
          var maxValString = UomConverter.Convert(
              parameter.DisplayUnits,
              parameter.InternalUnit,
              parameter.MaxValue.ConvertType<double>(),
              parameter.ParameterType).
            ToString(CultureInfo.InvariantCulture);
          XElement max = new XElement(ns + "Max", maxValString);
          element.Add(max);
        }
      }

      if (parameter.ParameterDataType == LmParameterDataType.IntegerType)
      {
        if (parameter.InstanceValue != null && parameter.IsSetByUser)
        {
          XElement val = new XElement(ns + "Value", parameter.InstanceValue);
          element.Add(val);
        }

        // Only add the min/max if they don't equal the default, or the value has been set by the user.
        if (parameter.MinValue != null)
        {
          // An integer Min or Max of 0 counts as default and is left out unless the value was set
          // by the user; Min 5 writes <Min>5</Min>, Min 0 writes nothing.
          if ((int)parameter.MinValue != 0 || parameter.IsSetByUser)
          {
            XElement min = new XElement(ns + "Min", parameter.MinValue);
            element.Add(min);
          }
        }

        // Only add the min/max if they don't equal the default.
        if (parameter.MaxValue != null)
        {
          if ((int)parameter.MaxValue != 0 || parameter.IsSetByUser)
          {
            XElement max = new XElement(ns + "Max", parameter.MaxValue);
            element.Add(max);
          }
        }
      }
    }

    /// <summary>
    /// Method to determine if a parameter value should be exported or not.
    /// </summary>
    /// <param name="parameter">The parameter to examine.</param>
    /// <returns>True if it should be exported, otherwise false.</returns>
    private static bool ExportParameterValue(IParameter parameter)
    {
      // A value is exported when the user set it or when it differs from the default, even if
      // unchanged by the user.
      return parameter.IsSetByUser || !parameter.IsValueInDefault();
    }

    /// <summary>
    /// This helper method adds a UOM to a parameter.
    /// </summary>
    /// <param name="element">XElement to read from.</param>
    /// <param name="ns">Name space.</param>
    /// <param name="parameter">The parameter to update.</param>
    private static void AddUomToParameter(XElement element, XNamespace ns, IParameter parameter)
    {
      // Only the first UOM element counts; later ones are ignored.
      var displayUnits = (from del in element.Elements(ns + "UOM") select (string)del)
          .FirstOrDefault();
      if (!string.IsNullOrEmpty(displayUnits))
      {
        // Check to see if the unit exist from parameter type.
        VariableType variableType = SystemVariableTypes.GetVariableTypeObject(parameter.ParameterType);
        // The unit must belong to the parameter's variable type, so the Type must already be
        // loaded; LoadModelParameters calls AddTypeToParameter first for this reason.
        if (variableType != null && variableType.CheckIfUnitExists(displayUnits))
        {
          parameter.DisplayUnits = displayUnits;
          if (parameter.UnitsOfMeasure != null && !parameter.UnitsOfMeasure.UseTheValue)
          {
            // The UOM was overridden, so set the parameter to use the UOM.
            parameter.UnitsOfMeasure.UseTheValue = true;
          }
        }
        else
        {
          // If the UOM is invalid, fall back to internal unit.
          parameter.DisplayUnits = parameter.InternalUnit;
        }
      }
      else if (parameter.DisplayUnits == null && parameter.InternalUnit != null)
      {
        // With no UOM element, a missing display unit is filled from the internal unit; an
        // existing one is kept.
        parameter.DisplayUnits = parameter.InternalUnit;
      }
    }

    /// <summary>
    /// Adds a type to a parameter.
    /// </summary>
    /// <param name="element">XElement to read from.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="parameter">The parameter to update.</param>
    private static void AddTypeToParameter(XElement element, XNamespace ns, IParameter parameter)
    {
      var varType = (from del in element.Elements(ns + "Type") select (string)del)
          .FirstOrDefault();
      // An empty Type element gives an empty string, not null, so it is still assigned.
      if (varType != null)
      {
        parameter.ParameterType = varType;

        if (parameter.ParameterDataType == LmParameterDataType.RealType)
        {
          // If the type is a display name, replace it with its variable type.
          VariableType variableType = SystemVariableTypes.GetVariableTypeObjectByDisplayName (varType);
          if (null != variableType)
          {
            parameter.ParameterType = variableType.VarType;
            return;
          }
        }
      }
      else
      {
        // If we can't find a type, revert to 1 (which is real) and turn on the error.
        if (parameter.ParameterType == null)
        {
          parameter.ParameterDataType = LmParameterDataType.RealType;
          parameter.HasError = true;
        }
      }
    }

    /// <summary>
    /// This helper method adds a description to a parameter.
    /// </summary>
    /// <param name="element">XElement to read from.</param>
    /// <param name="ns">Name space.</param>
    /// <param name="parameter">The parameter to update.</param>
    private static void AddDescriptionToParameter(XElement element, XNamespace ns, IParameter parameter)
    {
      var description = (from del in element.Elements(ns + "Description") select (string)del)
          .FirstOrDefault();
      // An empty or missing description keeps the current one.
      if (!string.IsNullOrEmpty(description))
      {
        parameter.Description = description;
      }
    }

    /// <summary>
    /// This helper method adds a isfavorite to a parameter.
    /// </summary>
    /// <param name="element">XElement to read from.</param>
    /// <param name="ns">Name space.</param>
    /// <param name="parameter">The parameter to update.</param>
    private static void AddFavoriteToParameter(XElement element, XNamespace ns, IParameter parameter)
    {
      var isFavorite = (from del in element.Elements(ns + "Favorite") select (string)del)
        .FirstOrDefault();
      if (isFavorite != null)
      {
        parameter.IsFavoriteOverridden = true;
        // An empty Favorite element means favourite; any text, such as "false", means not. This
        // matches how CompareParameters writes Favorite.
        parameter.IsFavorite = string.IsNullOrEmpty(isFavorite);
      }
    }

    /// <summary>
    /// Updates parameter in a model.
    /// </summary>
    /// <param name="mod">The model holding the parameter.</param>
    /// <param name="varName">The name of parameter, can be null.</param>
    /// <param name="isMain">Will be true if its the main model.</param>
    /// <returns>The newly created or found parameter.</returns>
    private static IParameter UpdateParameterInModel(LmModelBase mod, string varName, bool isMain)
    {
      IParameter parameter = null;

      if (mod != null)
      {
        // A null name always creates a parameter under a generated name, even when the model is
        // not the main one.
        if (varName == null)
        {
          varName = mod.UniqueName("Param");
          parameter = mod.AddParameter(varName);
        }
        else if (!mod.TryGetParameter(varName, out parameter))
        {
          // If not main model, do not create a stub.
          if (isMain)
          {
            parameter = mod.AddParameter(varName);
          }
          else
          {
            LogUtilities.WriteLine(string.Format(CultureInfo.InvariantCulture, "Simulation Import: Import Simulation parameter {0} for model {1} failed", varName, mod.Name));
          }
        }
      }

      return parameter;    
    }

    /// <summary>
    /// Helper method that validates whether to create the dt simulation parameter.
    /// </summary>
    /// <param name="parameter">Parameter to use.</param>
    /// <returns>True if it is valid, otherwise false.</returns>
    private static bool ValidateSimulationDtParameter(IParameter parameter)
    {
      // If the dt parameter has not been altered in any way, do not create the parameter.
      if (parameter.Description != string.Format(CultureInfo.InvariantCulture, "Simulation Time Step"))
      {
        return true;
      }

      if (parameter.UnitsOfMeasure.UseTheValue)
      {
        return true;
      }

      if (ExportParameterValue(parameter))
      {
        return true;
      }

      if (parameter.IsMaxSetByUser)
      {
        return true;
      }

      if (parameter.IsMinSetByUser)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// This helper method loads the from xml on the min max value attributes.
    /// </summary>
    /// <param name="ns">Name space.</param>
    /// <param name="parameter">Parameter to load.</param>
    /// <param name="element">Xml element.</param>
    private static void LoadFromXmlMinMaxValue(XNamespace ns, IParameter parameter, XElement element)
    {
      XElement valExpSource = element.Element(ns + "Value");
      XElement minExpSource = element.Element(ns + "Min");
      XElement maxExpSource = element.Element(ns + "Max");

      // Values load first, then the badge colour and error state are refreshed from them.
      parameter.LoadFromXmlParameterDataType(element, valExpSource, ns, maxExpSource, minExpSource, true);
      parameter.UpdateBadgeColor();
      parameter.UpdateError();
    }

    /// <summary>
    /// Assembles the model parameter XML message.
    /// </summary>
    /// <param name="simObj">Instance parameter.</param>
    /// <param name="sourceParameter">Source parameter.</param>
    /// <param name="modelName">The name of the model holding the parameter, used as a submodel namespace.</param>
    /// <param name="isSubmodel">True if it is a submodel, may need to prepend namespace to the name.</param>
    /// <param name="ns">Namespace.</param>
    /// <returns>The model parameter XML message element.</returns>
    public static XElement AssembleModelParameterXmlMsg(ISimObject simObj, ISimObject sourceParameter, string modelName, bool isSubmodel, XNamespace ns)
    {
      var source = sourceParameter as IParameter;
      var parameter = simObj as IParameter;

      if (parameter != null)
      {
        return CompareParameters(parameter, source, modelName, isSubmodel, ns);
      }

      return null;
    }

    /// <summary>
    /// Helper method to compare parameters.
    /// </summary>
    /// <param name="instanceParameter">Instance parameter.</param>
    /// <param name="sourceParameter">Source parameter.</param>
    /// <param name="modelName">The name of the model holding the parameter, used as a submodel namespace.</param>
    /// <param name="isSubmodel">True if it is a submodel, may need to prepend namespace to the name.</param>
    /// <param name="ns">Namespace.</param>
    /// <returns>The model parameter XML message element.</returns>
    private static XElement CompareParameters(IParameter instanceParameter, IParameter sourceParameter, string modelName, bool isSubmodel, XNamespace ns)
    {
      // Parameters with no override produce no element, and the result is null.
      if (ValidateInstanceOverridden(instanceParameter))
      {
        XElement element = new XElement(ns + instanceParameter.ItemTypeString, null);

        if (isSubmodel)
        {
          // A submodel name is prefixed, so model "Pump" and parameter "Speed" give "Pump.Speed",
          // which LoadModelParameters splits at the last dot.
          element.Add(new XElement(ns + "Name", modelName + "." + instanceParameter.Name));
        }
        else
        {
          element.Add(new XElement(ns + "Name", instanceParameter.Name));
        }

        if (instanceParameter.Description != sourceParameter.Description)
        {
          element.Add(new XElement(ns + "Description", instanceParameter.Description));
        }

        if (instanceParameter.IsFavoriteOverridden)
        {
          element.Add(
            instanceParameter.IsFavorite
              ? new XElement(ns + "Favorite")
              : new XElement(ns + "Favorite", instanceParameter.IsFavorite));
        }

        // Each typed branch returns its element; data types other than these four give null even
        // when overridden.
        if (instanceParameter.ParameterDataType == LmParameterDataType.RealType)
        {
          return CompareParametersReal(instanceParameter, sourceParameter, ns, element);
        }

        if (instanceParameter.ParameterDataType == LmParameterDataType.EnumerationType)
        {
          return CompareParametersEnumeration(instanceParameter, sourceParameter, ns, element);
        }

        if (instanceParameter.ParameterDataType == LmParameterDataType.IntegerType)
        {
          return CompareParametersInteger(instanceParameter, sourceParameter, ns, element);

        }

        if (instanceParameter.ParameterDataType == LmParameterDataType.FluidType)
        {
          // The fluid name is written only when neither the parameter nor its fluid is in the top
          // library namespace; otherwise the raw instance value is written.
          if (instanceParameter.GetFluidType != null && !instanceParameter.IsTopObjectLibraryNameSpace && !instanceParameter.GetFluidType.IsTopObjectLibraryNameSpace)
          {
            element.Add(new XElement(ns + "Value", instanceParameter.GetFluidType.Name));
          }
          else
          {
            // Write existing value (checkbox) to xml.
            element.Add(new XElement(ns + "Value", instanceParameter.InstanceValue));
          }

          // IsSetByUser is written only when it is false.
          if (!instanceParameter.IsSetByUser)
          {
            element.Add(new XElement(ns + "IsSetByUser", instanceParameter.IsSetByUser));
          }

          return element;
        }
      }

      return null;
    }

    /// <summary>
    /// Compare parameters enumeration.
    /// </summary>
    /// <param name="instanceParameter">Instance parameter.</param>
    /// <param name="sourceParameter">Source parameter.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="element">XML element.</param>
    /// <returns>The XML element to hold the enumeration parameter.</returns>
    private static XElement CompareParametersEnumeration(IParameter instanceParameter, IParameter sourceParameter, XNamespace ns, XElement element)
    {
      // Enumeration values are compared as strings.
      if (instanceParameter.IsSetByUser || (string)instanceParameter.InstanceValue != (string)sourceParameter.InstanceValue)
      {
        element.Add(new XElement(ns + "Value", instanceParameter.InstanceValue));
      }

      return element;
    }

    /// <summary>
    /// Compare parameters of real data type.
    /// </summary>
    /// <param name="instanceParameter">Instance parameter.</param>
    /// <param name="sourceParameter">Source parameter.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="element">XML element.</param>
    /// <returns>The model parameter XML message element.</returns>
    private static XElement CompareParametersReal(IParameter instanceParameter, IParameter sourceParameter, XNamespace ns, XElement element)
    {
      bool converted = false;
      bool exportValue = ExportParameterValue(instanceParameter);

      // Write UOM if it is overridden.
      if (instanceParameter.UnitsOfMeasure.UseTheValue)
      {
        element.Add(new XElement(ns + "UOM", instanceParameter.DisplayUnits));

        if (instanceParameter.DisplayUnits != instanceParameter.InternalUnit && exportValue)
        {
          // Convert the parameter value between display uom and internal uom.
          var val = UomConverter.Convert(
              instanceParameter.DisplayUnits,
              instanceParameter.InternalUnit,
              instanceParameter.InstanceValue.ConvertType<double>(),
              instanceParameter.ParameterType)
            .ToString(CultureInfo.InvariantCulture);

          element.Add(new XElement(ns + "Value", val));
          converted = true;
        }
      }

      // Write existing value to xml.
      if (exportValue && !converted)
      {
        element.Add(new XElement(ns + "Value", instanceParameter.InstanceValue));
      }

      var instanceMinValue = instanceParameter.MinValue.ConvertType<double>();
      var instanceMaxValue = instanceParameter.MaxValue.ConvertType<double>();
      // An absolute tolerance of 1e-10, so limits of 0 and 5e-11 count as equal and are not
      // written unless set by the user.
      var tolerance = 1e-10;

      if (Math.Abs(instanceMinValue - sourceParameter.MinValue.ConvertType<double>()) > tolerance || instanceParameter.IsMinSetByUser)
      {
        var val = UomConverter.Convert(
            instanceParameter.DisplayUnits,
            instanceParameter.InternalUnit,
            instanceMinValue,
            instanceParameter.ParameterType)
          .ToString(CultureInfo.InvariantCulture);

        element.Add(new XElement(ns + "Min", val));
      }

      if (Math.Abs(instanceMaxValue - sourceParameter.MaxValue.ConvertType<double>()) > tolerance || instanceParameter.IsMaxSetByUser)
      {
        var val = UomConverter.Convert(
            instanceParameter.DisplayUnits,
            instanceParameter.InternalUnit,
            instanceMaxValue,
            instanceParameter.ParameterType)
          .ToString(CultureInfo.InvariantCulture);
        element.Add(new XElement(ns + "Max", val));
      }

      return element;
    }

    /// <summary>
    /// Compare parameters of integer data type.
    /// </summary>
    /// <param name="instanceParameter">Instance parameter.</param>
    /// <param name="sourceParameter">Source parameter.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="element">XML element.</param>
    /// <returns>The XML element to hold the integer parameter.</returns>
    private static XElement CompareParametersInteger(IParameter instanceParameter, IParameter sourceParameter, XNamespace ns, XElement element)
    {
      // Values are compared with boxed Equals, so the same number stored as different numeric
      // types counts as changed.
      if (!object.Equals(instanceParameter.InstanceValue, sourceParameter.InstanceValue) || instanceParameter.IsSetByUser)
      {
        element.Add(new XElement(ns + "Value", instanceParameter.InstanceValue));
      }

      if ((int?)instanceParameter.MinValue != (int?)sourceParameter.MinValue || instanceParameter.IsMinSetByUser)
      {
        element.Add(new XElement(ns + "Min", instanceParameter.MinValue));
      }

      if ((int?)instanceParameter.MaxValue != (int?)sourceParameter.MaxValue || instanceParameter.IsMaxSetByUser)
      {
        element.Add(new XElement(ns + "Max", instanceParameter.MaxValue));
      }

      return element;
    }

    /// <summary>
    /// Validate instance parameter overridden.
    /// </summary>
    /// <param name="instanceParameter">Instance parameter.</param>
    /// <returns>True if parameter has been overridden, otherwise false.</returns>
    private static bool ValidateInstanceOverridden(IParameter instanceParameter)
    {
      if (instanceParameter.IsSetByUser)
      {
        return true;
      }

      if (instanceParameter.UnitsOfMeasure.UseTheValue)
      {
        return true;
      }

      // A fluid parameter with any non-empty value counts as overridden.
      if (instanceParameter.ParameterDataType == LmParameterDataType.FluidType && !instanceParameter.InstanceValue.Equals(string.Empty))
      {
        return true;
      }

      if (instanceParameter.IsFavoriteOverridden)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Loads the model parameter.
    /// </summary>
    /// <param name="mod">Model.</param>
    /// <param name="ns">Namespace.</param>
    /// <param name="element">XML element to hold the parameter.</param>
    /// <returns>ISimObject.</returns>
    public static ISimObject LoadModelParameters(LmModelBase mod, XNamespace ns, XElement element)
    {
      LmModelBase parent = mod;
      string varName = (string)element.Element(ns + "Name");
      // For "A.B.P", the submodel path is ["A","B"] and the parameter name is "P". With no dot,
      // the whole name is used as the model path.
      int index = varName.LastIndexOf('.');
      LmModelBase submodel = null;

      // Split off the submodel path before the last dot.
      var namespaces = index >= 0
          ? varName.Substring(0, index).Split('.')
          : new[] { varName };
      submodel = mod.FindModel(namespaces);
      // When no submodel is found, the parameter is looked up on the given model.
      if (submodel != null)
      {
        parent = submodel;
      }

      varName = index >= 0
          ? varName.Substring(index + 1)
          : varName;
      // Passing false means a parameter missing from the model is never created here.
      var parameter = UpdateParameterInModel(parent, varName, false);

      if (parameter == null)
      {
        return null;
      }

      AddDescriptionToParameter(element, ns, parameter);
      AddFavoriteToParameter(element, ns, parameter);
      // Type must be loaded before UOM, because unit validation depends on it.
      AddTypeToParameter(element, ns, parameter);
      AddUomToParameter(element, ns, parameter);

      // This should be the last thing we do.  Regardless of use the value for UOM, we load the min and max.
      LoadFromXmlMinMaxValue(ns, parameter, element);

      return parameter;
    }
  }
}
