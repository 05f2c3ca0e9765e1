using System;
using System.Xml.Linq;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using Ixvoto.RuleEngine;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
  /// <summary>
  /// A factory to build an character parameter or a model parameter.
  /// </summary>
  public static class ParameterFactory
  {
    /// <summary>
    /// Creates a parameter from the XML element.
    /// </summary>
    /// <param name="owner">Owner of the parameter.</param>
    /// <param name="element">XElement, XML holding parameter info.</param>
    /// <returns>Interface.</returns>
    public static IParameter CreateFromXml(ISimObject owner, XElement element)
    {
      // Schema namespace shared by every element name read from the parameter XML.
      const string nameSpace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      XNamespace ns = nameSpace;

      // Casting a missing element to string gives null; the model branch then replaces a null or
      // empty name with a generated one.
      var nameVal = (string)element.Element(ns + "Name");

      IParameter parameter;
      var lmModel = owner as LmModelBase;

      // Only model owners get name validation and reuse of existing parameters; any other owner
      // gets a new parameter under the raw name, which may be null.
      if (lmModel != null)
      {
        nameVal = string.IsNullOrEmpty(nameVal) ? lmModel.UniqueName("Param") : nameVal;
        try
        {
          // An invalid name is reported by a RulesValidationException, not a return value, so the
          // catch below swaps in a generated name.
          LmModelBase.ValidateNameRuleByType(nameVal, ModelKernel.TypeId.GetKeyType(typeof(IParameter)), null);
        }
        catch (RulesValidationException)
        {
          // Invalid name, fall back to a unique name.
          nameVal = lmModel.UniqueName("Param");
        }
        // A parameter with this name that already exists is reused and reloaded from the XML
        // rather than duplicated.
        lmModel.TryGetParameter(nameVal, out parameter);

        if (parameter == null)
        {
          try
          {
            // AddParameter signals a name clash with ArgumentException; the retry happens once,
            // and a second failure propagates.
            parameter = lmModel.AddParameter(nameVal);
          }
          catch (ArgumentException)
          {
            // Name already exists, retry with a unique name.
            nameVal = lmModel.UniqueName("Param");
            parameter = lmModel.AddParameter(nameVal);
          }
        }
      }
      else
      {
        parameter = LmParameterShared.CreateLmParameter(owner, nameVal);
      }

      if (parameter != null)
      {
        // Load the params from XElement.
        LoadFromXmlVisitor.LoadFrom(parameter, element);
      }

      return parameter;
    }    

    /// <summary>
    /// Creates the hidden MODE parameter that only contains a property in the settings page based on an empty model.    
    /// </summary>
    /// <returns>The empty mode parameter.</returns>
    public static IParameter CreateEmptyModeParameter()
    {
      // A null owner leaves this parameter attached to no model.
      var param = LmParameterShared.CreateLmParameter(null, "MODE");

      // The parameter type is Enumeration = 2.
      param.ParameterDataType = LmParameterDataType.EnumerationType;

      // Must be able to support all 3 types since the search results can have other valid modes that would be lost.
      param.ParameterEnumValues = "Process,FluidFlow,Dynamics";
      // An empty default leaves no mode preselected.
      param.DefaultValue = string.Empty;

      return param;
    }
  }
}
