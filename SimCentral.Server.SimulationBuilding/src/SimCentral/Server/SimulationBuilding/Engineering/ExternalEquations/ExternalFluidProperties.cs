/*
 * Supplies thermodynamic property values for fluid types to external equations by querying an
 * external thermo DLL and caching the results per property and component.
 * PopulateFluidPropertiesData is the entry point. Under a lock on the simulation's fluid
 * properties, it first checks which fluid each parameter now points to. Then, for each fluid, it
 * reuses cached values and fetches only the missing ones, or refetches everything when the fluid's
 * revision has changed or the fluid has not been seen before. Whole-property requests are returned
 * as per-component value maps, while component requests such as "Prop[Comp]" are substituted as
 * numbers directly into the formula string. CreateExternalFluid and ExternalThermoInterface
 * resolve the DLL and class from the fluid's thermo type and build the equation set type that
 * callers query and then dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;



namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
  /// <summary>
  /// Class to handle Fluid Properties
  /// </summary>
  public class ExternalFluidProperties
  {
    /// <summary>
    /// Only its FluidProperties object is used here, as the lock that serializes every access to
    /// the caches below.
    /// </summary>
    private readonly ISimulation simulation;

    /// <summary>
    /// Value for undefined values from dlls
    /// </summary>
    private const double Undef = -1e+35;

    /// <summary>
    /// Revision each fluid type had when its properties were last fetched in full. A fluid is added
    /// only after an equation set was created, and removed when a parameter switches away from it.
    /// </summary>
    private readonly Dictionary<IFluidType, int> mapOfFluidAndRevisionForThermoProperties = new Dictionary<IFluidType, int>();
    /// <summary>
    /// Cache of fetched values: property key mapped to component name mapped to value. For a
    /// component request, the key is the part before '['. Values at or below Undef are stored as 0.
    /// </summary>
    private readonly Dictionary<string, Dictionary<string, double>> fluidPropertiesData = new Dictionary<string, Dictionary<string, double>>();
    /// <summary>
    /// Last known fluid name for each parameter name, used to detect a parameter switching fluids.
    /// </summary>
    private readonly Dictionary<string, string> fluidParameterMap = new Dictionary<string, string>();
    /// <summary>
    /// Fluid name mapped to every property key ever requested for it, so that a revision change can
    /// evict all of them.
    /// </summary>
    private readonly Dictionary<string, HashSet<string>> parameterPropertyMap = new Dictionary<string, HashSet<string>>();

    public ExternalFluidProperties(ISimulation simulation)
    {
      this.simulation = simulation;
    }


    /// <summary>
    /// Returns whole-property values keyed by prefix + "." + property key, each a map of component
    /// name to value. In fluidProperties, a non-null value names the component of a "Prop[Comp]"
    /// request. formula is rewritten in place, and component names not found in the fluid are added
    /// to missingComponents. Fluids whose equation set cannot be created contribute nothing.
    /// </summary>
    public Dictionary<string, Dictionary<string, double>> PopulateFluidPropertiesData(string prefix, Dictionary<IFluidType, Dictionary<string, string>> fluidProperties,
                                                                                            Dictionary<string, string> parameterMap, ref string formula, ref HashSet<string> missingComponents)
    {
      var propertiesDict = new Dictionary<string, Dictionary<string, double>>();
      lock (simulation.FluidProperties)
      {
        // Runs first so that cache entries tied to a parameter that now points to another fluid
        // are evicted before any lookups below.
        UpdateFluidParameterMap(parameterMap);
        foreach (var fluidProperty in fluidProperties)
        {
          // Seen before: the stored revision is compared with the current one to choose between a
          // partial and a full refetch.
          if (mapOfFluidAndRevisionForThermoProperties.TryGetValue(fluidProperty.Key, out int rev))
          {
            foreach (var prop in fluidProperty.Value)
            {
              if (!parameterPropertyMap.ContainsKey(fluidProperty.Key.Name))
              {
                parameterPropertyMap[fluidProperty.Key.Name] = new HashSet<string>();
              }
              //Store all the props used by a fluid type
              parameterPropertyMap[fluidProperty.Key.Name].Add(prop.Key);
            }
            // Collects requested properties that are not in the cache; they are then all read
            // through one equation set.
            var missingProps = new Dictionary<string, string>();
            if (rev == fluidProperty.Key.Revision)
            {
              UpdateMissingProps(prefix, ref formula, missingComponents, fluidProperty, missingProps, propertiesDict);
              // Must follow UpdateMissingProps, which fills missingProps; no equation set is
              // created when it stays empty.
              FillFluidPropertiesForMissingProps(prefix, ref formula, missingComponents, missingProps, fluidProperty, propertiesDict);
            }
            else
            {
              //clear all the properties of the fluid type
              foreach (var prop in parameterPropertyMap[fluidProperty.Key.Name])
              {
                // Revision changed, so every cached value for this fluid's properties is stale and
                // must be refetched. A component's property ("Prop[Comp]") is cached under "Prop".
                fluidPropertiesData.Remove(prop.Split('[')[0]);
              }
              // A full refetch also stores the new revision, so the next call with an unchanged
              // revision takes the cached path.
              UpdateFluidProperties(prefix, ref formula, fluidProperty, propertiesDict, ref missingComponents);
            }
          }
          else
          {
            //This is when the simulation is loaded new. Store all the props of the fluid type
            parameterPropertyMap[fluidProperty.Key.Name] = new HashSet<string>();
            foreach (var prop in fluidProperty.Value)
            {
              parameterPropertyMap[fluidProperty.Key.Name].Add(prop.Key);
            }
            UpdateFluidProperties(prefix, ref formula, fluidProperty, propertiesDict, ref missingComponents);
          }
        }
      }
      return propertiesDict;
    }

    private void UpdateMissingProps(string prefix, ref string formula, HashSet<string> missingComponents, KeyValuePair<IFluidType, Dictionary<string, string>> fluid, Dictionary<string, string> missingProps, Dictionary<string, Dictionary<string, double>> properties)
    {
      foreach (var property in fluid.Value)
      {
        var name = prefix + "." + property.Key;
        // A '[' after the first character, as in "Cp[Water]", marks a component request; a key
        // with no '[' (or one that starts with '[') is treated as a whole property.
        int bracketPos = property.Key.IndexOf('[');
        if (bracketPos > 0)
        {
          UpdatesMissingPropsForAComponentSpecified(ref formula, missingComponents, fluid, missingProps, property, bracketPos);
        }
        else
        {
          UpdateMissingPropsForAProperty(missingProps, properties, name, property);
        }
      }
    }

    private void UpdateMissingPropsForAProperty(Dictionary<string, string> missingProps, Dictionary<string, Dictionary<string, double>> properties, string name, KeyValuePair<string, string> property)
    {
      // The entry is created even when the property is missing; the later fetch overwrites it with
      // the values.
      properties[name] = new Dictionary<string, double>();
      if (fluidPropertiesData.TryGetValue(property.Key, out Dictionary<string, double> valuesPerCompForProperty))
      {
        foreach (var comp in valuesPerCompForProperty)
        {
          properties[name][comp.Key] = comp.Value;
        }
      }
      else
      {
        missingProps.Add(property.Key, property.Value);
      }
    }

    private void UpdatesMissingPropsForAComponentSpecified(ref string formula, HashSet<string> missingComponents, KeyValuePair<IFluidType, Dictionary<string, string>> fluid, Dictionary<string, string> missingProps, KeyValuePair<string, string> property, int index)
    {
      // Components are ordered by SequenceId, the same order used when the cache is filled, so
      // index loc lines up with the cached values. A negative loc is reported as a missing
      // component.
      List<string> componentNames = fluid.Key.FluidComponentDictionary.OrderBy(a => a.SequenceId).Select((IFluidComponent fluidComponent) => fluidComponent.Name).ToList();
      int loc = componentNames.GetIndexOf(property.Value);
      string propName = property.Key.Substring(0, index);
      // Values are cached under the bare name, so one fetch of "Cp" serves both "Cp[Water]" and
      // "Cp[Ethanol]".
      if (fluidPropertiesData.ContainsKey(propName))
      {
        UpdateFormulaForComponent(ref formula, missingComponents, loc, propName, componentNames, property);
      }
      else
      {
        missingProps.Add(property.Key, property.Value);
      }
    }

    private void FillFluidPropertiesForMissingProps(string prefix, ref string formula, HashSet<string> missingComponents, Dictionary<string, string> missingProps, KeyValuePair<IFluidType, Dictionary<string, string>> fluid, Dictionary<string, Dictionary<string, double>> properties)
    {
      if (missingProps.Count > 0)
      {
        if (CreateExternalFluid(fluid.Key, out IExternalEquationSetType est))
        {
          if (est != null)
          {
            foreach (var property in missingProps)
            {
              FillFluidPropertiesData(prefix, ref formula, fluid, properties, missingComponents, property, est);
            }
            // Disposed only after every missing property has been read from it.
            est.Dispose();
          }
        }
      }
    }

    private void UpdateFormulaForComponent(ref string formula, HashSet<string> missingComponents,
                                                        int i, string compProperty, List<string> comp,
                                                        KeyValuePair<string, string> property)
    {
      if (i >= 0)
      {
        // Invariant culture makes the substituted text use '.' as the decimal separator whatever
        // the server culture.
        string init = fluidPropertiesData[compProperty][comp[i]].ToString(CultureInfo.InvariantCulture);
        // Example: key "Cp[Water]" with value "Water" gives Cp["Water"]. Every occurrence of that
        // text in the formula, matched ignoring case, becomes the number, so 2*Cp["Water"] with
        // 4.18 cached becomes 2*4.18.
        string replacementString = property.Key.Replace(property.Value, "\"" + property.Value + "\"");
        formula = formula.Replace(replacementString, init, StringComparison.InvariantCultureIgnoreCase);
      }
      else
      {
        missingComponents.Add(property.Value);
      }
    }

    private void UpdateFluidParameterMap(Dictionary<string, string> parameterMap)
    {
      var fluidTypePropertiesToRemove = new Dictionary<string, Dictionary<string, double>>();
      foreach (var parameter in parameterMap)
      {
        if (fluidParameterMap.TryGetValue(parameter.Key, out string fluid))
        {
          if (fluid != parameter.Value) //This means the parameter has changed a fluid type
          {
            // Only collects keys here; the removal happens after the loop, once all parameters
            // have been checked.
            CreateMapOfPropertiesToBeDeletedFromFluidPropertiesData(parameter, fluidTypePropertiesToRemove);
            // Must run before the map update on the next line, because it finds the old fluid name
            // through fluidParameterMap. Dropping that fluid's revision forces a full refetch when
            // the fluid is next requested.
            UpdateMapOfFluidsForFluidChanges(parameter);
            fluidParameterMap[parameter.Key] = parameter.Value;
          }
        }
        else
        {
          fluidParameterMap.Add(parameter.Key, parameter.Value);
        }
      }
      foreach (KeyValuePair<string, Dictionary<string, double>> property in fluidTypePropertiesToRemove)
      {
        fluidPropertiesData.Remove(property.Key);
      }
    }

    private void CreateMapOfPropertiesToBeDeletedFromFluidPropertiesData(KeyValuePair<string, string> parameter, Dictionary<string, Dictionary<string, double>> tempProperties)
    {
      foreach (var property in fluidPropertiesData)
      {
        int lastIndex = property.Key.LastIndexOf('.');
        // Cache keys look like "Parameter.Prop"; the part before the last '.' names the parameter
        // whose entries are evicted.
        if (property.Key.Substring(0, lastIndex) == parameter.Key)
        {
          tempProperties[property.Key] = new Dictionary<string, double>();
          foreach (var comp in property.Value)
          {
            tempProperties[property.Key][comp.Key] = comp.Value;
          }
        }
      }
    }

    private void UpdateMapOfFluidsForFluidChanges(KeyValuePair<string, string> parameter)
    {
      IFluidType fluid = null;
      foreach (var fluidType in mapOfFluidAndRevisionForThermoProperties)
      {
        if (fluidType.Key.Name == fluidParameterMap[parameter.Key])
        {
          fluid = fluidType.Key;
          break;
        }
      }
      if (fluid != null)
      {
        mapOfFluidAndRevisionForThermoProperties.Remove(fluid);
      }
    }

    private void UpdateFluidProperties(string prefix, ref string formula, KeyValuePair<IFluidType, Dictionary<string, string>> fluid, Dictionary<string, Dictionary<string, double>> properties, ref HashSet<string> missingComponents)
    {
      // Create external fluid instance and get the properties
      if (CreateExternalFluid(fluid.Key, out IExternalEquationSetType est))
      {
        if (est != null)
        {
          // The revision is recorded before any values are read. A property whose
          // GetPropertyValues call fails stays uncached and is treated as missing on the next
          // call.
          mapOfFluidAndRevisionForThermoProperties[fluid.Key] = fluid.Key.Revision;
          foreach (var property in fluid.Value)
          {
            FillFluidPropertiesData(prefix, ref formula, fluid, properties, missingComponents, property, est);
          }
          est.Dispose();
        }
      }
    }

    private void FillFluidPropertiesData(string prefix, ref string formula, KeyValuePair<IFluidType, Dictionary<string, string>> fluid, Dictionary<string, Dictionary<string, double>> properties, HashSet<string> missingComponents, KeyValuePair<string, string> property, IExternalEquationSetType est)
    {
      // The key may carry a "Parameter." qualifier; only the last segment is the property name
      // passed to the equation set. propValues holds one slot per component.
      var propSplit = property.Key.Split('.');
      string prop = propSplit.Last();
      var propValues = new double[fluid.Key.FluidComponentDictionary.Count];
      var comp = fluid.Key.FluidComponentDictionary.OrderBy((a) => a.SequenceId).Select((IFluidComponent fluidComponent) => fluidComponent.Name).ToList();
      if (property.Value != null) //This is the case where a component is specified
      {
        int bracketPos = prop.IndexOf('[');
        string propName = prop.Substring(0, bracketPos);
        string param = property.Value;
        // On failure, nothing is substituted or cached for this request.
        if (est.GetPropertyValues(propName, propValues) != Severity.Ok)
        {
          return;
        }
        int loc = comp.GetIndexOf(param);
        if (loc >= 0)
        {
          // A value at or below Undef means the DLL has no value, so 0 is used.
          if (propValues[loc] <= Undef)
          {
            propValues[loc] = 0;
          }
          string init = propValues[loc].ToString(CultureInfo.InvariantCulture);
          string replacementString = property.Key.Replace(param, "\"" + param + "\"");
          formula = formula.Replace(replacementString, init, StringComparison.InvariantCultureIgnoreCase);
        }
        else
        {
          missingComponents.Add(param);
        }
        int index = property.Key.IndexOf('[');
        string key = property.Key.Substring(0, index);
        // All components' values are cached, not only the requested one, so later requests for
        // other components of the same property hit the cache.
        fluidPropertiesData[key] = new Dictionary<string, double>();
        for (int i = 0; i < propValues.Length; i++)
        {
          if (propValues[i] <= Undef)
          {
            propValues[i] = 0;
          }
          fluidPropertiesData[key][comp[i]] = propValues[i];
        }
      }
      else
      {
        AddFluidPropertiesAndPropertiesForComponents(prefix, properties, property, est, prop, propValues, comp);
      }
    }
    private void AddFluidPropertiesAndPropertiesForComponents(string prefix, Dictionary<string, Dictionary<string, double>> properties, KeyValuePair<string, string> property, IExternalEquationSetType est, string prop, double[] propValues, List<string> comp)
    {
      if (est.GetPropertyValues(prop, propValues) != Severity.Ok)
      {
        return;
      }
      // Whole-property results go both into the returned dictionary, under the prefixed name, and
      // into the cache, under the bare key.
      var name = prefix + "." + property.Key;
      properties[name] = new Dictionary<string, double>();
      fluidPropertiesData[property.Key] = new Dictionary<string, double>();
      for (int i = 0; i < propValues.Length; i++)
      {
        if (propValues[i] <= Undef)
        {
          propValues[i] = 0;
        }
        properties[name][comp[i]] = propValues[i];
        fluidPropertiesData[property.Key][comp[i]] = propValues[i];
      }
    }

    /// <summary>
    /// Returns false only when the DLL or class cannot be resolved or loaded. A true result with a
    /// null est means the equation set was not created, so callers must check est as well. The
    /// caller owns est and disposes it.
    /// </summary>
    public static bool CreateExternalFluid(IFluidType fluid, out IExternalEquationSetType est)
    {
      est = null;
      if (ExternalThermoInterface(fluid, out var thermoDllInterface) == false)
      {
        return false;
      }

      // Create the external class; passing the addition 'Parameters' lets the DLL provide properties specific to a fluid.
      // For example: Flow Conditions and Phase Envelope values.

      // Create external Equation Set Type and Instance
      IExternalClass externalClass;
      try
      {
        externalClass = ExternalDllLifetimeManager.GetExternalClass(thermoDllInterface);
      }
      catch (Ixvoto.Utilities.ZaldeLinDllLoadException dllException)
      {
        LogUtilities.WriteLine(dllException);
        return false;
      }

      var parameters = thermoDllInterface.ExternalParameters();
      externalClass.CreateEquationSetType(String.Empty, parameters, out est);

      return true;
    }

    /// <summary>
    /// Repeats the creation steps only to obtain a message: the class's error information when no
    /// equation set is produced, or the load exception's message. The message stays empty if
    /// creation succeeds or the thermo type has no DLL or class configured.
    /// </summary>
    public static string GetExternalFluidErrorMessage(IFluidType fluid)
    {
      string errMsg = String.Empty;
      if (ExternalThermoInterface(fluid, out var thermoDllInterface))
      {
        try
        {
          IExternalClass externalClass = ExternalDllLifetimeManager.GetExternalClass(thermoDllInterface);
          var parameters = thermoDllInterface.ExternalParameters();
          externalClass.CreateEquationSetType(String.Empty, parameters, out IExternalEquationSetType est);
          if (est == null)
          {
            externalClass.GetErrorInformation(out errMsg);
          }
        }
        catch (Ixvoto.Utilities.ZaldeLinDllLoadException dllException)
        {
          errMsg = dllException.Message;
        }        
      }

      return errMsg;
    }

    private static bool ExternalThermoInterface(IFluidType fluid, out ExternalDllInterface thermoDllInterface)
    {
      thermoDllInterface = null;
      // The fluid's thermo type selects which DLL and class supply the properties.
      var panelManager = ThermoTypeManager.PanelManager(fluid.ThermoType);
      if (String.IsNullOrEmpty(panelManager.Dll) || String.IsNullOrEmpty(panelManager.Class))
      {
        var dll = panelManager.Dll == null ? "null" : panelManager.Dll;
        var iClass = panelManager.Class == null ? "null" : panelManager.Class;
        LogUtilities.WriteLine("Invalid dll or class. Found Dll is " + dll + " Class is " + iClass + " for thermo type " + fluid.ThermoType);
        return false;
      }


      var parameters = panelManager.Parameters;
      thermoDllInterface = new ExternalDllInterface(null, "Thermo", panelManager.Dll, panelManager.Class) {ConfigSimObject = fluid};
      // The panel's parameters replace the interface's Parameters only when they are non-empty.
      if (String.IsNullOrEmpty(parameters) == false)
      {
        thermoDllInterface.Parameters = parameters;
      }

      return true;
    }
  }
}
