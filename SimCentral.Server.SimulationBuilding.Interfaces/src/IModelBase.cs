using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SolutionEngine.SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Simulation of a model in the simulation
   /// </summary>
   public interface IModelBase : IModelInstance, ISimObject, IDataExtension, IGraphicalContainer
   {
      /// <summary>
      /// Implementation for this model Instance
      /// </summary>
      ModelImplementationType Implementation { get; }

      /// <summary>
      /// Finds the fluid type by name
      /// </summary>
      /// <param name="fluidTypeName"></param>
      /// <returns></returns>
      IFluidType FindFluidType(string fluidTypeName);

      /// <summary>
      /// Type of this model
      /// </summary>
      string ModelType { get; }

      /// <summary>
      /// Get all sub-models directly in the breakdown of this model
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> GetModels();

      /// <summary>
      /// Get all sub-models within the breakdown of this model recursing down models
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> GetAllModels();

      /// <summary>
      /// Get all the models in submodel.
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> GetAllSubmodels();

      /// <summary>
      /// Get all port instances within the model directly
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> GetPorts();

      /// <summary>
      /// Get all connectors within this model directly
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> GetConnectors();

      /// <summary>
      /// Get all of the variables in the model
      /// </summary>
      /// <returns></returns>
      IEnumerable<IVariableInstance> GetVariables();

      /// <summary>
      /// Retrive the Variable with the passed in name
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      IVariableInstance GetFirstVariable(string name);

      /// <summary>
      /// Find the instance of an variable by name rather than pointer
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      IVariableInstance GetFirstOrDefaultVariable(string name);

      /// <summary>
      /// Returns an enumeration of the parameters within a given model. This recursively checks
      /// </summary>
      /// <returns></returns>
      IEnumerable<IParameterInstance> GetParameters();

      /// <summary>
      /// Return a collection of equations. this assumes that there are no sections for this model
      /// </summary>
      /// <returns></returns>
      IEnumerable<IEquation> GetEquations();

      /// <summary>
      /// List of all port instances within this model that subscribes recursively down models
      /// </summary>
      IList<IModelBase> AllPortInstancesRecursive { get; }

      /// <summary>
      /// returns the connector instance with the name of the passed in argument
      /// </summary>
      /// <param name="connectorName"></param>
      /// <returns></returns>
      IPortConnector FindConnectorByName(string connectorName);

      /// <summary>
      /// Gets the external objects
      /// </summary>
      IEnumerable<IExternal> Externals { get; }

      /// <summary>
      /// Adds the name of the missing fluid type to the collection of missing fluid type names.
      /// </summary>
      /// <param name="fluidTypeName">name of the missing fluid type</param>
      void AddMissingFluidType(string fluidTypeName);

      /// <summary>
      /// Removes the missing fluid type from the collection of missing fluid types.
      /// </summary>
      /// <param name="fluidTypeName"></param>
      void RemoveMissingFluidType(string fluidTypeName);

      /// <summary>
      /// Gets the array element name at the specified index
      /// </summary>
      /// <param name="index"></param>
      /// <returns></returns>
      string GetElementName(short index);

      /// <summary>
      /// Gets the source model type for this instance
      /// </summary>
      ILmModelBase SourceModelType { get; }

      /// <summary>
      /// Returns true if this is an array model
      /// </summary>
      /// <returns></returns>
      bool IsArray();

      /// <summary>
      /// Returns the size of the array
      /// </summary>
      /// <returns></returns>
      int ArraySize();

      /// <summary>
      /// Assemble connector objects
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="element"></param>
      void AssembleConnectors(XNamespace ns, XElement element);

      /// <summary>
      /// Assemble child submodels
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="element"></param>
      void AssembleSubmodels(XNamespace ns, XElement element);

      /// <summary>
      /// Assemble ports
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="element"></param>
      void AssemblePorts(XNamespace ns, XElement element);

      /// <summary>
      /// Assemble connection model variables
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="pElement"></param>
      void AssembleConnectionModelVariables(XNamespace ns, XElement pElement);

      /// <summary>
      /// Assemble variables
      /// </summary>
      /// <param name="ns"></param>
      /// <param name="pElement"></param>
      void AssembleVariables(XNamespace ns, XElement pElement);

      /// <summary>
      /// Returns the number of parameters in this model instance
      /// </summary>
      int ParameterCount { get; }

      /// <summary>
      /// Returns the number of variables in this model instance
      /// </summary>
      int VariableCount { get; }

      /// <summary>
      /// Get fullname of this submodel in certain reportable format
      /// </summary>
      /// <returns></returns>
      string GetSubmodelFullName();

      /// <summary>
      /// Find the inner submodel from this model instance recursively
      /// </summary>
      /// <param name="flattenName"></param>
      /// <returns></returns>
      IModelBase FindModelKernel(string flattenName);

      /// <summary>
      /// Instantiates a part of extended submodel
      /// </summary>
      /// <param name="simulation"></param>
      /// <param name="modelType"></param>
      /// <param name="instanceName"></param>
      /// <returns></returns>
      IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, SimCentral.Server.LibraryManagement.Engineering.Models.IModelType modelType, string instanceName = null);

      /// <summary>
      /// Returns all array elements recursively including the object itself this is called on.
      /// </summary>
      IEnumerable<IModelBase> AllArrayElements { get; }

      /// <summary>
      /// Gets group from the model type
      /// </summary>
      /// <returns></returns>
      ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType();

      /// <summary>
      /// Find icon for this instance
      /// </summary>
      void LoadIcon();

      /// <summary>
      /// Rename default value in type parameters
      /// </summary>
      /// <param name="oldSimName"></param>
      /// <param name="newSimName"></param>
      void RenameDefaultInTypeParameters(string oldSimName, string newSimName);

      /// <summary>
      /// Gets the dynamic connection error for tooltip
      /// </summary>
      /// <returns></returns>
      string GetDynamicConnectionErrorForTooltip();

      /// <summary>
      /// Gets the model type deleted tooltip
      /// </summary>
      /// <returns>Tool tip warning message</returns>
      string GetModelTypeDeletedTooltip();

      /// <summary>
      /// Gets the fluid type missing tooltip
      /// </summary>
      /// <returns>ToolTip warning message</returns>
      string GetFluidTypeMissingTooltip();

      /// <summary>
      /// True if this model instance has a dynamic connection error.
      /// </summary>
      bool HasDynamicConnectionError { get; }

      /// <summary>
      /// Number of missing fluid types detected on this model instance.
      /// </summary>
      int MissingFluidTypesCount { get; }

      /// <summary>
      /// Gets the missing curve type tooltip
      /// </summary>
      /// <returns></returns>
      string MissingCurveTypeTooltip { get; }

      /// <summary>
      /// True if the model type is missing (deleted).
      /// </summary>
      bool ModelTypeMissing { get; set; }

      /// <summary>
      /// True if this model contains one or more ports with fluid mixed.
      /// </summary>
      bool HasFluidMixed { get; }

      /// <summary>
      /// True if any of the fluid type parameters on this model instance are missing.
      /// </summary>
      bool HasFluidTypeMissing { get; }

      /// <summary>
      /// Return null if no parameters are driven by connections; otherwise summary warning message
      /// </summary>
      string ErrorDueToConnectedParameters { get; }

      /// <summary>
      /// True if any of the curve type parameters on this model instance are missing.
      /// </summary>
      bool HasCurveTypeMissing { get; }

      /// <summary>
      /// True if this model is a macro that contains port connectors that are missing on the 
      /// next level down (i.e. within the model it refers to).
      /// </summary>
      bool HasInternalPortConnectorWarning { get; }

      /// <summary>
      /// Iteratively check this submodel for custom errors and warnings.
      /// Errors are added to the error stringbuilder; warnings are added to the warning stringbuilder.
      /// </summary>
      /// <param name="custErrorStringBuilder"></param>
      /// <param name="custWarningStringBuilder"></param>
      void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder);

      /// <summary>
      /// ModelNotSolved tooltips for each message type for submodels (ports/connectors).
      /// </summary>
      /// <param name="errorLevel"></param>
      /// <param name="simulation"></param>
      /// <returns></returns>
      string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation);

      /// <summary>
      /// Builds this model instance's compiled form as part of the given unit of work, under the
      /// supplied compile options.
      /// </summary>
      void Compile(WorkInProgress work, ICompileOptions compileOptions);

      /// <summary>
      /// Return the ErrorState for this model instance.
      /// </summary>
      IErrorState ErrorState { get; }

      /// <summary>
      /// Get all the models in submodel.
      /// </summary>
      /// <returns></returns>
      IEnumerable<IModelBase> AllSubmodels { get; }

      /// <summary>
      /// Get the icon name for the current condition of the model instance, or 
      /// return null if there is no icon matching the conditions of the instance 
      /// and its environment.
      /// This only take into account the features of the instance's explicit or
      /// implicit model type "Any icon conditions true" policy.
      /// Of course, if we don't call this function, the "isDefault" property of the
      /// instance icon is the one and only indication for 3D to show the name of this
      /// icon.
      /// </summary>
      /// <returns></returns>
      string GetCurrentIconNameFromConditions();

      /// <summary>
      /// Return the default icon packed with the model instance
      /// </summary>
      /// <returns></returns>
      string GetDefaultIcon();

      /// <summary>
      /// The icon real size within the model instance designer. The generic model doesn't know
      /// its icon and therefore its default is 0.
      /// Need to be overriden in models holding an icon.
      /// </summary>
      double IconWidth { get; }

      /// <summary>
      /// The icon real size within the model instance designer. The generic model doesn't know
      /// its icon and therefore its default is 0.
      /// Need to be overriden in models holding an icon.
      /// </summary>
      double IconHeight { get; }

      /// <summary>
      /// True if the model's template holds curve types; paired with HasCurveTypeMissing and
      /// MissingCurveTypeTooltip for curve warnings.
      /// </summary>
      bool HasCurveInTemplate { get; }

      /// <summary>
      /// Connection count of tree node
      /// </summary>
      int ConnectionCount { get; set; }

      /// <summary>
      /// Collection of the names of all missing model types referenced within this model instance.
      /// </summary>
      IEnumerable<string> MissingModelTypes { get; }

      /// <summary>
      /// Keys of the fluid types this instance refers to but cannot find, kept in step by
      /// AddMissingFluidType and RemoveMissingFluidType; MissingFluidTypesCount reports its size.
      /// </summary>
      IList<NameKey> MissingFluidTypes { get; }

      /// <summary>
      /// True if there are FluidTypes in this model's template.
      /// </summary>
      bool HasFluidInTemplate { get; }

      /// <summary>
      /// Returns the variable dictionary instantiated by this model.
      /// </summary>
      [Obsolete("Should not be used in performance code")]
      IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary { get; }

      /// <summary>
      /// Returns the parameter dictionary instantiated by this model.
      /// </summary>
      [Obsolete("Should not be used in performance code")]
      IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary { get; }

      /// <summary>
      /// True if this instance holds other models rather than being a leaf model.
      /// </summary>
      bool IsContainer();

      /// <summary>
      /// Returns true if this instance has sim objects.
      /// </summary>
      /// <returns></returns>
      bool HaveSimObjects();

      /// <summary>
      /// Returns the sim object for the given name if exists within this model instance.
      /// False otherwise.
      /// </summary>
      /// <param name="name"></param>
      /// <returns></returns>
      bool HaveSimObject(string name);

      /// <summary>
      /// Update children's ModelTypeMissing value based on the ModelTypeMissing of the 
      /// current model instance.
      /// </summary>
      void UpdateChildrenModelTypeMissing();

      /// <summary>
      /// Get and set the <c>ModelInstance</c>'s CanvasBackgroundColor
      /// </summary>
      string CanvasBackgroundColor { get; set; }

      /// <summary>
      /// Graphical objects placed on this model's canvas, alongside CanvasBackgroundColor.
      /// </summary>
      IEnumerable<ICanvasGraphicalObject> GraphicalObjects { get; }

      /// <summary>
      /// Indicates whether model type is deleted from library for the instance of this model
      /// </summary>
      bool ModelTypeDeleted { get; set; }

      /// <summary>
      /// Get and set extension model
      /// </summary>
      bool ExtensionModel { get; set; }

      /// <summary>
      /// Gets parameters from the model all the way down
      /// </summary>
      IList<IParameterInstance> ParametersRecursive { get; }

      /// <summary>
      /// Gets the variables from the current model instance down...
      /// </summary>
      IList<IVariableInstance> VariablesRecursive { get; }

      /// <summary>
      /// Number of Over specifications in the current model
      /// </summary>
      int NumberOfOverSpecifications { get; set; }

      /// <summary>
      /// Number of Under specifications in the current model
      /// </summary>
      int NumberOfUnderSpecifications { get; set; }

      /// <summary>
      /// Degrees of freedom for the current model
      /// </summary>
      int DegreesOfFreedom { get; set; }

      /// <summary>
      /// Add the variables except the Instances of variables to be driven
      /// by external at the current simulation
      /// </summary>
      void UpdateMode(SimulationMode mode, IList<IVariableInstance> variables);

      /// <summary>
      /// Add equation
      /// </summary>
      /// <param name="name"></param>
      /// <param name="formula"></param>
      /// <returns></returns>
      IEquation AddEquation(string name, string formula);

      /// <summary>
      /// Add Variable
      /// </summary>
      /// <param name="name"></param>
      /// <param name="varType"></param>
      /// <returns></returns>
      IVariableInstance AddVariable(string name, string varType);

      /// <summary>
      /// Generates the report string for the model.
      /// The report structure is defined in the BM from
      /// the perspective of the presentation layer.
      /// </summary>
      /// <param name="header"></param>
      /// <param name="showModelTooltip"></param>
      /// <param name="showVariableValues"></param>
      /// <param name="simulation"></param>
      /// <returns></returns>
      string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false, bool showVariableValues = true, ISimulationInternal simulation = null);

      /// <summary>
      /// Builds the same report as ModelInstanceReport, but the options decide which structure
      /// elements are included and how names and values are formatted; the header parameter
      /// defaults to "Nothing", as in ModelInstanceReport.
      /// </summary>
      string ModelInstanceReportWithOptions(
         ISimulationInternal simulation,
         IModelInstanceReportStructureOptions options,
         string header = "Nothing");
   }
}
