/*
 * Sorts the fluid's components into solid, ion, Henry's-solute and solvent groups, and files
 * display items into seven section dictionaries by their Section text, with blends kept by name.
 * AddSimObject and RemoveSimObject keep those dictionaries in step with the base child list.
 * UpdateDisplayItemDefinition removes every display item, saves its values by VarName, and
 * rebuilds the items from the panel managers of the new thermo type. It restores saved values only
 * when switching back to the type used just before. The error flags gather ErrorText across
 * sections, and BuildKeyDictionary turns combo, check-box and radio items into enumeration
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixvoto.Utilities;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SolutionEngine;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
  public partial class FluidType : FluidComponentBase, IFluidType
  {
    /// <summary>
    /// Reuses the existing dictionary by clearing it, or creates one on first call. It then adds
    /// each component whose Solid is true, keyed by Name.
    /// </summary>
    private void PopulateSolidsComponents(ILmReadOnlySimObjectDictionary<IFluidComponent> comps)
    {
      if (solidsFluidComponentDictionary != null)
      {
        solidsFluidComponentDictionary.Clear();
      }
      else
      {
        solidsFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
      }
      foreach (var solid in comps.Where(b => b.Solid == true))
      {
        solidsFluidComponentDictionary.Add(solid.Name, solid);
      }
    }

    /// <summary>
    /// Any component with a Charge value counts as an ion, including one whose charge is zero.
    /// </summary>
    private void PopulateIonsComponents(ILmReadOnlySimObjectDictionary<IFluidComponent> comps)
    {
      if (ionsFluidComponentDictionary != null)
      {
        ionsFluidComponentDictionary.Clear();
      }
      else
      {
        ionsFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
      }
      foreach (var solid in comps.Where(b => b.Charge != null))
      {
        ionsFluidComponentDictionary.Add(solid.Name, solid);
      }
    }

    private void PopulateHenryComponents(ILmReadOnlySimObjectDictionary<IFluidComponent> comps)
    {
      if (henryFluidComponentDictionary != null)
      {
        henryFluidComponentDictionary.Clear();
      }
      else
      {
        henryFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
      }
      foreach (var solid in comps.Where(b => b.HenrysSolute == true))
      {
        henryFluidComponentDictionary.Add(solid.Name, solid);
      }
    }

    private void PopulateSolventsComponents(ILmReadOnlySimObjectDictionary<IFluidComponent> comps)
    {
      if (solventsFluidComponentDictionary != null)
      {
        solventsFluidComponentDictionary.Clear();
      }
      else
      {
        solventsFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
      }
      // Solvents are what is left: components that are not solid, not a Henry's solute and have no
      // charge. A component can sit in several of the other three groups, but it is in this one
      // only when it is in none of them.
      foreach (var solid in comps.Where(b => !b.Solid && !b.HenrysSolute && !b.Charge.HasValue))
      {
        solventsFluidComponentDictionary.Add(solid.Name, solid);
      }
    }

    [NotNull]
    public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> PropertyMethodDisplayItemDictionary => propertyMethodDisplayItemDictionary;

    [NotNull]
    public ILmReadOnlySimObjectDictionary<IFluidDisplayItem> TransportDisplayItemDictionary => transportDisplayItemDictionary;

    /// <summary>
    /// Only the Methods section is checked here, while HasTemplateError checks all seven sections.
    /// </summary>
    public bool HasSystemError => methodDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText));

    /// <summary>
    /// The warning and error flags written as constants return false no matter what the items
    /// contain.
    /// </summary>
    public bool HasSystemWarning => false;

    public bool HasEquilibriumError => false;

    public bool HasEquilibriumWarning => false;

    public bool HasPropertyError => false;

    public bool HasPropertyWarning => false;

    public bool HasParametersError => parameterDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText));

    public bool HasParametersWarning => false;

    public bool HasModelsError => modelDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText));

    public bool HasModelsWarning => false;

    public override bool HasTemplateError
    {
      get
      {
        // Returns true when the thermo type needs components but the fluid has none, for example
        // thermoTypeHasComponents true and Count 0. It also returns true when any component has
        // Error set or any item in any of the seven sections has a non-empty ErrorText.
        if (!thermoTypeHasComponents || fluidComponentDictionary.Count != 0)
        {
          if (!fluidComponentDictionary.Any(item => item.Error))
          {
            if (!parameterDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
            {
              if (!startingValueDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
              {
                if (!methodDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
                {
                  if (!equilibriumMethodDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
                  {
                    if (!propertyMethodDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
                    {
                      if (!transportDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
                      {
                        if (!modelDisplayItemDictionary.Any(item => !string.IsNullOrEmpty(item.ErrorText)))
                        {
                          return false;
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }

        return true;
      }
    }

    /// <summary>
    /// Also true when any blend trips HasBlendSectionWarning, even if no component has a warning.
    /// </summary>
    public bool HasTemplateWarning => fluidComponentDictionary.Any(item => item.Warning) || HasBlendSectionWarning;

    public override void AddSimObject(ISimObject simObject, bool renameComponent, int i)
    {
      // The base class records the child first; the section dictionaries below are extra indexes
      // over it.
      base.AddSimObject(simObject, renameComponent, i);

      if (simObject is FluidDisplayItem displayItem)
      {
        // Section text must match one of these seven strings exactly. An item with any other
        // Section stays only in the base collection and is missed by every section-based lookup.
        // Only the concrete FluidDisplayItem type is routed, not every IFluidDisplayItem.
        switch (displayItem.Section)
        {
          case "Parameters":
            parameterDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "StartingValues":
            startingValueDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "Methods":
            methodDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "Equilibrium":
            equilibriumMethodDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "Properties":
            propertyMethodDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "Transport":
            transportDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
          case "Models":
            modelDisplayItemDictionary.Add(simObject.Name, displayItem);
            break;
        }
      }

      if (simObject is IBlend blend)
      {
        // The blend's sequence id is updated before the blend is keyed by its name in blends.
        UpdateBlendSequenceId(blend);
        blends.Add(blend.Name, blend);
      }
    }

    public override void RemoveSimObject(ISimObject simObject, bool renameComponent)
    {
      base.RemoveSimObject(simObject, renameComponent);

      // Section is not consulted on removal, so the name is removed from all seven dictionaries.
      if (simObject is IFluidDisplayItem displayItem)
      {
        parameterDisplayItemDictionary.Remove(displayItem.Name);
        startingValueDisplayItemDictionary.Remove(displayItem.Name);
        methodDisplayItemDictionary.Remove(displayItem.Name);
        equilibriumMethodDisplayItemDictionary.Remove(displayItem.Name);
        propertyMethodDisplayItemDictionary.Remove(displayItem.Name);
        transportDisplayItemDictionary.Remove(displayItem.Name);
        modelDisplayItemDictionary.Remove(displayItem.Name);
      }

      if (simObject is IBlend blend)
      {
        blends.Remove(blend.Name);
      }

      // References are cleared only for a real removal. When renameComponent is true the object is
      // left as it is.
      if (!renameComponent)
      {
        simObject.ClearReference();
      }
    }

    /// <summary>
    /// Unregisters every component and every display item from PrimaryKeyDictionary, and then the
    /// fluid itself last.
    /// </summary>
    public void Remove()
    {
      foreach (var item in AllFluidComponentDictionary)
      {
        PrimaryKeyDictionary.RemoveItem(item);
      }

      RemoveDisplayItem(parameterDisplayItemDictionary);
      RemoveDisplayItem(startingValueDisplayItemDictionary);
      RemoveDisplayItem(methodDisplayItemDictionary);
      RemoveDisplayItem(equilibriumMethodDisplayItemDictionary);
      RemoveDisplayItem(propertyMethodDisplayItemDictionary);
      RemoveDisplayItem(transportDisplayItemDictionary);
      RemoveDisplayItem(modelDisplayItemDictionary);
      PrimaryKeyDictionary.RemoveItem(this);
    }

    private void RemoveDisplayItem(LmSimObjectDictionary<IFluidDisplayItem> itemList) { 
      foreach (var item in itemList)
      {
        PrimaryKeyDictionary.RemoveItem(item);
      }
    }

    /// <summary>
    /// Searches six sections in a fixed order and returns the first match by name. The order is
    /// parameters, starting values, methods, equilibrium, properties, then transport. Models is not
    /// searched, and a name found in no section gives null.
    /// </summary>
    public double? GetParameterValue(string name)
    {
      if (parameterDisplayItemDictionary.TryGetSimObject(name, out IFluidDisplayItem  outObject))
      {
        return outObject.NumericValue;
      }

      if (startingValueDisplayItemDictionary.TryGetSimObject(name, out outObject))
      {
        return outObject.NumericValue;
      }

      if (methodDisplayItemDictionary.TryGetSimObject(name, out outObject))
      {
        return outObject.NumericValue;
      }

      if (equilibriumMethodDisplayItemDictionary.TryGetSimObject(name, out outObject))
      {
        return outObject.NumericValue;
      }

      if (propertyMethodDisplayItemDictionary.TryGetSimObject(name, out outObject))
      {
        return outObject.NumericValue;
      }

      if (transportDisplayItemDictionary.TryGetSimObject(name, out outObject))
      {
        return outObject.NumericValue;
      }

      return null;
    }

    public override int Revision
    {
      get => base.Revision;
      // Any revision change, including the increments in AddBlend and RemoveBlend, nulls the four
      // component-group cache fields.
      set
      {
        base.Revision = value;
        solidsFluidComponentDictionaryCache = null;
        henryFluidComponentDictionaryCache = null;
        ionsFluidComponentDictionaryCache = null;
        solventsFluidComponentDictionaryCache = null;
      }
    }

    public IBlend AddBlend(string name)
    {
      Blend blend = new Blend(this, name);
      AddChild(blend);
      Revision++;
      return blend;
    }

    public void RemoveBlend(IBlend blend)
    {
      RemoveSimObject(blend);
      Revision++;
    }

    public ILmReadOnlySimObjectDictionary<IBlend> Blends => blends;

    /// <summary>
    /// A blend warns when it is enabled (Status) and no longer matches its last blend process, or
    /// when it has a processing error whatever its Status.
    /// </summary>
    public bool HasBlendSectionWarning => Blends.Any(item => (item.Status && item.IsMismatchWithLastBlendProcess) || item.HasProcessingError);

    private void UpdateDisplayItemDefinition(string oldType, string newType)
    {
      // Collects the current value of every existing item, keyed by VarName, as the items are
      // deleted.
      var newCache = new Dictionary<string, Tuple<double?, string>>();

      DeleteOldDisplayItems(newCache, parameterDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, startingValueDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, methodDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, equilibriumMethodDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, propertyMethodDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, transportDisplayItemDictionary);
      DeleteOldDisplayItems(newCache, modelDisplayItemDictionary);

      thermoType = newType;

      publishedValueDictionary.Clear();
      PublishedConditionDictionary.Clear();

      // Saved values are used only when returning to cachedThermoType. Example: switching A to B
      // saves A's values, and B's items start from template defaults. Switching back from B to A
      // finds cachedThermoType == A, so A's items get their old values. Any other target type
      // starts from EmptyCache.
      if (newType != cachedThermoType)
      {
        cachedItemData = EmptyCache;
      }

      // creating is true only while the new items are being added.
      creating = true;
      CreateNewDisplayItems(ThermoTypeManager.ParameterPanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.StartingValuePanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.MethodPanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.EquilibriumMethodPanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.PropertyMethodPanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.TransportPanelManager(thermoType));
      CreateNewDisplayItems(ThermoTypeManager.ModelsPanelManager(thermoType));
      creating = false;

      // The type just left, with the values just collected, becomes the cache for the next switch.
      cachedThermoType = oldType;
      cachedItemData = newCache;

      ValidateDisplayItems();
    }

    private void DeleteOldDisplayItems(Dictionary<string, Tuple<double?, string>> newCache, LmSimObjectDictionary<IFluidDisplayItem> panel)
    {
      // Each pass takes the last item and removes it through RemoveSimObject, which drops it from
      // panel; that removal is what ends the loop. If two sections share a VarName, the section
      // deleted later overwrites the earlier entry in newCache.
      while (panel.Count > 0)
      {
        var item = panel.Last();
        newCache[item.VarName] = Tuple.Create(item.NumericValue, item.TextValue);
        RemoveSimObject(item);
      }
    }

    private void CreateNewDisplayItems(GenericPanelManager panel)
    {
      // Each template becomes a new item. A cached value with the same VarName overrides the
      // template defaults.
      foreach (FluidDisplayItemTemplate itemTemplate in panel)
      {
        var item = new FluidDisplayItem(this, itemTemplate);

        if (cachedItemData.TryGetValue(item.VarName, out Tuple<double?, string> cacheItem))
        {
          item.NumericValue = cacheItem.Item1;
          // A check box gets only its numeric state back; its text stays as the template set it.
          if (itemTemplate.Control != FluidDisplayItemTemplateControlType.CheckBox)
          {
            item.TextValue = cacheItem.Item2;
          }
        }
        AddChild(item);
      }
    }

    /// <summary>
    /// Works across five sections; Transport and Models are not included. Items are matched by
    /// Group and VarName, not by object, so same-named items in the same group in other sections
    /// are switched on as well.
    /// </summary>
    public void TurnOnRadioButton([NotNull] IFluidDisplayItem fluidDisplayItem)
    {
      UpdateRadioButtonStatus(ParameterDisplayItemDictionary, fluidDisplayItem.Group, fluidDisplayItem.VarName);
      UpdateRadioButtonStatus(StartingValueDisplayItemDictionary, fluidDisplayItem.Group, fluidDisplayItem.VarName);
      UpdateRadioButtonStatus(MethodDisplayItemDictionary, fluidDisplayItem.Group, fluidDisplayItem.VarName);
      UpdateRadioButtonStatus(EquilibriumMethodDisplayItemDictionary, fluidDisplayItem.Group, fluidDisplayItem.VarName);
      UpdateRadioButtonStatus(PropertyMethodDisplayItemDictionary, fluidDisplayItem.Group, fluidDisplayItem.VarName);
    }

    private static void UpdateRadioButtonStatus(ILmReadOnlySimObjectDictionary<IFluidDisplayItem> expander, string group, string varName)
    {
      foreach (IFluidDisplayItem item in expander)
      {
        if (item.Group == group)
        {
          // The chosen item is set to 1 without a session update here. Only items switched off
          // from a positive value send an update, each in its own WorkInProgress.
          if (item.VarName == varName)
          {
            item.NumericValue = 1;
          }
          else if (item.NumericValue > 0)
          {
            item.NumericValue = 0;

            // Send an update for the changed item when a session service is available
            if (SimObject.SessionService != null)
            {
              WorkInProgress changedItems = new WorkInProgress();
              changedItems.AddDirtyItem(item);
              SimObject.SessionService.SendUpdate(changedItems);
            }
          }
        }
      }
    }

    /// <summary>
    /// Builds the key parameters from six sections, leaving out Models, in the same order as
    /// GetParameterValue. Only combo-string, check-box and radio-button items add a key.
    /// </summary>
    public ParameterDictionary BuildKeyDictionary()
    {
      var dict = new ParameterDictionary();

      foreach (var item in ParameterDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      foreach (var item in StartingValueDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      foreach (var item in MethodDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      foreach (var item in EquilibriumMethodDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      foreach (var item in PropertyMethodDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      foreach (var item in TransportDisplayItemDictionary)
      {
        AddDictionaryKey(dict, item);
      }

      return dict;
    }

    private static void AddDictionaryKey(ParameterDictionary dict, IFluidDisplayItem item)
    {
      switch (item.Control)
      {
        case FluidDisplayItemTemplateControlType.ComboString:
          AddComboBoxKey(dict, item);
          break;
        case FluidDisplayItemTemplateControlType.CheckBox:
        case FluidDisplayItemTemplateControlType.RadioButton:
          AddCheckOrRadioKey(dict, item);
          break;
      }
    }

    private static void AddComboBoxKey(ParameterDictionary dict, IFluidDisplayItem item)
    {
      string enumerationTypes;
      // Assumes ComboOptions has at least one entry. A first option starting with "Default " makes
      // "Default" the first enumeration value; otherwise "Empty" is. Example: options ["Default
      // (X)", ...] with ComboKeys [A, B] give "Default,A,B".
      if (item.ComboOptions[0].StartsWith("Default ", StringComparison.Ordinal))
      {
        enumerationTypes = "Default,";
      }
      else
      {
        enumerationTypes = "Empty,";
      }

      enumerationTypes += item.ComboKeys.JoinWith(",");

      string presantValue;
      // Maps the selection onto that list: no key gives "Empty", any key starting "Default " gives
      // "Default", and any other key is used as it is.
      if (string.IsNullOrEmpty(item.KeyValue))
      {
        presantValue = "Empty";
      }
      else if (item.KeyValue.StartsWith("Default ", StringComparison.Ordinal))
      {
        presantValue = "Default";
      }
      else
        presantValue = item.KeyValue;

      // Each item becomes an enumeration parameter named and keyed by its VarName, carrying both
      // the allowed values and the current one.
      IParameter parameter = LmParameterShared.CreateLmParameter(null, item.VarName);
      parameter.ParameterDataType = LmParameterDataType.Enumeration;
      parameter.ParameterType = "Enumeration";
      parameter.ParameterEnumValues = enumerationTypes;
      parameter.InstanceValue = presantValue;
      dict.Add(item.VarName, parameter);
    }
  }
}
