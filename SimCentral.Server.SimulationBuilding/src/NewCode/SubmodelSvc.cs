using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Logging;
using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;

namespace NewCode
{

  /// <summary>
  /// Extension helpers over a Submodel that size its element array, resolve its model type and
  /// licence, and swap one submodel's elements for another's.
  /// </summary>
  public static class SubmodelSvc
  {
    /// <summary>
    /// Looks only inside the element at index, which defaults to the first; an index outside the
    /// array throws.
    /// </summary>
    public static List<ModelXHandle> FindSubmodels(this Submodel d, string submodelName,
      int index = 0)
    {
      var nameArray = SimObjectNameParser.NameSplitterIndex(submodelName);
      return d.Arr.Element[index].FindSubmodels(submodelName, nameArray);
    }

    public static List<AbstractParameterXHandle> FindParameters(this Submodel d, string paramName,
      int index = 0)
    {
      var nameArray = SimObjectNameParser.NameSplitterIndex(paramName);
      return d.Arr.Element[index].FindParameters(paramName, nameArray);
    }

    public static List<VariableXHandle> FindVariables(this Submodel d, string variableName, int index = 0)
    {
      var nameArray = SimObjectNameParser.NameSplitterIndex(variableName);
      return d.Arr.Element[index].FindVariables(variableName, nameArray);
    }
    public static void Rename(this Submodel d, string v)
    {
      d.Type.Name = v;
    }
    public static string GetBaseName(this Submodel d)
    {
      return d.Type.OriginalSubmodelLastName;
    }
    public static string GetDimension(this Submodel d)
    {
      return d.Type.Dimension;
    }

    /// <summary>
    /// Sizing rules by dimension: empty gives one element with no index type; a plain integer gives
    /// that many; an expression is evaluated from integer parameters and floored at zero; "name.X"
    /// uses a fluid parameter's components or phases; "port.StreamList" follows the port's stream
    /// list.
    /// </summary>
    public static void SetupArrayInfo(this Submodel d, string dimension, ModelKernel m, Simulation s)
    {
      if (string.IsNullOrEmpty(dimension))
      {
        d.Resize(s, m, 1);
        d.Arr.IndexType = ArrayIndexType.None;
        return;
      }

      var indexOfDot = dimension.IndexOf('.');
      // Ordinary array like "4".
      if (indexOfDot == -1)
      {
        var arraySize = 0;
        if (Common.IsInteger(dimension, ref arraySize))
        {
          d.Arr.IndexType = ArrayIndexType.Integer;
          d.Resize(s, m, arraySize);
          d.Arr.IndexInfo.E1 = arraySize;
          return;
        }

        var expressionCodeDelegate = d.Type.DimensionExpressionCompiledCode;
        var paramNames = d.Type.ParameterNames;
        // With no compiled expression the method returns leaving the array untouched and no error
        // raised.
        if (expressionCodeDelegate != null)
        {
          var parameterDictionary = BuildParameterDictionaryForDimExpression(m, s, paramNames, true);
          d.Arr.IndexType = ArrayIndexType.Integer;
          // A negative expression result becomes an empty array rather than a negative size, so
          // "n-5" with n = 3 gives 0 elements.
          arraySize = Math.Max(0, expressionCodeDelegate(parameterDictionary));
          d.Resize(s, m, arraySize);
          d.Arr.IndexInfo.E1 = arraySize;
          return;
        }
      }
      else  // Another type of array.
      {
        string pName;
        var type = FluidComponentsHelper.ParseArrayIndexType(dimension, out pName);
        if (type != ArrayIndexType.None)  // Array dimension setup by model parameter names (.Components, .Phases...etc).
        {
          // Indexing [0] throws when no parameter carries this name; a parameter that is not a
          // fluid type leaves the array as it was.
          var fluidParameter = m.FindParameters(pName)[0].Param as FluidTypeParameter;
          var fluidType = fluidParameter?.FluidType;

          if (fluidType != null)
          {
            var ary = fluidType.GetFluidComponents(type);
            var size = ary.Count;
            d.Resize(s, m, size);
            d.Arr.IndexType = type;
            d.Arr.IndexInfo.E2 = fluidType;
            return;
          }
        }
        else // Array setup by comm port.
        {
          // Check for custom dimension i.e. <pipe>.StreamList
          var streamListIndex = dimension.IndexOf(".StreamList", indexOfDot, StringComparison.OrdinalIgnoreCase);
          // The match must start after the first dot, so a name with no text before ".StreamList"
          // never reaches this branch.
          if (streamListIndex > 0)
          {
            var name = dimension.Substring(0, streamListIndex);
            var port = m.Ports.FirstOrDefault(p => p.Name == name);
            // When the port is missing or has no stream list, the index type is still set to Port
            // but the size is left unchanged.
            if (port != null && port.Arr.IndexInfo.E3 != null)
            {
              d.Resize(s, m, port.Arr.IndexInfo.E3.Count);
              d.Arr.IndexInfo.E3 = port.Arr.IndexInfo.E3;
            }

            d.Arr.IndexType = ArrayIndexType.Port;
            return;
          }

          throw new ArgumentException("invalid dimension");
        }
      }
    }

    /// <summary>
    /// Only integer parameters are added; names that match nothing or match another parameter kind
    /// are skipped, so the expression sees fewer entries than paramNames holds.
    /// </summary>
    public static ParameterDictionary BuildParameterDictionaryForDimExpression(ModelKernel m, ISimulation s,
      List<string> paramNames, bool setupReference = false)
    {
      var parameterDictionary = new ParameterDictionary(paramNames.Count);
      foreach (var paramName in paramNames)
      {
        var paraHandles = m.FindParameters(paramName);
        if (paraHandles.Count > 0)
        {

          if (paraHandles[0].Param is IntegerParameter paramIntegerType)
          {
            // Add what you find to the parameter dictionary that you built to do the evaluation
            parameterDictionary.Add(paramName, paramIntegerType);
          }
        }
      }

      return parameterDictionary;
    }

    public static void SetType(this Submodel submodel, IModelType modelType, ModelKernel modelKernel, Simulation sim,
      GraphicalProperties graphicalProperties = null)
    {
      ILmModelBase modelReference = null;
      submodel.Type = modelType;
      // Search if type is a replaceable type, if it is, use the default type to create the object, and set the
      // replaceable type later.
      var replaceableTypeName = submodel.FindReplaceableTypeName(out var internalParameterInstance, out var replaceableUnitType);

      // For state model, see if state model name has been overridden by StateModelParameter.
      if (submodel.Type.ModelTypeParameter != null && !string.IsNullOrEmpty(replaceableUnitType) && submodel.Type.ModelTypeParameter.EndsWith(".StateModel", StringComparison.Ordinal))
      {
        modelReference = sim.FindModelType(replaceableUnitType);
        if (modelReference == null)
        {
          modelReference = sim.FindModelType("Lib:Submodels.FluidState");
        }
      }

      // With no session, -5 is passed as the session id to the licence check.
      var oId = sim.SimManager.SimSession == null ? -5 : sim.SimManager.SimSession.SessionId;
      var (licenseName, _, licenseIsValid) = ModelLicenseManager.CheckLicense(submodel.Type.ModelTypePrimaryKey, oId, sim.SimManager);

      // An invalid licence only records the required licence name; building carries on.
      if (!licenseIsValid)
      {
        submodel.RequiredLicenseName = licenseName;
      }

      // This is a workaround for submodels where the type is in a replaceable string parameter...
      if (modelReference == null)
      {
        // Lookup order is the state-model unit type, then the replaceable type name, then the
        // declared model type.
        modelReference = sim.FindModelType(replaceableUnitType ?? replaceableTypeName ?? modelType.ModelType);
      }
      if (modelReference != null)
      {
        // We need to rename if we're using a replaceable type.
        if (modelType.Name[0] == '_')
        {
          modelType.Name = modelKernel.GetUniqueName(modelReference, null);
        }
        submodel.SetType(modelKernel, sim, modelReference, submodel.Type.Dimension, graphicalProperties);

        return;
      }

      // No type was found, so the submodel is kept with a bare graphical container and flagged
      // deleted when a type was asked for but is absent.
      submodel.GraphicalContainer = new GraphicalContainer(submodel, null, graphicalProperties);
      if (CheckForMissingModelType(submodel, modelType))
      {
        submodel.ModelTypeDeleted = true;
      }

      SetupArrayInfo(submodel, submodel.Type.Dimension, modelKernel, sim);
    }

    /// <summary>
    /// True when a type was named or replaceable yet not resolved, or when the type is not valid as
    /// a submodel.
    /// </summary>
    static bool CheckForMissingModelType(Submodel submodel, IModelType modelType)
    {
      // A named or replaceable type that could not be found is missing
      if (!string.IsNullOrEmpty(modelType.ModelType) || submodel.FindReplaceableTypeName(out _, out _) != null)
      {
        return true;
      }

      return !submodel.Type.IsValidAsSubmodel;
    }

    /// <summary>
    /// The dimension defaults to null, which sizes the array to a single element.
    /// </summary>
    public static void SetType(this Submodel submodel, ModelKernel modelKernel, Simulation sim, ILmModelBase srcModelType, string dimension = null, GraphicalProperties graphicalProperties = null)
    {

      submodel.SetModelTypeSource(sim, srcModelType);
      submodel.GraphicalContainer = string.IsNullOrEmpty (graphicalProperties?.Name) ? new GraphicalContainer (submodel, srcModelType as SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer, graphicalProperties) : new GraphicalContainer (submodel, srcModelType as SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer, graphicalProperties.Name, graphicalProperties);
      submodel.ModelTypeDeleted = false;
      SetupArrayInfo(submodel, dimension, modelKernel, sim);
    }

    public static ArrayIndexType GetArrayIndexType(this Submodel d)
    {
      return d.Arr.IndexType;
    }

    public static ArrayIndexInfo GetArrayIndexInfo(this Submodel d)
    {
      return d.Arr.IndexInfo;
    }

    // Resize the array of submodels PRESERVING INITIALIZED ELEMENTS.
    public static void Resize(this Submodel d, Simulation s, ModelKernel m, int newSize, int index = -1)
    {
      // Raises remove events before the array shrinks, while the old elements can still be
      // reached: only the element at index when one is given, otherwise every element from newSize
      // on.
      static void InvokeModelHandlerForSubmodelDelete(ModelKernel model, int newSize, ModelKernel[] oldElement, int index)
      {
        if (oldElement != null && oldElement.Length > newSize)
        {
          ModelHelpers.InvokeEventHandlersOnRemoveSubModel(model, index != -1 ? new[] { oldElement[index] } : oldElement.AsSpan(newSize).ToArray());
        }
      }
      // Is there a change of size?
      var curSize = 0;

      // The old array is kept because ResizeElement replaces d.Arr.Element, and elements past the
      // new size still need PreDelete.
      var backupElement = d.Arr.Element;
      //old submodels to be removed

      InvokeModelHandlerForSubmodelDelete(m, newSize, d.Arr.Element, index);
      if (ArraySupportSvc<ModelKernel>.ResizeElement(ref d.Arr, newSize, ref curSize))
      {
        // Adds the signed change, so shrinking from 5 to 3 takes 2 off the kernel's submodel
        // count.
        m.TotalSubmodelCount += newSize - curSize;
        // create new submodels. we invoke SetType separately because we want all
        // children that's not been initialized yet to inherit their type parameter
        // from us. this can only be done in this order...{create, reset}...

        for (var i = curSize; i < newSize; i++)
        {
          d.Arr.Element[i] = new ModelKernel(s, d, (short)i);
        }
        // Types are set in a second pass, after every new element exists, so children can take
        // their type parameter from this submodel.
        for (var i = curSize; i < newSize; i++)
        {
          d.Arr.Element[i].SetType(s); // mark parameters.
        }

        // When one element was removed by index, only that element is pre-deleted; otherwise every
        // element past the new size is.
        if (newSize < curSize && (index != -1))  // JIRA-11546 pre-delete the model that was deleted.
        {
          backupElement[index].PreDelete(s);
        }
        else                                  // other case : pre-delete models that are deleted due to array resizing.
        {
          for (var i = newSize; i < curSize; i++)
          {
            backupElement[i].PreDelete(s);
          }
        }
      }
    }

    /// <summary> Replaces target model with another model. This replacement is
    /// used to replace a model with array size 1 with a model of size greater
    /// than 1. </summary>
    /// <param name="targetModel">The destination model to get the replacement.</param>
    /// <param name="sourceModel">The source model to replace the target model.</param>
    /// <param name="s">the simulation where the models exist.</param>
    public static void ReplaceTargetModelBySourceModel(this Submodel targetModel, Submodel sourceModel, Simulation s)
    {
      // Without a source type there is nothing to copy and the target stays as it is.
      if (sourceModel.SourceModelType == null)
      {
        return;
      }
      var targetArrElement = targetModel.Arr.Element;
      var targetArrSize = targetModel.Arr.Element.Length;
      var sourceArrElement = sourceModel.Arr.Element;
      var sourceArrSize = sourceModel.Arr.Element.Length; ;

      if (sourceArrSize != targetArrSize)
      {
        LogUtilities.LogWarning("source model {0},size={1} is not of the same size as target model {2},size={3}", sourceModel.FlattenName(), sourceArrSize, targetModel.FlattenName(), targetArrSize);
        return;
      }

      // Pre-deleting lowers the submodel count before the new type source is set; model references
      // are skipped.
      if (!targetModel.IsModelReference())
      {
        // Pre-delete the model to decrease the total number of submodels.
        for (var i = 0; i < targetArrSize; i++)
        {
          targetArrElement[i].PreDelete(s);
        }
      }

      // set model type source for target model after decreasing the total number
      // of submodels.
      targetModel.SetModelTypeSource(s, sourceModel.SourceModelType);

      //So that the targetmodel nextmodelconnection and nextequation can be found in the sourcemodel later and the clone connections can be removed
      ModelReferenceHelper.GetModelReference(targetModel).AddSourceModelConnections(sourceModel);
      ModelReferenceHelper.GetModelReference(sourceModel).AddTargetModelConnections(targetModel);

      for (var i = 0; i < targetArrSize; i++)
      {
        // The target shares the source's element objects from here on rather than holding copies.
        targetArrElement[i] = sourceArrElement[i];
        targetModel.UpdateRelatedEquation(s, targetArrElement[i]);
        targetModel.UpdateRelatedConnection(s, targetArrElement[i]);

        // Carries the source elements' error flags up to their owning model so its error state
        // matches the new children.
        var target_model = sourceArrElement[i].FindTargetModelOwner();
        if (target_model != null)
        {
          target_model.ChildInputErrorChanged(sourceArrElement[i].HasInputError);
          target_model.ChildInputOutOfRangeErrorChanged(sourceArrElement[i].HasInputOutOfRangeError);
          target_model.ChildParserErrorChanged(sourceArrElement[i].HasParserError);
        }

      }

      // Both revisions are raised so the target and the simulation are seen as changed.
      targetModel.Revision++;
      s.Revision++;
    }
    /// <summary>
    /// Get the element name for the submodel array with any [] characters as specified in the SrcArryDims string.
    /// <para>Used to describe submodels in array format to the screen display and the editor panels.</para>
    /// </summary>
    /// <param name="d"></param>
    /// <param name="index">the array index, or -1, which means the basename.</param>
    /// <returns>the element name.</returns>
    public static string GetElementName(this Submodel d, int index = -1)
    {
      return ArraySupportSvc<ModelKernel>.GetElementNameOfArrSupp(ref d.Arr, d.GetBaseName(), index);
    }
    public static string GetElementComponentName(this Submodel d, int index)
    {
      return ArraySupportSvc<ModelKernel>.GetElementComponentNameOfArrSupp(in d.Arr, index);
    }
    public static int Size(ref Submodel d)
    {
      return ArraySupportSvc<ModelKernel>.Size(ref d.Arr);
    }
  }
}
