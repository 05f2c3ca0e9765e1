/*
 * Builds library models of two concrete kinds, either new or copied from a source model, and
 * rebuilds them from XML. CreateFromXml is the fullest path: it picks the kind from the modelType
 * text, reuses a model of the same name already in an owning Library or creates one through
 * CreateModel, and loads the element's data into it. It then links the model's conditions to its
 * "Icons" graphical object. Last, it appends upgrade handlers to the model's evolveParameters,
 * evolveVariables and evolveVariablesToParameters delegates, chosen by the model's original full
 * name and, for models owned by "Renewables", by its own name.
 */
using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
  /// <summary>
  /// A stateless factory with no fields, so concurrent callers share nothing held here.
  /// </summary>
  public static class ModelFactory
  {
    /// <summary>
    /// Maps the kind to a constructor: SimpleContainer builds a ModelType and Port builds a
    /// PortType, each given owner, name and modelType. Any other LmModelImplementationType value
    /// reaches the default branch and throws NotSupportedException, so adding a kind means adding a
    /// case here.
    /// </summary>
    public static LmModelBase CreateModel(ISimObject owner, String name, LmModelImplementationType implementation, NameKey modelType)
    {
      switch (implementation)
      {
        case LmModelImplementationType.SimpleContainer:
            return new ModelType(owner, name, modelType);

          case LmModelImplementationType.Port:
            return new PortType(owner, name, modelType);

          default:
            // The message names the owner's PrimaryKey, so a null owner raises
            // NullReferenceException here instead of NotSupportedException.
            throw new NotSupportedException(
                StringUtilities.FormatWith(
                    "ModelFactory.CreateModel(SimObject {0}, string {1}, Model.ImplementationType {2}, NameKey {3}) not supported",
                    owner.PrimaryKey,
                    name,
                    implementation,
                    modelType));
      }
    }

    /// <summary>
    /// The copying form of the factory: it takes the same two kinds and passes source and
    /// instantiate to the matching constructor unchanged. Any other kind throws
    /// NotSupportedException, and the message reads owner.PrimaryKey and source.PrimaryKey.
    /// </summary>
    public static LmModelBase CreateModel(ISimObject owner, String name, LmModelBase source, LmModelImplementationType implementation, Boolean instantiate)
    {
      switch (implementation)
      {
        case LmModelImplementationType.SimpleContainer:
            return new ModelType(owner, name, source, instantiate);

          case LmModelImplementationType.Port:
            return new PortType(owner, name, source, instantiate);

          default:
            throw new NotSupportedException(
                StringUtilities.FormatWith(
                    StringUtilities.FormatWith(
                        "ModelFactory.CreateModel(SimObject {0}, string {1}, Model {2}, Model.ImplementationType {3}, bool {4}) not supported",
                        owner.PrimaryKey,
                        name,
                        source.PrimaryKey,
                        implementation,
                        instantiate),
                    implementation));
      }
    }

    #region public static Model CreateFromXml(ISimObject owner, XElement element, String modelType)
    /// <summary>
    /// Creates a new model and initializes with the data from the xml element.
    /// </summary>
    /// <param name="owner">owner</param>
    /// <param name="element">The xml element that contains the model's data.</param>
    /// <param name="modelType">The implementation type of Model to create.</param>
    /// <returns>The newly created and loaded model.</returns>
    /// <remarks>
    /// Instantiates a model from the xml
    /// Loads the instantiated model from the xml
    /// Assigns the references to the model conditions used by the icons graphical object.
    /// Registers the evolve handlers for each evolution-needed model.
    /// </remarks>
    public static LmModelBase CreateFromXml(ISimObject owner, XElement element, String modelType)
    {
      // The schema namespace must match the one used in the stored XML, or the "Type" lookup below
      // finds nothing and name comes back null.
      var ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      // SimpleContainer is the default kind; only the exact text checked below switches it.
      var implementation = LmModelImplementationType.SimpleContainer;
      // The explicit string cast of XElement yields null when no "Type" child exists, and that
      // null leads to the unique "Custom" name when the owner is a Library.
      var name = (String)element.Element(ns + "Type");

      // The comparison is ordinal and case-sensitive, so "port" or a null modelType still produces
      // a SimpleContainer.
      if (modelType == "Port")
      {
        implementation = LmModelImplementationType.Port;
      }

      LmModelBase model = null;
      // Name defaulting and reuse happen only when the owner is a Library. For any other owner, a
      // new model is always created, with name possibly null.
      var library = owner as Library;

      if (library != null)
      {
        if (String.IsNullOrEmpty(name))
        {
          // An empty or missing type name is replaced by a name derived from "Custom" through the
          // library's UniqueName.
          name = library.UniqueName("Custom");
        }
        else
        {
          // If a child with this name exists and is an LmModelBase, that same object is reloaded
          // instead of being duplicated. If the child is some other ISimObject, model stays null
          // and a second object with the same name is created below.
          if (library.TryGetChildByName(name, out ISimObject tmodel))
          {
            model = tmodel as LmModelBase;
          }
        }
      }

      if (model == null)
      {
        // A null NameKey is passed because the model's type, like its other data, comes from the
        // XML loaded next.
        model = ModelFactory.CreateModel(owner, name, implementation, null);
      }

      // Loading runs for both reused and new models, so a reused model receives the element's data
      // on top of its existing state.
      LoadFromXmlVisitor.LoadFrom(model, element);

      // Updated graphicalObjects conditions with the generated model conditions and assign it to all references
      var iconsGraphical = model.GetGraphicalObject("Icons");

      // Only the values of the Conditions map are read. Each value is a condition name looked up
      // in the model's ConditionDictionary.
      foreach (var graphicalCondition in iconsGraphical.Conditions.Values)
      {
        // Empty names and names with no matching condition are skipped silently, so a stale name
        // in the icons data causes no error.
        if (String.IsNullOrEmpty(graphicalCondition) || (!model.ConditionDictionary.TryGetSimObject(graphicalCondition, out IAbstractCondition matchCondition)))
          continue;

        // Records that the icons object, keyed by its ObjectId, uses the condition as a
        // Transition.
        matchCondition.AddReferencedBy(iconsGraphical.ObjectId, ReferenceByType.Transition);
      }

      // The switch key is lower-cased with invariant culture, so every case label is written in
      // lower case and matching ignores the stored casing. A model whose original full name
      // matches no label gets no handlers from this switch. Within a case, handlers are appended
      // in the listed order.
      switch (model.OriginalFullName.ToLowerInvariant())
      {
        // Several names share handlers, so changing one handler affects every case that lists it.
        // For example, EvolvePipeSizeScheduleParametersFrom41 is added for both flarelib.pipe and
        // flarelib.piperig.
        case "flarelib.pipe":
          model.evolveParameters += ModelEvolveMethods.EvolvePipeSizeScheduleParametersFrom41;
          model.evolveVariables += ModelEvolveMethods.EvolvePipeSizeScheduleVariablesFrom41;
          model.evolveParameters += ModelEvolveMethods.EvolveFlarelibPipeepsFrom81;
          break;

        case "flarelib.piperig":
          model.evolveParameters += ModelEvolveMethods.EvolvePipeSizeScheduleParametersFrom41;
          model.evolveVariables += ModelEvolveMethods.EvolvePipeSizeScheduleVariablesFrom41;
          break;

        case "flarelib.drum":
          model.evolveParameters += ModelEvolveMethods.EvolveDrumHeadRatioFrom60;
          break;

        // Compressor models get handlers on two delegates, with two entries on each.
        case "process.compressor":
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveCompressorSpeedRefFrom43;
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveCompressorSpeedRefFrom52;
          model.evolveParameters += ModelEvolveMethods.EvolveCompressorParametersFrom43;
          model.evolveParameters += ModelEvolveMethods.EvolveCompressorParametersFrom52;
          break;

        // Stacked labels share one body, so all three pump libraries receive the same single
        // handler.
        case "steamlib.pump":
        case "process.pump":
        case "cwlib.pump":
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolvePumpRefSpeedAndDFrom52;
          break;

        // process.valve and steamlib.valve get five parameter handlers, while cwlib.valve below
        // gets three of them and flarelib.valve a different set.
        case "process.valve":
        case "steamlib.valve":
          model.evolveParameters += ModelEvolveMethods.EvolveValveCharacterParameterFrom43;
          model.evolveParameters += ModelEvolveMethods.EvolveValveActuatorParametersFrom52;
          model.evolveParameters += ModelEvolveMethods.EvolveValveRFStateParameterFrom80;
          model.evolveParameters += ModelEvolveMethods.EvolveValveDPlinParameterFrom80;
          model.evolveParameters += ModelEvolveMethods.EvolveValveSizeScheduleParametersFrom81;
          break;

        case "cwlib.valve":
          model.evolveParameters += ModelEvolveMethods.EvolveValveCharacterParameterFrom43;
          model.evolveParameters += ModelEvolveMethods.EvolveValveActuatorParametersFrom52;
          model.evolveParameters += ModelEvolveMethods.EvolveValveSizeScheduleParametersFrom81;
          break;

        case "flarelib.valve":
          model.evolveParameters += ModelEvolveMethods.EvolveValveActuatorParametersFrom52;
          model.evolveParameters += ModelEvolveMethods.EvolveValveSizeScheduleParametersFrom81;
          model.evolveVariables += ModelEvolveMethods.EvolveOrificeFlareValveSizeScheduleVariablesFrom81;
          model.evolveParameters += ModelEvolveMethods.EvolveFlareValveSizeParametersFrom82;
          break;

        case "process.gmr":
          model.evolveParameters += ModelEvolveMethods.EvolveGMRFepsParameterFromv43;
          break;

        case "flarelib.source":
          model.evolveParameters += ModelEvolveMethods.EvolveSourceFlowCapacityParameterValveDynamicsFrom43;
          model.evolveParameters += ModelEvolveMethods.EvolveSourceFlowCapacityParameterValveDynamicsFrom52;
          break;

        case "process.separator":
          model.evolveParameters += ModelEvolveMethods.EvolveDrumSeparatorColumnParameterStaticHeadFrom53;
          break;

        case "process.drum":
          model.evolveParameters += ModelEvolveMethods.EvolveDrumSeparatorColumnParameterStaticHeadFrom53;
          model.evolveParameters += ModelEvolveMethods.EvolveDrumHeadRatioFrom60;
          model.evolveVariables += ModelEvolveMethods.EvolveDrumInletStaticHeadFrom72;
          break;

        case "steamlib.drum":
          model.evolveParameters += ModelEvolveMethods.EvolveDrumSeparatorColumnParameterStaticHeadFrom53;
          model.evolveParameters += ModelEvolveMethods.EvolveDrumHeadRatioFrom60;
          break;

        case "process.cstr":
        case "process.hxtr":
          model.evolveParameters += ModelEvolveMethods.EvolveCSTRHXTRParameterStaticHeadFrom53;
          break;

        // Column models receive handlers on both evolveParameters and evolveVariablesToParameters,
        // interleaved in this order.
        case "process.column":
          model.evolveParameters += ModelEvolveMethods.EvolveColumnSumpParameterFrom62;
          model.evolveParameters += ModelEvolveMethods.EvolveColumnParameterReferenceStreamsFrom61;
          model.evolveParameters += ModelEvolveMethods.EvolveDrumSeparatorColumnParameterStaticHeadFrom53;
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveColumnSumpVaporReturnVariableToParameterFrom80;
          model.evolveParameters += ModelEvolveMethods.EvolveColValveSizeScheduleParametersFrom81;
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveColCapExMaterialCorrectionFactorFrom82;
          break;

        // Solar farms get EvolveRenewablesUOMFrom70 here. That handler is also added for
        // process.motor and for the Renewables-owned names checked after the switch.
        case "renewables.solarfarm":
          model.evolveParameters += ModelEvolveMethods.EvolveSolarFarmPanelsParameterFrom61;
          model.evolveVariables += ModelEvolveMethods.EvolveRenewablesUOMFrom70;
          break;

        case "flarelib.mix":
        case "flarelib.split":
          model.evolveParameters += ModelEvolveMethods.EvolveFlareMixSplitSizeScheduleParametersFrom61;
          model.evolveVariables += ModelEvolveMethods.EvolveFlareMixSplitSizeScheduleVariablesFrom61;
          model.evolveParameters += ModelEvolveMethods.EvolveFlareMixSplitVolumeParametersFrom63;
          model.evolveParameters += ModelEvolveMethods.EvolveFlareMixSplitCritFlowCalcParametersFrom71;
          break;

        case "flarelib.enlarger":
          model.evolveParameters += ModelEvolveMethods.EvolveFlareEnlargerSizeScheduleParametersFrom61;
          model.evolveVariables += ModelEvolveMethods.EvolveFlareEnlargerSizeScheduleVariablesFrom61;
          model.evolveParameters += ModelEvolveMethods.EvolveFlareEnlargerCritFlowCalcParametersFrom71;
          break;

        // Five pipe names share the size-schedule handlers labelled 61, while flarelib.pipe and
        // flarelib.piperig above use the ones labelled 41.
        case "steamlib.pipe":
        case "steamlib.piperig":
        case "process.pipe":
        case "cwlib.pipe":
        case "process.piperig":
          model.evolveParameters += ModelEvolveMethods.EvolvePipeSizeScheduleParametersFrom61;
          model.evolveVariables += ModelEvolveMethods.EvolvePipeSizeScheduleVariablesFrom61;
          break;

        case "flarelib.stack":
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveFlareStackMWrefFrom62;
          model.evolveVariables += ModelEvolveMethods.EvolveFlareStackLHVFrom82;
          break;

        case "cwlib.orifice":
          model.evolveParameters += ModelEvolveMethods.EvolveCwLibOrificeSizeScheduleParametersFrom81;
          model.evolveVariables += ModelEvolveMethods.EvolveOrificeFlareValveSizeScheduleVariablesFrom81;
          break;

        case "steamlib.orifice":
        case "process.orifice":
          model.evolveParameters += ModelEvolveMethods.EvolveOrificeParametersFrom80;
          model.evolveParameters += ModelEvolveMethods.EvolveProcessSteamOrificeSizeScheduleParametersFrom81;
          model.evolveVariables += ModelEvolveMethods.EvolveOrificeFlareValveSizeScheduleVariablesFrom81;
          break;

        case "process.source":
          model.evolveParameters += ModelEvolveMethods.EvolveProcessSourceRxnRateBasisFrom63;
          model.evolveParameters += ModelEvolveMethods.EvolveSourceSinkIndustryParametersFrom82;
          break;

        case "process.sink":
          model.evolveParameters += ModelEvolveMethods.EvolveSourceSinkIndustryParametersFrom82;
          break;

        case "process.stream":
          model.evolveParameters += ModelEvolveMethods.EvolveProcessStreamIndustryParametersFrom82;
          break;

        case "process.eqr":
          model.evolveParameters += ModelEvolveMethods.EvolveEQRRxnRateBasisFrom63;
          break;

        case "process.cnvr":
          model.evolveParameters += ModelEvolveMethods.EvolveCNVRRxnRateBasisFrom63;
          break;

        case "process.cstrrxnset":
          model.evolveParameters += ModelEvolveMethods.EvolveCSTRRxnSetRxnRateBasisFrom70;
          break;

        case "process.colrxnset":
          model.evolveParameters += ModelEvolveMethods.EvolveColRxnSetRxnRateBasisFrom70;
          break;

        case "process.burner":
          model.evolveParameters += ModelEvolveMethods.EvolveBurnerRateBasisFrom70;
          break;

        case "process.hx":
          model.evolveParameters += ModelEvolveMethods.EvolveHXReactionParameterFrom63;
          model.evolveVariables += ModelEvolveMethods.EvolveHXSwapLMTDTemperaturesForHotsideTubeFrom91;
          break;

        case "steamlib.turbine":
          model.evolveParameters += ModelEvolveMethods.EvolveTurbineParametersFrom70;
          break;

        case "process.motor":
          model.evolveVariables += ModelEvolveMethods.EvolveRenewablesUOMFrom70;
          break;

        case "cwlib.enlarger":
          model.evolveParameters += ModelEvolveMethods.EvolveCwEnlargerSizeScheduleParametersFrom81;
          model.evolveVariables += ModelEvolveMethods.EvolveProcessCwEnlargerSizeScheduleVariablesFrom81;
          break;

        case "process.enlarger":
          model.evolveParameters += ModelEvolveMethods.EvolveProcessEnlargerSizeScheduleParametersFrom81;
          model.evolveVariables += ModelEvolveMethods.EvolveProcessCwEnlargerSizeScheduleVariablesFrom81;
          break;

        case "process.recycle":
          model.evolveVariablesToParameters += ModelEvolveMethods.EvolveRecycleFlowBasisFrom81;
          model.evolveParameters += ModelEvolveMethods.EvolveRecycleReactionsParameterFrom91;
          break;

        case "flarelib.converter":
          model.evolveParameters += ModelEvolveMethods.EvolveFlareLibConverterOutputFluidFrom91;
          break;

        case "controls.select":
          model.evolveParameters += ModelEvolveMethods.EvolveControlsSelectPortsParameterFrom91;
          break;

        case "process.hxac":
          model.evolveVariables += ModelEvolveMethods.EvolveHXACSwapLMTDTemperaturesFrom91;
          break;

        case "steamlib.hx":
          model.evolveVariables += ModelEvolveMethods.EvolveHXSwapLMTDTemperaturesForHotsideTubeFrom91;
          break;

        case "process.hxwc":
          model.evolveVariables += ModelEvolveMethods.EvolveHXSwapLMTDTemperaturesForHotsideTubeFrom91;
          break;

        // This label contains a space, so the lower-cased OriginalFullName must contain it too.
        case "heat transfer.hxcell":
          model.evolveParameters += ModelEvolveMethods.EvolveHXCellTubeSideModelShellSideModelFrom91;
          break;

      }

      // This check runs after the switch and independently of it, so a model can get handlers from
      // both. The owner's name is matched ignoring case, and a null owner is skipped.
      if (model.Owner != null && "Renewables".Equals(model.Owner.Name, StringComparison.OrdinalIgnoreCase))
      {
        // These tests use the model's own Name, not OriginalFullName. "battery" gets its own
        // handler, each listed name gets the shared UOM handler, and any other name under
        // "Renewables" gets nothing here.
        if ("battery".Equals(model.Name, StringComparison.OrdinalIgnoreCase))
          model.evolveVariables += ModelEvolveMethods.EvolveRenewablesBatteryUOMFrom70;
        else if ("breaker".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "vohmpem".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "vohmalk".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "vactpem".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "vactalk".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "windfarm".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "resistor".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "consumer".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "inverter".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "electrolyzer".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "subconverter".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "cable".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "busbar".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "generator".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "converter".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "rectifier".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "transformer".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "voc".Equals(model.Name, StringComparison.OrdinalIgnoreCase) ||
                "vrev".Equals(model.Name, StringComparison.OrdinalIgnoreCase))

          model.evolveVariables += ModelEvolveMethods.EvolveRenewablesUOMFrom70;
      }

      // The handlers are only attached here; this method does not run them.
      return model;
    }
    #endregion

    /// <summary>
    /// Creates an empty model of the given kind, with no model type.
    /// </summary>
    public static LmModelBase CreateModel(ISimObject owner, String name, LmModelImplementationType implementation)
    {
        // Same as the four-argument overload with a null NameKey, so unsupported kinds throw in
        // the same way.
        return CreateModel(owner, name, implementation, null);
    }
  }
}
