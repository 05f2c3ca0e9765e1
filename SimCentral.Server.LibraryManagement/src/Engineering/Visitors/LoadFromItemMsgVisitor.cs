using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors
{
#region Using Directives

using global::SimCentral.Server.LibraryManagement.Engineering.Conditions;
using global::SimCentral.Server.LibraryManagement.Engineering.CutSets;
using global::SimCentral.Server.LibraryManagement.Engineering.Fluids;
using global::SimCentral.Server.LibraryManagement.Engineering.Groups;
using global::SimCentral.Server.LibraryManagement.Engineering.Models;
using global::SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors;
using global::SimCentral.Server.LibraryManagement.Interfaces;
using global::SimCentral.Server.LibraryManagement.Resources;
using global::SimCentral.Server.Shared;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

#endregion Using Directives

/// <summary>
/// This class implements the ILmVisitor and provides LoadFrom methods
/// from message item classes.
/// </summary>
public class LoadFromItemMsgVisitor : LmSimObjectVisitor
{
    #region Fields
    /// <summary>
    /// The message is both the input and the reply. Visitors read the edited values from it and add
    /// derived values, errors and tooltips back into it for the client.
    /// </summary>
    private readonly ItemMsg message;
    /// <summary>
    /// This counts the property updates applied during one visit. LoadFrom returns it, and some
    /// visitors check it before they send derived values back or start type propagation.
    /// </summary>
    private int updateCount;
    #endregion Fields

    #region Constructors
    /// <summary>
    /// Initializes a new instance of the LoadFromItemMsgVisitor class.
    /// </summary>
    public LoadFromItemMsgVisitor(ItemMsg itemMsg)
    {
        this.message = itemMsg;
    }
    #endregion Constructors

    #region Methods
    /// <summary>
    /// Load the properties of this object using ItemMsg.
    /// </summary>
    /// <param name="simObject">The object to be loaded.</param>
    /// <param name="itemMsg">The message to be loaded from.</param>
    public static int LoadFrom(ISimObject simObject, ItemMsg itemMsg)
    {
        // A new visitor is made for each call, so the count always starts at zero for each object
        // loaded.
        LoadFromItemMsgVisitor loadFromItemMsgVisitor = new LoadFromItemMsgVisitor(itemMsg);
        simObject.Accept(loadFromItemMsgVisitor);
        return loadFromItemMsgVisitor.updateCount;
    }

    /// <summary>
    /// Applies an edited expression to a condition template. It then sends back the template's
    /// tooltip and error state so the client can show the result of the new expression.
    /// </summary>
    public override void VisitCondition(IAbstractCondition abstractCondition)
    {
        if (abstractCondition is ConditionTemplate conditionTemplate)
        {
            if (message.Strings != null)
            {
                string expression;
                // Custom message items carry their own "Expression" key, which
                // VisitCustomMessageType handles. This check keeps that key from being applied
                // here as a condition expression.
                if ((message.ItemType != "CustomMessage") &&
                    message.Strings.TryGetValue("Expression", out expression))
                {
                    conditionTemplate.Expression = expression;
                    updateCount++;
                    ILmModelBase model = (ILmModelBase)conditionTemplate.Owner;
                    // Type propagation is started only when the owning model asks for it. A
                    // template with no owner skips propagation but still reports its tooltip and
                    // error.
                    if (model != null && model.NeedPropagation)
                    {
                        model.CompileAndValidateForTypePropagation();
                        model.UpdateReference(SimulationReferenceSupport.PropagationReason.Test, SimulationReferenceSupport.PropagationTarget.Called, conditionTemplate.ObjectId);
                    }
                }
                // The tooltip is added whenever strings were sent, even if no expression was
                // applied.
                message.AddString("ToolTip", conditionTemplate.ToolTip);
            }

            // The error flag is always returned, including when the message had no strings.
            message.AddBool("Error", conditionTemplate.Error);
        }
        else
        {
            // Any other condition type is rejected, so callers must send only condition templates
            // here.
            throw new ArgumentException("Only condition template is supported.");
        }
    }

    /// <summary>
    /// Load the properties of IConnection using ConnectionTemplate.
    /// </summary>
    /// <param name="connection">The connection to load from.</param>
    public override void VisitConnection(IConnection connection)
    {
        updateCount += ConnectionUnitOfWorkProcessor.LoadFrom(connection, message);
    }

    /// <summary>
    /// Load the properties of ILmEquation using EquationTemplate.
    /// </summary>
    /// <param name="equation">The equation to be loaded.</param>
    public override void VisitEquation(ILmEquation equation)
    {
        // The processor receives the running count and its result is added to it. What it returns
        // decides how the total grows, so its contract must stay in step with this line.
        updateCount += EquationUnitOfWorkProcessor.LoadFrom(equation, message, updateCount);
    }

    /// <summary>
    /// Load the properties of IExternalDllInterface using ExternalTemplate.
    /// </summary>
    /// <param name="externalDllInterface">The external dll interface to be loaded.</param>
    public override void VisitExternalDllInterface(IExternalDllInterface externalDllInterface)
    {
        updateCount += ExternalUnitOfWorkProcessor.LoadFrom(externalDllInterface, message);
    }

    /// <summary>
    /// Load the properties of FluidComponent using FluidComponent.
    /// </summary>
    /// <param name="fluidComponent">The fluidComponent to be loaded.</param>
    public override void VisitFluidComponent(IFluidComponent fluidComponent)
    {
        updateCount += FluidComponentUnitOfWorkProcessor.LoadFrom(fluidComponent, message);
    }

    /// <summary>
    /// Load the properties of FluidDisplayItem using FluidDisplayItem.
    /// </summary>
    /// <param name="fluidDisplayItem">The fluidDisplayItem to be loaded.</param>
    public override void VisitFluidDisplayItem(IFluidDisplayItem fluidDisplayItem)
    {
        // This is a snapshot of the count, so the method can tell afterwards whether any field of
        // this item was changed in this visit.
        int updateCountBefore = updateCount;
        bool loadAvailableList = false;
        bool loadSelectedList = false;
        if (message.Doubles != null)
        {
            this.ProcessFluidDisplayItemDoubles(fluidDisplayItem);
        }

        if (message.Bools != null)
        {
            loadAvailableList = this.ProcessFluidDisplayItemBools(fluidDisplayItem);
        }

        if (message.Strings != null)
        {
            loadSelectedList = this.ProcessFluidDisplayItemStrings(fluidDisplayItem);
        }

        // Error text is returned only when something was applied. A message with no recognised
        // keys gets no error text added.
        if (updateCount > updateCountBefore)
        {
            message.AddString("ErrorText", fluidDisplayItem.ErrorText);
        }

        // Selected and available lists apply only to list controls. For other controls those flags
        // are worked out but not used.
        if (fluidDisplayItem.Control == FluidDisplayItemTemplateControlType.LIST)
        {
            if (loadSelectedList)
            {
                message.AddString("SelectedList", fluidDisplayItem.TextValue);
            }

            if (loadAvailableList)
            {
                // The available list is rebuilt from the item's bank and sent only when the client
                // asked to expand the list.
                message.AddString("AvailableList", FluidType.BuildAvailableBankList(fluidDisplayItem.Bank));
            }
        }
    }

    /// <summary>
    /// Load the doubles of IFluidDisplayItem from the message.
    /// </summary>
    /// <param name="fluidDisplayItem">The fluidDisplayItem to be loaded.</param>
    private void ProcessFluidDisplayItemDoubles(IFluidDisplayItem fluidDisplayItem)
    {
        double numericValue;
        if (message.Doubles.TryGetValue("NumericValue", out numericValue))
        {
            // A radio button is never given a numeric value directly. A positive value turns it on
            // through the owning fluid type, and zero or a negative value does nothing. In every
            // case the update is still counted.
            if (fluidDisplayItem.Control != FluidDisplayItemTemplateControlType.RADIO)
            {
                fluidDisplayItem.NumericValue = numericValue;
            }
            else if (numericValue > 0)
            {
                // An item not owned by a FluidType cannot have its radio state changed, but the
                // update is still counted.
                if (fluidDisplayItem.Owner is FluidType fluidType)
                {
                    fluidType.TurnOnRadioButton(fluidDisplayItem);
                }
            }

            updateCount++;
        }
    }

    /// <summary>
    /// Load the bools of IFluidDisplayItem from the message.
    /// </summary>
    /// <param name="fluidDisplayItem">The fluidDisplayItem to be loaded.</param>
    /// <returns>True if the available list should be sent back.</returns>
    private bool ProcessFluidDisplayItemBools(IFluidDisplayItem fluidDisplayItem)
    {
        bool loadAvailableList = false;
        if (message.Bools.ContainsKey("NoValue"))
        {
            // Clearing the value may not leave it empty, because the item can supply a value of
            // its own. The check below detects that case.
            fluidDisplayItem.NumericValue = null;
            // When a value remains after clearing, the client is told to show it. "NoValue" is
            // dropped from the reply and "ForceValue" is sent with the value that stayed.
            if (fluidDisplayItem.NumericValue.HasValue)
            {
                message.Bools.Remove("NoValue");
                message.AddDouble("ForceValue", fluidDisplayItem.NumericValue.Value);
            }

            updateCount++;
        }

        if (message.Bools.ContainsKey("Expand"))
        {
            // "Expand" changes nothing on the item. It only asks for the available list to be sent
            // back, yet it still counts as an update.
            loadAvailableList = true;
            updateCount++;
        }

        return loadAvailableList;
    }

    /// <summary>
    /// Load the strings of IFluidDisplayItem from the message.
    /// </summary>
    /// <param name="fluidDisplayItem">The fluidDisplayItem to be loaded.</param>
    /// <returns>True if the selected list should be sent back.</returns>
    private bool ProcessFluidDisplayItemStrings(IFluidDisplayItem fluidDisplayItem)
    {
        bool loadSelectedList = false;
        string value;
        if (message.Strings.TryGetValue("UomUnit", out value))
        {
            fluidDisplayItem.UomUnit = value;
            updateCount++;
        }

        if (message.Strings.TryGetValue("TextValue", out value))
        {
            fluidDisplayItem.TextValue = value;
            // The stored text may differ from what was sent, so the reply carries the value the
            // item actually kept.
            message.Strings["TextValue"] = fluidDisplayItem.TextValue;
            loadSelectedList = true;
            updateCount++;
        }

        return loadSelectedList;
    }

    /// <summary>
    /// Load the properties of IFluidType using FluidProperty Template.
    /// </summary>
    /// <param name="fluidType">The FluidType to be loaded.</param>
    public override void VisitFluidType(IFluidType fluidType)
    {
        // This local copy shadows the field on purpose. It holds the count before the strings are
        // loaded, so the check below can tell whether the fluid class change was applied.
        int updateCount = this.updateCount;
        LoadStrings(fluidType, this.message.Strings, ref this.updateCount);
        
        // Component visibility depends on the fluid class. It is sent back only when a
        // "FluidClass" key was present and the count rose.
        if ((this.message.Strings != null)
            && (updateCount < this.updateCount)
            && this.message.Strings.ContainsKey("FluidClass"))
        {
            this.message.AddBool("ComponentVisibility", fluidType.ComponentVisibility);
        }

        // Bools are loaded after strings, so flags are applied to the fluid type as it stands
        // after any class change.
        LoadBools(fluidType);
    }

    /// <summary>
    /// Load the properties of CurveType using CurveTypeTemplate.
    /// </summary>
    /// <param name="curveType">The curveType to be loaded.</param>
    public override void VisitCurveType(ICurveType curveType)
    {
        LoadBools(curveType);
        // The template error state is always returned, even when no bools were sent.
        message.AddBool("IsError", curveType.HasTemplateError);
    }

    /// <summary>
    /// Load the properties of ICutSetType using CutSetTypeTemplate.
    /// </summary>
    /// <param name="cutSetType">The cutSetType to load from.</param>
    public override void VisitCutSetType(ICutSetType cutSetType)
    {
        // The order matters. The cut type and the temperature unit are set before the doubles, and
        // the initial temperature check converts from that unit.
        this.LoadInts(cutSetType);
        LoadStrings(cutSetType);
        LoadBools(cutSetType);
        LoadDoubles(cutSetType);
    }

    /// <summary>
    /// Load the properties of AssayType using AssayTypeTemplate.
    /// </summary>
    /// <param name="assayType">The assayType to be loaded from.</param>
    public override void VisitAssayType(IAssayType assayType)
    {
        LoadBools(assayType);
        LoadInts(assayType);
        LoadStrings(assayType);
        LoadDoubles(assayType);
    }

    /// <summary>
    /// Load the properties of BlendType using BlendType.
    /// </summary>
    /// <param name="blend">The blendType to be loaded.</param>
    public override void VisitBlendType(IBlend blend)
    {
        LoadStrings(blend);
    }

    /// <summary>
    /// Load the properties of BlendAssayType using BlendAssayType.
    /// </summary>
    /// <param name="blendAssay">The blendAssayType to be loaded.</param>
    public override void VisitBlendAssayType(IBlendAssay blendAssay)
    {
        LoadDoubles(blendAssay);
    }

    /// <summary>
    /// Load the properties of CurveTypeVariable using CurveTypeVariableTemplate.
    /// </summary>
    /// <param name="curveTypeVariable">The curveTypeVariable to be loaded.</param>
    public override void VisitCurveTypeVariable(ICurveTypeVariable curveTypeVariable)
    {
        this.LoadStrings(curveTypeVariable, message.Strings);
        LoadBools(curveTypeVariable, message.Bools);
    }

    public override void VisitCutSetTypeTemperature(ICutSetTypeTemperature cutSetTypeTemperature)
    {
        LoadInts(cutSetTypeTemperature, this.message.Ints);
        LoadDoubles(cutSetTypeTemperature, this.message.Doubles);
    }

    /// <summary>
    /// Load the properties of DistillationTemperature using DistillationTemperature.
    /// </summary>
    /// <param name="distillationTemperature">The distillationTemperature to be loaded.</param>
    public override void VisitDistillationTemperature(IDistillationTemperature distillationTemperature)
    {
    }

    /// <summary>
    /// Load the properties of DistillationGravity using DistillationGravity.
    /// </summary>
    /// <param name="distillationGravity">The distillationGravity to be loaded.</param>
    public override void VisitDistillationGravity(IDistillationGravity distillationGravity)
    {
    }

    /// <summary>
    /// Load the properties of DistillationMolecularWeight using DistillationMolecularWeight.
    /// </summary>
    /// <param name="distillationMolecularWeight">The distillationMolecularWeight to be loaded.</param>
    public override void VisitDistillationMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight)
    {
    }

    /// <summary>
    /// Load the properties of CustomMessageType.
    /// </summary>
    /// <param name="customMessageType">The customMessageType to be loaded.</param>
    public override void VisitCustomMessageType(ICustomMessageType customMessageType)
    {
        // Each recognised key is applied and counted. Unknown keys are ignored.
        if (message.Strings != null)
        {
            foreach (string key in message.Strings.Keys)
            {
                switch (key)
                {
                    case "ConditionName":
                        customMessageType.ConditionName = message.Strings[key];
                        updateCount++;
                        break;
                    case "Severity":
                        customMessageType.Severity = message.Strings[key];
                        updateCount++;
                        break;
                    case "Message":
                        customMessageType.Message = message.Strings[key];
                        updateCount++;
                        break;
                    case "Expression":
                        customMessageType.Expression = message.Strings[key];
                        updateCount++;
                        break;
                }
            }

            // The tooltip and error flag reflect all the fields applied above.
            message.AddString("ToolTip", customMessageType.ToolTip);
        }

        message.AddBool("Error", customMessageType.Error);
    }

    /// <summary>
    /// Load the properties of Group using GroupTemplate.
    /// </summary>
    /// <param name="group">The group to be loaded.</param>
    public override void VisitGroup(IGroup group)
    {
        bool visible;
        // Only the expanded-by-default flag is handled, and it is not counted as an update. The
        // cast means only the Group implementation is accepted.
        if ((this.message.Bools != null) && this.message.Bools.TryGetValue("IsExpandedByDefault", out visible))
        {
            ((Group)group).IsExpandedByDefault = visible;
        }
    }

    /// <summary>
    /// Load the strings of ICurveTypeVariable using CurveTypeVariableTemplate.
    /// </summary>
    /// <param name="curveTypeVariable">The CurveTypeVariable to be loaded.</param>
    /// <param name="dictionary">The dictionary of strings to be loaded from.</param>
    public void LoadStrings(ICurveTypeVariable curveTypeVariable, Dictionary<string, string> dictionary)
    {
        // DataType should be processed first.
        if (dictionary != null)
        {
            string dataType;
            if (dictionary.TryGetValue("ServerVarType", out dataType))
            {
                // The data type is set once before the loop. The loop sets it again when it
                // reaches the key, and only that second pass counts the update.
                curveTypeVariable.DataType = dataType;
            }

            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case "ServerVarType":
                        curveTypeVariable.DataType = dictionary[key];
                        updateCount++;
                        break;
                    case "ServerDisplayUnits":
                        curveTypeVariable.DisplayUnits = dictionary[key];
                        updateCount++;
                        break;
                    case "InterpolationType":
                        InterpolationType interpolationType;
                        // An interpolation name that does not parse is ignored. It is neither
                        // applied nor counted.
                        if (Enum.TryParse<InterpolationType>(dictionary[key], out interpolationType))
                        {
                            curveTypeVariable.InterpolationType = interpolationType;
                            updateCount++;
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load Ints of ICutSetTypeTemperature Using It's Template.
    /// </summary>
    /// <param name="cutSetTypeTemperature">The CutSetTypeTemperature template to Load The Ints From.</param>
    /// <param name="dictionary">The dictionary containing The Ints To Be Loaded into The Template.</param>
    public void LoadInts(ICutSetTypeTemperature cutSetTypeTemperature, Dictionary<string, int> dictionary)
    {
        if (dictionary != null)
        {
            foreach (KeyValuePair<string, int> item in dictionary)
            {
                if (item.Key == "NumberOfCuts")
                {
                    // At least one cut is required. A zero or negative count is rejected before
                    // anything changes.
                    if (item.Value < 1)
                    {
                        throw new ArgumentException("Should not be less than 1");
                    }

                    // The span covered by this row runs from the previous row's end temperature to
                    // this row's end temperature. For example, a previous end of 200 and an end of
                    // 300 give a span of 100, which is shared among the new number of cuts.
                    double endTemperatureDifference = CutSets.CutSetTypeUpdateMethods.GetPreviousEndTemperatureValue(cutSetTypeTemperature.CutSetType, cutSetTypeTemperature);
                    double sumTemperatureIncrement = cutSetTypeTemperature.EndTemperatureDisplayValue - endTemperatureDifference;
                    // The increment is recalculated before the new count is stored, and from the
                    // same span.
                    CutSets.CutSetTypeUpdateMethods.UpdateTemperatureIncrement(cutSetTypeTemperature, item.Value, sumTemperatureIncrement);
                    cutSetTypeTemperature.NumberOfCuts = item.Value;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Loads Doubles of ICutSetTypeTemperature Using It's Template.
    /// </summary>
    /// <param name="cutSetTypeTemperature">The CutSetTypeTemperature template to Load The Doubles From.</param>
    /// <param name="dictionary">The dictionary containing The Doubles To Be Loaded into The Template.</param>
    public void LoadDoubles(ICutSetTypeTemperature cutSetTypeTemperature, Dictionary<string, double> dictionary)
    {
        if (dictionary != null)
        {
            foreach (KeyValuePair<string, double> item in dictionary)
            {
                if (item.Key == "TemperatureIncrement")
                {
                    // The increment may not go below the row's minimum, and the error message
                    // names that minimum.
                    if (item.Value < cutSetTypeTemperature.MinimumTemperatureIncrement)
                    {
                        throw new ArgumentException("Should not be less than {0}".FormatWith(cutSetTypeTemperature.MinimumTemperatureIncrement));
                    }

                    double endTemperatureDifference = CutSets.CutSetTypeUpdateMethods.GetPreviousEndTemperatureValue(cutSetTypeTemperature.CutSetType, cutSetTypeTemperature);
                    double sumTemperatureIncrement = cutSetTypeTemperature.EndTemperatureDisplayValue - endTemperatureDifference;
                    // The increment must fit at least once into the row's span. For example, with
                    // a span of 100 an increment of 150 gives 0.67, which is rejected, while 100
                    // gives exactly 1, which is accepted.
                    if ((sumTemperatureIncrement / item.Value) < 1)
                    {
                        // The limit is shown with two decimals in the invariant culture, so 100
                        // appears as "100.00" whatever the server locale.
                        throw new ArgumentException("Should not be greater than {0}".FormatWith(sumTemperatureIncrement.ToString("F2", CultureInfo.InvariantCulture)));
                    }

                    // The number of cuts is derived from the accepted increment and the span, so
                    // the two values stay consistent.
                    CutSets.CutSetTypeUpdateMethods.UpdateNumberOfCuts(cutSetTypeTemperature, item.Value, sumTemperatureIncrement);
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Load the bools of ICurveTypeVariable using CurveTypeVariableTemplate.
    /// </summary>
    /// <param name="curveTypeVariable">The CurveTypeVariable to be loaded.</param>
    /// <param name="dictionary">The dictionary to be loaded from.</param>
    public void LoadBools(ICurveTypeVariable curveTypeVariable, Dictionary<string, bool> dictionary)
    {
        if (dictionary != null)
        {
            foreach (string key in dictionary.Keys)
            {
                switch (key)
                {
                    case "CommonImage":
                        curveTypeVariable.CommonImage = dictionary[key];
                        updateCount++;
                        break;
                    case "ShowCurveSet":
                        curveTypeVariable.ShowCurveSet = dictionary[key];
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the bools of CurveType using CurveTypeTemplate.
    /// </summary>
    /// <param name="curveType">The CurveType to be loaded.</param>
    private void LoadBools(ICurveType curveType)
    {
        if (message.Bools != null)
        {
            foreach (string key in message.Bools.Keys)
            {
                bool value = message.Bools[key];
                switch (key)
                {
                    case "HideLibraryObject":
                        curveType.HideLibraryObject = value;
                        updateCount++;
                        break;
                    case "Scaled":
                        curveType.Scaled = value;
                        updateCount++;
                        // Changing the scaling affects anything that calls or references this
                        // curve type, so propagation runs as soon as the flag is applied.
                        curveType.UpdateReference(
                            SimulationReferenceSupport.PropagationReason.Test,
                            SimulationReferenceSupport.PropagationTarget.CalledOrReferenced,
                            curveType.ObjectId);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the bools of ICutSetType using CutSetTypeTemplate.
    /// </summary>
    /// <param name="cutSetType">The cutSetType to be loaded.</param>
    private void LoadBools(ICutSetType cutSetType)
    {
        if (message.Bools != null)
        {
            foreach (string key in message.Bools.Keys)
            {
                bool value = message.Bools[key];
                if (key == "HideLibraryObject")
                {
                    cutSetType.HideLibraryObject = value;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Load the bools of IAssayType using AssayTypeTemplate.
    /// </summary>
    /// <param name="assayType">The assayType to be loaded.</param>
    private void LoadBools(IAssayType assayType)
    {
        if (message.Bools != null)
        {
            foreach (KeyValuePair<string, bool> pair in message.Bools)
            {
                if (pair.Key == "HideLibraryObject")
                {
                    assayType.HideLibraryObject = pair.Value;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Load the ints of IAssayType using AssayTypeTemplate.
    /// </summary>
    /// <param name="assayType">The assayType to be loaded.</param>
    private void LoadInts(IAssayType assayType)
    {
        if (message.Ints != null)
        {
            foreach (string key in message.Ints.Keys)
            {
                int value = message.Ints[key];
                switch (key)
                {
                    case "LightEndsBasisTypes":
                        // An int of zero selects the first option, and any other value selects the
                        // second. The same rule applies to the cases below.
                        assayType.LightEndsBasisTypes = value == 0 ? LightEndsBasisTypes.MoleFraction : LightEndsBasisTypes.MoleViaMW;
                        updateCount++;
                        break;
                    case "DistillationBasisTypes":
                        assayType.DistillationBasisTypes = value == 0 ? DistillationBasisTypes.Volume : DistillationBasisTypes.Liquid;
                        updateCount++;
                        break;
                    case "GravityOptions":
                        assayType.GravityOptions = value == 0 ? DistillationGravityOptions.SpecificGravity : DistillationGravityOptions.WatsonKFactor;
                        updateCount++;
                        break;
                    case "InspectionPropertiesBasisTypes":
                        assayType.InspectionPropertiesBasisTypes = value == 0 ? DistillationBasisTypes.Volume : DistillationBasisTypes.Liquid;
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the strings of IAssayType using AssayTypeTemplate.
    /// </summary>
    /// <param name="assayType">The assayType to be loaded.</param>
    private void LoadStrings(IAssayType assayType)
    {
        if (message.Strings != null)
        {
            foreach (string key in message.Strings.Keys)
            {
                string value = message.Strings[key];
                switch (key)
                {
                    case "LightEndsFractionType":
                        assayType.LightEndsFractionType = value;
                        updateCount++;
                        break;
                    case "DistillationPressureUom":
                        assayType.DistillationPressureUom = value;
                        updateCount++;
                        break;
                    case "DistillationTemperatureUom":
                        assayType.DistillationTemperatureUom = value;
                        updateCount++;
                        break;
                    case "DistillationGravityUom":
                        assayType.DistillationGravityUom = value;
                        updateCount++;
                        break;
                    case "DistillationType":
                        assayType.DistillationType = value;
                        updateCount++;
                        break;
                    case "DistillationOption":
                        assayType.DistillationOption = value;
                        updateCount++;
                        break;
                    case "CutSetTypeStr":
                        assayType.CutSetTypeStr = value;
                        updateCount++;
                        break;
                    case "InspectionPropertiesTemperatureUom":
                        assayType.InspectionPropertiesTemperatureUom = value;
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the doubles of IAssayType using AssayTypeTemplate.
    /// </summary>
    /// <param name="assayType">The assayType to be loaded.</param>
    private void LoadDoubles(IAssayType assayType)
    {
        if (message.Doubles != null)
        {
            foreach (string key in message.Doubles.Keys)
            {
                double value = message.Doubles[key];
                switch (key)
                {
                    case "LightEndsPercentInAssayValue":
                        // The accepted range is always 0 to 100. Only the error text changes to
                        // say 0 to 1 when the fraction type is "Fraction", and that comparison
                        // ignores case.
                        if ((value < 0) || (value > 100))
                        {
                            throw new ArgumentException(assayType.LightEndsFractionType.Equals("Fraction", StringComparison.OrdinalIgnoreCase) ? "The value should be in the range of 0 to 1" : "The value should be in the range of 0 to 100");
                        }

                        assayType.LightEndsPercentInAssayValue = value;
                        updateCount++;
                        break;
                    case "DistillationPressure":
                        // A NaN pressure passes validation and is stored as NaN. The properties
                        // below instead turn NaN into null.
                        ValidatePressureAndMolecularWeight(value);
                        assayType.DistillationPressure = value;
                        updateCount++;
                        break;
                    case "GravityAverageValue":
                        // NaN means the client sent no valid value. It passes validation and is
                        // stored as null, which clears the average.
                        ValidateGravity(value, assayType.GravityOptions);
                        assayType.GravityAverageValue = double.IsNaN(value) ? null : value;
                        updateCount++;
                        break;
                    case "MolecularWeightAverageValue":
                        ValidatePressureAndMolecularWeight(value);
                        assayType.MolecularWeightAverageValue = double.IsNaN(value) ? null : value;
                        updateCount++;
                        break;
                    case "InspectionPropertiesAverageValue":
                        assayType.InspectionPropertiesAverageValue = double.IsNaN(value) ? null : value;
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the strings of IBlend using BlendPropertyTemplate.
    /// </summary>
    /// <param name="blend">The Blend to be loaded.</param>
    private void LoadStrings(IBlend blend)
    {
        if (message.Strings != null)
        {
            foreach (string key in message.Strings.Keys)
            {
                string value = message.Strings[key];
                switch (key)
                {
                    case "CutSetTypeStr":
                        blend.CutSetTypeStr = value;
                        updateCount++;
                        break;
                    case "BlendBasis":
                        blend.BlendBasis = value;
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the doubles of IBlendAssay using BlendPropertyTemplate.
    /// </summary>
    /// <param name="blendAssay">The OilAssayType to be loaded.</param>
    private void LoadDoubles(IBlendAssay blendAssay)
    {
        if (message.Doubles != null)
        {
            foreach (string key in message.Doubles.Keys)
            {
                double value = message.Doubles[key];
                if (key == "BlendRatio")
                {
                    // A zero ratio is allowed. Only negative ratios are rejected.
                    if (value < 0)
                    {
                        throw new ArgumentException(StringResources.EnterZeroOrPositiveNumber);
                    }

                    blendAssay.BlendRatio = value;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Validates pressure and molecular weight to a valid number.
    /// </summary>
    /// <param name="value">The value to be validated.</param>
    private static void ValidatePressureAndMolecularWeight(double value)
    {
        // In case of Molecular weight or pressure is invalid, the value can be passed to the method as NaN which indicates that this value is
        // invalid and the default value for this field needs to be set.

        if (double.IsNaN(value))
        {
            // NaN is let through on purpose so the caller can store a default or empty value.
            return;
        }

        // Zero is rejected as well as negative values.
        if (value <= 0)
        {
            throw new ArgumentException(StringResources.EnterNumberGreaterThanZero);
        }
    }

    /// <summary>
    /// Validates gravity to a valid number.
    /// </summary>
    /// <param name="value">The value to be validated.</param>
    /// <param name="gravityOption">The gravity option to be checked.</param>
    private static void ValidateGravity(double value, DistillationGravityOptions gravityOption)
    {
        // In case of specific gravity or K-factor is invalid, the value can be passed to the method as NaN which indicates that this value is
        // invalid and the default value for this field needs to be set.
        if (double.IsNaN(value))
        {
            return;
        }

        if (value <= 0)
        {
            ArgumentException retval;
            // The gravity option only chooses the error text. The same rule, greater than zero,
            // applies to both options.
            if (gravityOption == DistillationGravityOptions.SpecificGravity)
            {
                retval = new ArgumentException("Specific gravity should be greater than zero");
            }
            else
            {
                retval = new ArgumentException("Watson K-factor should be greater than zero");
            }

            throw retval;
        }
    }

    /// <summary>
    /// Load the strings of ICutSetType using CutSetTypeTemplate.
    /// </summary>
    /// <param name="cutSetType">The cutSetType to be loaded.</param>
    private void LoadStrings(ICutSetType cutSetType)
    {
        if (message.Strings != null)
        {
            foreach (string key in message.Strings.Keys)
            {
                string value = message.Strings[key];
                switch (key)
                {
                    case "TemperatureUnit":
                        cutSetType.TemperatureUnit = value;
                        updateCount++;
                        break;
                    case "NamePrefix":
                        // The prefix is checked against the component naming rule before it is
                        // assigned. The new prefix is set only after that check returns.
                        RuleValidator.ValidateNameRule(DependencyContainer.ServiceProvider.Instance.GetService<INamingRuleFactory>().GetComponentNameRule(), value);
                        cutSetType.NamePrefix = value;
                        updateCount++;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the ints of ICutSetType using CutSetTypeTemplate.
    /// </summary>
    /// <param name="cutSetType">The cutSetType to be loaded.</param>
    private void LoadInts(ICutSetType cutSetType)
    {
        if (message.Ints != null)
        {
            foreach (string key in message.Ints.Keys)
            {
                int value = message.Ints[key];
                if (key == "TemperatureCutType")
                {
                    // Zero selects a fixed cut type, and any other value selects a variable one.
                    cutSetType.TemperatureCutType = value == 0 ? TemperatureCutTypes.Fixed : TemperatureCutTypes.Variable;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Load the doubles of ICutSetType using CutSetTypeTemplate.
    /// </summary>
    /// <param name="cutSetType">The CutSetType to be loaded.</param>
    private void LoadDoubles(ICutSetType cutSetType)
    {
        if (message.Doubles != null)
        {
            foreach (string key in message.Doubles.Keys)
            {
                double value = message.Doubles[key];
                if (key == "InitialTemperature")
                {
                    // The initial temperature is compared with the row that has the lowest
                    // sequence id. First() throws if the cut set has no temperature rows.
                    var cutSetTypeTemperatureFirstRow = cutSetType.CutSetTypeTemperaturesDictionary.OrderBy(t => t.SequenceId).First();
                    if (value > cutSetTypeTemperatureFirstRow.EndTemperature)
                    {
                        // The message shows the first row's end temperature as a display value
                        // with two decimals in the invariant culture.
                        throw new ArgumentException("Should be less than first row End Temperature {0}".FormatWith(cutSetTypeTemperatureFirstRow.EndTemperatureDisplayValue.ToString("F2", CultureInfo.InvariantCulture)));
                    }

                    // The entered value is in the cut set's temperature unit. It is converted to
                    // kelvin before the dependent rows are checked against it.
                    var internalInitialTemperatureValue = UomConverter.Convert(cutSetType.TemperatureUnit, "K", value, "Temperature");
                    CutSetTypeUpdateMethods.ValidateDependentValuesWithNextTemperature(cutSetType, cutSetTypeTemperatureFirstRow, internalInitialTemperatureValue);

                    // The value is stored as it was entered, in display units, and only after all
                    // checks have passed.
                    cutSetType.InitialTemperature = value;
                    updateCount++;
                }
            }
        }
    }

    /// <summary>
    /// Load the boolean of IFluidComponentBase using FluidTypeTemplate.
    /// </summary>
    /// <param name="fluidType">The IFluidType to be loaded.</param>
    private void LoadBools(IFluidComponentBase fluidType)
    {
        if (message.Bools != null)
        {
            foreach (string key in message.Bools.Keys)
            {
                bool value = message.Bools[key];
                switch (key)
                {
                    case "HideLibraryObject":
                        fluidType.HideLibraryObject = value;
                        break;
                    case "AllComponentsIncluded":
                        fluidType.AllComponentsIncluded = value;
                        // The per-component flags are refreshed right after the all-components
                        // flag changes, so the two stay in agreement.
                        fluidType.UpdateIndividualComponentsIncluded();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Load the Graphical Object using GraphicalObject instance
    /// </summary>
    /// <param name="graphicalObject">The IGraphicalObject to be loaded.</param>
    public override void VisitGraphicalObject(IGraphicalObject graphicalObject)
    {
        // Each dictionary is handed to the graphical object as a whole. Those updates are not
        // added to the count.
        if (message.Strings != null)
        {
            graphicalObject.UpdateStrings(message.Strings);
        }

        if (message.Doubles != null)
        {
            graphicalObject.UpdateDoubles(message.Doubles);
        }

        if (message.Ints != null)
        {
            graphicalObject.UpdateInts(message.Ints);
        }
    }

    public override void VisitModel(ILmModelBase model)
    {
        ModelLoadFromMethods.LoadFrom(model, this.message);
    }

    /// <summary>
    /// Load the Model type using ModelTemplate.
    /// </summary>
    /// <param name="modelType">The modelType to be loaded.</param>
    public override void VisitModelType(IModelType modelType)
    {
        ModelLoadFromMethods.LoadFrom(modelType, this.message);

        // Propagation runs only when updates were counted, the model uses an embedded algorithm,
        // and the condition name was part of the edit.
        if (this.updateCount > 0)
        {
            if (modelType is LmModelBase model
                && model.Implementation == LmModelImplementationType.EmbeddedAlgorithm
                && message.Strings != null
                && message.Strings.ContainsKey("ConditionName"))
            {
                // Propagation runs on the owning model, not on the model type itself.
                ILmModelBase modelOwner = (ILmModelBase)model.Owner;
                modelOwner.CompileAndValidateForTypePropagation();
                modelOwner.UpdateReference(SimulationReferenceSupport.PropagationReason.Test, SimulationReferenceSupport.PropagationTarget.CalledAndReferents, modelType.ObjectId);
            }
        }
    }

    /// <summary>
    /// Load the Parameter 
    /// </summary>
    /// <param name="parameter">The parameter to be loaded.</param>
    public override void VisitParameter(IParameter parameter)
    {
        updateCount += ParameterUnitOfWorkProcessor.LoadFrom(parameter, message, updateCount);
    }

    /// <summary>
    /// Load the SimObject using SimObjectTemplate.
    /// </summary>
    /// <param name="simObject">The SimObject to be loaded.</param>
    public override void VisitSimObject(ISimObject simObject)
    {
        updateCount += SimObjectUnitOfWorkProcessor.LoadFrom(simObject, message);
    }

    /// <summary>
    /// Load the Variable from messages.
    /// </summary>
    /// <param name="variable">The Variable to be loaded.</param>
    public override void VisitVariable(IVariable variable)
    {
        updateCount += VariableUnitOfWorkProcessor.LoadFrom(variable, message, updateCount);
    }

    /// <summary>
    /// Load the Library from messages.
    /// </summary>
    /// <param name="library">The Library to be loaded.</param>
    public override void VisitLibrary(ILibrary library)
    {
        if (message.Bools != null)
        {
            bool process;
            if (message.Bools.TryGetValue("Process", out process))
            {
                library.ModesForModelDragDropWarning.Process = process;
            }

            bool fluidFlow;
            if (message.Bools.TryGetValue("FluidFlow", out fluidFlow))
            {
                library.ModesForModelDragDropWarning.FluidFlow = fluidFlow;
            }

            bool dynamics;
            if (message.Bools.TryGetValue("Dynamics", out dynamics))
            {
                library.ModesForModelDragDropWarning.Dynamics = dynamics;
            }

            // This counts as one update whenever bools were sent, even if none of the three mode
            // keys was present.
            updateCount++;
        }
    }

    /// <summary>
    /// Load the properties of IPortType.
    /// </summary>
    /// <param name="portType">The PortType to load from.</param>
    public override void VisitPortType(IPortType portType)
    {
        // Port types load nothing themselves. They only start propagation on an owning model that
        // needs it, when updates were counted and a condition name was sent.
        if (portType.Owner is ILmModelBase model
            && model.NeedPropagation
            && updateCount > 0
            && message.Strings != null
            && message.Strings.ContainsKey("ConditionName"))
        {
            model.CompileAndValidateForTypePropagation();
            model.UpdateReference(SimulationReferenceSupport.PropagationReason.Test, SimulationReferenceSupport.PropagationTarget.ReferencedAndReferents, portType.ObjectId);
        }
    }

    /// <summary>
    /// Load the strings of IFluidType using FluidTypeTemplate.
    /// </summary>
    /// <param name="fluidType">The IFluidType to be loaded.</param>
    /// <param name="stringMessages">The dictionary to be loaded from.</param>
    /// <param name="retval">The index where it starts loading.</param>
    private static void LoadStrings(IFluidType fluidType, IDictionary<string, string> stringMessages, ref int retval)
    {
        if (stringMessages != null)
        {
            string property;
            // A fluid class change is applied before anything else and counted. The unit
            // selections that follow are applied but not counted.
            if (stringMessages.TryGetValue("FluidClass", out property))
            {
                fluidType.ProcessFluidClassChange(property);
                retval++;
            }

            // SelectedNBPUnit and SelectedSGUnit should be updated before Liquid***Value.
            foreach (string key in stringMessages.Keys)
            {
                string value = stringMessages[key];
                switch (key)
                {
                    case "SelectedNBPUnit":
                        fluidType.SelectedNBPUnit = value;
                        break;
                    case "SelectedSGUnit":
                        fluidType.SelectedSGUnit = value;
                        break;
                }
            }
        }
    }
    #endregion Methods
}
}
