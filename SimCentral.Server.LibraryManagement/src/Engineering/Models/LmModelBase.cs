/*
 * Holds a library model's own settings (type key, implementation, port, naming and display values)
 * and hands storage and lookup of its children to a ModelKernel built in each constructor. Type
 * names resolve through FindTypeInLibrary, and dotted paths resolve through FindModel by submodel
 * names. Compiling goes to ModelCompileMethods. CompileAndValidate adds validation and sends the
 * gathered WorkInProgress through SessionService. Two reference tables are kept apart:
 * referencedBy maps library object ids to a ReferenceByType, and simulationReferenceSupport tracks
 * simulation instances and carries propagation. The rename helpers rewrite library-qualified type
 * keys and type-parameter values after a library rename and mark each change dirty.
 */
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Helps;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// The base of the library's model types (<see cref="ModelType"/>) and port types
    /// (<see cref="PortType"/>), and of the submodels and ports declared inside them. Its children
    /// (parameters, variables, equations, conditions, connections, submodels, ports, externals,
    /// messages, groups) are kept by its <see cref="ModelKernel"/>; the compile, update and
    /// validation steps are those of the Model*Methods classes.
    /// </summary>
    public abstract partial class LmModelBase : GraphicalContainer, ILmModelBase, ILmModelBaseTransitional, IErrors, IHelpContainer, ISimulationReferenceSupport
    {
        /// <summary>
        /// How many connections a port declaration takes.
        /// </summary>
        public enum PortDeclarationConnectionsType
        {
            None,
            Single,
            Multiple,
            /// <summary>
            /// SinglePort and Indexed are aliases with the same underlying values as Single and
            /// Multiple. A comparison with Multiple, as in IsMultiple, is therefore also true for
            /// Indexed.
            /// </summary>
            SinglePort = Single,
            Indexed = Multiple
        }

        /// <summary>
        /// Tracks which simulation instances use this model (simulation id, instance id, index) and
        /// carries reference propagation. The three-argument AddReferencedBy/RemoveReferencedBy
        /// overloads, UpdateReference and GetModelInstancesId all go through it.
        /// </summary>
        private readonly SimulationReferenceSupport simulationReferenceSupport = new SimulationReferenceSupport();

        /// <summary>
        /// Exposed as ErrorList. ModelManager.ValidateModel checks it for CanNotDetermineData after
        /// a compile to decide whether the later validation steps run.
        /// </summary>
        private readonly ModelErrorCollection errorList = new ModelErrorCollection();

        /// <summary>
        /// The help object is built only on the first read of HelpInstance. HelpExists reports
        /// whether that has happened, so UpdateHelp never forces one into existence.
        /// </summary>
        private readonly Lazy<IHelp> help;

        /// <summary>
        /// The instance-side external equation sets, one per ExternalDllInterface added through
        /// AddExternalToInstance. This list is separate from the kernel's
        /// ExternalDllInterfaceDictionary, and CreateExternals rebuilds it from that dictionary.
        /// </summary>
        private readonly List<External> externals = new List<External>();

        /// <summary>
        /// Kept in step with modelType by the ModelType and ModelTypeKey setters. The getter of
        /// ModelType prefers this key's FullName over the raw string.
        /// </summary>
        private NameKey modelTypeKey;

        private string modelType;

        /// <summary>
        /// Written only through the Implementation setter, so every change also refreshes the
        /// kernel's allowed child kinds.
        /// </summary>
        private LmModelImplementationType implementation;

        /// <summary>
        /// Defaults to None, the first member, until it is set. The IsMultiple setter can only
        /// produce Single or Multiple, never None.
        /// </summary>
        private PortDeclarationConnectionsType portDeclarationConnections;

        /// <summary>
        /// Upgrade steps run on a model's saved parameters when it is loaded from an older file.
        /// </summary>
        public Action<List<XElement>, EvolveArgs> evolveParameters;

        /// <summary>
        /// Upgrade steps run on a model's saved variables (with its parameters) when it is loaded
        /// from an older file.
        /// </summary>
        public Action<List<XElement>, List<XElement>, EvolveArgs> evolveVariables;

        /// <summary>
        /// Upgrade steps that turn saved variables into parameters when a model is loaded from an
        /// older file.
        /// </summary>
        public Action<List<XElement>, List<XElement>, EvolveArgs> evolveVariablesToParameters;

        /// <summary>
        /// Kernel must exist before Implementation is assigned, because the Implementation setter
        /// calls Kernel.UpdateAllowChildrenTypesProperties and would fail on a null kernel.
        /// </summary>
        protected LmModelBase(ISimObject owner, string name, LmModelImplementationType implementation, NameKey modelType)
            : base(owner, name, ItemTypes.Model)
        {
            Kernel = new ModelKernel(this);
            help = new Lazy<IHelp>(() => new Help(this));
            Implementation = implementation;
            // Goes through the ModelTypeKey setter, so the string form is filled from the key's
            // FullName. A null key leaves both forms null.
            ModelTypePrimaryKey = modelType;
            // The port line strings start empty rather than null. ModelManager.UpdateItem copies
            // them into the item message and PortPropertiesAreDifferent compares them as strings.
            PortLineStyle = string.Empty;
            PortLineThickness = string.Empty;
            PortLineColor = string.Empty;
            // Set after Implementation, so this value wins over any connection setting the
            // kernel's allowed-kinds update made.
            AllowConnections = true;
        }

        /// <summary>
        /// Copy constructor: the copy takes the source's settings and a copy of each of its
        /// children; with instantiate, submodels are made from their types.
        /// </summary>
        protected LmModelBase(ISimObject owner, string name, LmModelBase source, LmModelImplementationType implementation, bool instantiate)
            : base(owner, name, source, ItemTypes.Model)
        {
            // Kernel is again created before Implementation is assigned, for the same reason as in
            // the other constructor.
            Kernel = new ModelKernel(this);
            help = new Lazy<IHelp>(() => new Help(this));
            // Takes the implementation argument rather than the source's, so a copy can become
            // another kind of model than its source, for example an instance made from a template.
            Implementation = implementation;
            // Both backing fields are copied directly rather than through the setters, so the copy
            // keeps the source's key and string exactly as they were.
            modelType = source.modelType;
            modelTypeKey = source.modelTypeKey;
            ModelTypeParameter = source.ModelTypeParameter;
            NamePrefix = source.NamePrefix;
            NameStartingNumber = source.NameStartingNumber;
            Direction = source.Direction;
            // IsMultiple leaves the field at Single or Multiple. The next line then overwrites it
            // with the source's exact value, so a source set to None is copied as None and not as
            // Single.
            IsMultiple = source.IsMultiple;
            portDeclarationConnections = source.portDeclarationConnections;
            ConnectionCount = source.ConnectionCount;
            IsConnectionModel = source.IsConnectionModel;
            IsReplaceableModel = source.IsReplaceableModel;
            PortLineStyle = source.PortLineStyle;
            PortLineThickness = source.PortLineThickness;
            PortLineColor = source.PortLineColor;
            PortLineStyleIndex = source.PortLineStyleIndex;
            PortLineThicknessIndex = source.PortLineThicknessIndex;
            CanvasBackgroundColor = source.CanvasBackgroundColor;
            HideLibraryObject = source.HideLibraryObject;
            SubmodelName = source.SubmodelName;
            // Records only the source object. SetSourceReference is the method that also stores
            // the source's id, key and revision.
            SourceModelType = source;
            // Copied after Implementation was set, so the source's choice overrides whatever the
            // implementation update gave for connections.
            AllowConnections = source.AllowConnections;
            // Children are copied last, after all settings are in place. With instantiate true,
            // submodels are made from their types rather than copied as they are.
            Kernel.CopyConstructorChildren(source.Kernel, instantiate);
        }

        #region Kernel

        /// <summary>
        /// The children of this model and the operations on them.
        /// </summary>
        public ModelKernel Kernel { get; }

        /// <summary>
        /// Returns the same kernel instance as Kernel.
        /// </summary>
        public ModelKernel KernelDeprecated => Kernel;

        #endregion

        #region Implementation

        /// <summary>
        /// Assignments come only from this class and subclasses. Each one updates the kernel's
        /// Allow* flags to match the new implementation.
        /// </summary>
        public LmModelImplementationType Implementation
        {
            get => implementation;
            protected set
            {
                implementation = value;
                Kernel.UpdateAllowChildrenTypesProperties(value);
            }
        }

        /// <summary>
        /// The implementation names a model can be given, comma separated, for the client.
        /// </summary>
        public static string ImplementationTypes => string.Join(",", Enum.GetNames(typeof(LmModelImplementationType)));

        /// <summary>
        /// The enum's names joined by commas, with no spaces, for the client.
        /// </summary>
        public static string DirectionTypes => string.Join(",", Enum.GetNames(typeof(LmModelDirectionType)));

        public static string PortDeclarationConnectionsTypes => string.Join(",", Enum.GetNames(typeof(PortDeclarationConnectionsType)));

        /// <summary>
        /// Instance kinds are those a simulation makes from a type; every other known kind is a
        /// template (a type or a part declared in a type).
        /// </summary>
        public static bool IsTemplateImplementationType(LmModelImplementationType implementationType)
        {
            // Only the kinds listed below count as instances. Any other value, including one added
            // to the enum later, falls to the default branch and counts as a template. For
            // example, Port is a template while PortModelInstance is an instance.
            switch (implementationType)
            {
                case LmModelImplementationType.InstanceModel:
                case LmModelImplementationType.PortModelInstance:
                case LmModelImplementationType.ModelReference:
                case LmModelImplementationType.SpecializedModelReference:
                case LmModelImplementationType.Equation:
                case LmModelImplementationType.SolutionEngine:
                case LmModelImplementationType.StateEventBlockInstanceFromTemplate:
                case LmModelImplementationType.TimeEventBlock:
                case LmModelImplementationType.Undefined:
                case LmModelImplementationType.UnknownImplementationType:
                    return false;
                default:
                    return true;
            }
        }

        public bool IsTemplate() => IsTemplateImplementationType(Implementation);

        public bool IsInstance() => !IsTemplate();

        /// <summary>
        /// True for both the port template and the port instance kinds. SubmodelType uses this to
        /// report a port rather than a model.
        /// </summary>
        public bool IsPort() => Implementation == LmModelImplementationType.Port || Implementation == LmModelImplementationType.PortModelInstance;

        /// <summary>
        /// The Allow* flags live in the kernel, so changes made here and changes the kernel makes
        /// itself are the same state.
        /// </summary>
        public bool AllowSubmodels { get => Kernel.AllowSubmodels; set => Kernel.AllowSubmodels = value; }

        public bool AllowPorts { get => Kernel.AllowPorts; set => Kernel.AllowPorts = value; }

        public bool AllowEquations { get => Kernel.AllowEquations; set => Kernel.AllowEquations = value; }

        public bool AllowConnections { get => Kernel.AllowConnections; set => Kernel.AllowConnections = value; }

        public bool AllowExternals { get => Kernel.AllowExternals; set => Kernel.AllowExternals = value; }

        public bool AllowVariables { get => Kernel.AllowVariables; set => Kernel.AllowVariables = value; }

        /// <summary>
        /// Unlike the other Allow* flags, this one is stored on the model itself, and the copy
        /// constructor does not copy it.
        /// </summary>
        public bool AllowLineStyles { get; set; }

        #endregion

        #region Model type

        /// <summary>
        /// The full name of the model type this model is made from ("Lib:Process.Valve"), or null.
        /// </summary>
        public string ModelType
        {
            // Falls back to the raw string only when no key is set. For example, assigning an
            // empty string stores "" and clears the key, so this getter returns "" and not null.
            get => modelTypeKey?.FullName ?? modelType;
            set
            {
                modelType = value;
                // An empty or null value clears the key. Any other value is parsed into a NameKey,
                // which the getter then prefers.
                modelTypeKey = string.IsNullOrEmpty(value) ? null : new NameKey(value);
            }
        }

        public NameKey ModelTypeKey
        {
            get => modelTypeKey;
            set
            {
                // Setting the key to null also clears the string form, so ModelType then reads
                // null.
                modelTypeKey = value;
                modelType = value?.FullName;
            }
        }

        public NameKey ModelTypePrimaryKey
        {
            get => modelTypeKey;
            // Routed through ModelTypeKey, so the string form stays in step with the key.
            set => ModelTypeKey = value;
        }

        public string ModelTypeParameter { get; set; }

        /// <summary>
        /// Set by GetModelTypeUpdate when the type can no longer be found in the library. Nothing
        /// in this class sets it back to false.
        /// </summary>
        public bool ModelTypeDeleted { get; set; }

        /// <summary>
        /// The model this one was copied from, if any.
        /// </summary>
        public LmModelBase SourceModelType { get; private set; }

        public string SubmodelName { get; set; }

        public bool SubmodelNameNotNull => !string.IsNullOrEmpty(SubmodelName);

        /// <summary>
        /// The submodel's own name, which a renamed submodel or port keeps apart from its condition-suffixed name.
        /// </summary>
        public override string OriginalSubmodelLastName
        {
            // The stored SubmodelName wins when it is non-empty; otherwise the plain Name is used.
            get => SubmodelNameNotNull ? SubmodelName : Name;
            // Stores null when the value equals Name, so SubmodelName only ever holds a differing
            // name. With Name "Pump1", assigning "Pump1" clears it, while assigning "Pump" keeps
            // "Pump".
            set => SubmodelName = value == Name ? null : value;
        }

        public SimObject.ItemTypes SubmodelType => IsPort() ? ItemTypes.Port : ItemTypes.Model;

        /// <summary>
        /// A submodel or port declared inside a model type (as opposed to a type in the library).
        /// </summary>
        public bool IsSubmodelDeclaration => Owner is LmModelBase;

        public bool HasCircularDependencyOnAnotherSubmodel { get; set; }

        public bool NeedPropagation { get; set; }

        /// <summary>
        /// Set to true by CompileAndValidateForTypePropagation once its compile has run.
        /// </summary>
        public bool AlreadyCompileForPropagation { get; set; }

        public bool IsFlowsheetModelType { get; set; }

        /// <summary>
        /// Resolves a type name to a library object of type T. It returns null for an empty name,
        /// when nothing is found, or when the object found is not a T.
        /// </summary>
        public T FindTypeInLibrary<T>(string typeName) where T : class
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            // A name containing the namespace delimiter is parsed as a full key. Otherwise it is
            // split on the primary-key delimiter and placed in the Lib namespace.
            var key = typeName.IndexOf(NamespaceKey.NamespaceDelimiter) >= 0
                ? new PrimaryKey(typeName)
                : new PrimaryKey(NamespaceKey.KeyNamespace.Lib, typeName.Split(NameKey.PrimaryKeyDelimiterChar));
            // A single-level name is qualified with the name of the library at the top of the
            // tree. For example, "Valve" inside library "Proc" becomes the Lib key Proc then
            // Valve.
            if (key.OriginalLevels.Count == 1 && TopObject is Library library)
            {
                key = new PrimaryKey(NamespaceKey.KeyNamespace.Lib, library.Name, typeName);
            }

            // The top object's own key dictionary is searched first. The key's own resolution is
            // only the fallback.
            if (TopObject.PrimaryKeyDictionary.TryGetValueFromName(key, out var simObject))
            {
                return simObject as T;
            }

            return key.SimObject() as T;
        }

        /// <summary>
        /// The declaration of this submodel in the type of the model that holds it.
        /// </summary>
        public LmModelBase FetchSubmodelFromLibrary()
        {
            // Returns null when the owner is not a model, has no type key, or its type cannot be
            // found in the library.
            var owner = Owner as LmModelBase;
            var ownerType = owner?.ModelTypePrimaryKey == null ? null : owner.FindTypeInLibrary<LmModelBase>(owner.ModelTypePrimaryKey.FullName);
            if (ownerType == null)
            {
                return null;
            }

            // The declaration is found by OriginalSubmodelLastName, so a renamed submodel still
            // matches its declared name.
            ownerType.TryGetChildBySubmodelName(OriginalSubmodelLastName, out var child);
            return child as LmModelBase;
        }

        public bool ContainsChildModelWithModelType(PrimaryKey primaryKeyModelType)
        {
            // Recurses through every submodel at every depth and is true as soon as any of them
            // uses the given type key. Equals also handles a submodel whose key is null.
            return AllSubmodelsDictionary.Any(m => Equals(m.ModelTypePrimaryKey, primaryKeyModelType) || m.ContainsChildModelWithModelType(primaryKeyModelType));
        }

        public bool CanUseAsConnectionModel(string portTemplate)
        {
            // True only for a connection model that has a port whose type key matches the
            // template, compared without regard to case. Ports with no type key are skipped.
            return IsConnectionModel && PortTemplateDictionary.Any(p => p.ModelTypeKey != null && string.Equals(p.ModelTypeKey.OriginalKey, portTemplate, StringComparison.OrdinalIgnoreCase));
        }

        public ISimObject ChangeModelType(long handle, NameKey targetModelType)
        {
            // Returns null when the handle names no child or the child is not a model.
            return ChangeModelType(GetChildByHandle(handle) as LmModelBase, targetModelType);
        }

        public ISimObject ChangeModelType(string sourceModelName, NameKey targetModelType)
        {
            return ChangeModelType(GetChildBySubmodelName(sourceModelName) as LmModelBase, targetModelType);
        }

        private ISimObject ChangeModelType(LmModelBase submodel, NameKey targetModelType)
        {
            if (submodel == null)
            {
                return null;
            }

            // Goes through ModelTypeKey, so the submodel's string form follows the new key.
            submodel.ModelTypePrimaryKey = targetModelType;
            var work = new WorkInProgress();
            // Compiles this owning model, not the submodel, with a fresh WorkInProgress that is
            // not handed back to the caller.
            Compile(work);
            return submodel;
        }

        public void GetModelTypeUpdate(WorkInProgress workInProgress)
        {
            // A type key that no longer resolves marks the model deleted and dirty. A model with
            // no type key is left alone.
            if (ModelTypePrimaryKey != null && FindTypeInLibrary<LmModelBase>(ModelTypePrimaryKey.FullName) == null)
            {
                ModelTypeDeleted = true;
                workInProgress.AddDirtyItem(this);
            }

            // Runs for every submodel, whether or not this model's own type was found.
            foreach (var submodel in AllSubmodelsDictionary)
            {
                submodel.GetModelTypeUpdate(workInProgress);
            }
        }

        public void RenameSubmodelModelType(string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            foreach (var submodel in AllSubmodelsDictionary)
            {
                var key = submodel.ModelTypePrimaryKey;
                // Only keys in the library namespace whose first level matches the old library
                // name, ignoring case, are rewritten.
                if (key != null && key.InLibraryNamespace && string.Equals(key.FirstName, oldLibName, StringComparison.OrdinalIgnoreCase))
                {
                    // Replaces only the first level and keeps the rest. For example, levels Old,
                    // Valve become New, Valve, and the submodel is then marked dirty.
                    submodel.ModelTypePrimaryKey = new PrimaryKey(NamespaceKey.KeyNamespace.Lib, new[] { newLibName }.Concat(key.OriginalLevels.Skip(1)).ToArray());
                    workInProgress.AddDirtyItem(submodel);
                }

                // The recursion also runs on submodels whose key was just rewritten, so nested
                // declarations are renamed too.
                submodel.RenameSubmodelModelType(oldLibName, newLibName, workInProgress);
            }
        }

        public void RenameFluidTypeParameter(string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            RenameTypeParameter(LmParameterDataType.FluidType, oldLibName, newLibName, workInProgress);
        }

        public void RenameCurveTypeParameter(string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            RenameTypeParameter(LmParameterDataType.CurveType, oldLibName, newLibName, workInProgress);
        }

        public void RenameModelTypeParameter(string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            RenameTypeParameter(LmParameterDataType.ModelType, oldLibName, newLibName, workInProgress);
        }

        /// <summary>
        /// A type parameter's value names its type as "Library.Type"; the library part follows a
        /// library rename.
        /// </summary>
        private void RenameTypeParameter(LmParameterDataType dataType, string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            // Walks the kernel's recursive parameter list and picks only parameters of the given
            // data type.
            foreach (var parameter in ParametersRecursive.Where(p => p.ParameterDataType == dataType))
            {
                var value = parameter.InstanceValue as string;
                // The prefix includes the delimiter, so a library named OldLibX is not touched
                // when OldLib is renamed. The match ignores case.
                if (value != null && value.StartsWith(oldLibName + NameKey.PrimaryKeyDelimiterString, StringComparison.OrdinalIgnoreCase))
                {
                    // The prefix is cut by length, so "oldlib" followed by the delimiter and
                    // "Water" becomes "NewLib" followed by the delimiter and "Water", whatever the
                    // original casing was.
                    parameter.InstanceValue = newLibName + value.Substring(oldLibName.Length);
                    workInProgress.AddDirtyItem(parameter);
                }
            }
        }

        #endregion

        #region Ports and connections

        public LmModelDirectionType Direction { get; set; }

        public bool IsMultiple
        {
            // Only Multiple (or its alias Indexed) reads as true. None and Single both read as
            // false.
            get => portDeclarationConnections == PortDeclarationConnectionsType.Multiple;
            // Assigning false gives Single, never None.
            set => portDeclarationConnections = value ? PortDeclarationConnectionsType.Multiple : PortDeclarationConnectionsType.Single;
        }

        public PortDeclarationConnectionsType PortDeclarationConnections
        {
            get => portDeclarationConnections;
            set => portDeclarationConnections = value;
        }

        public int ConnectionCount { get; set; }

        public bool IsConnectionModel { get; set; }

        public bool IsReplaceableModel { get; set; }

        public RelativeKey FromPort { get; set; }

        public RelativeKey ToPort { get; set; }

        public string PortLineStyle { get; set; }

        public string PortLineThickness { get; set; }

        public string PortLineColor { get; set; }

        public int PortLineThicknessIndex { get; set; }

        public int PortLineStyleIndex { get; set; }

        public string CanvasBackgroundColor { get; set; }

        public static bool PortPropertiesAreDifferent(LmModelBase model, LmModelBase sourceModel)
        {
            // Only ports can differ. The line thickness, style and colour strings and IsMultiple
            // are compared, while the index fields and Direction are not.
            return model.IsPort() &&
                   (model.PortLineThickness != sourceModel.PortLineThickness ||
                    model.PortLineStyle != sourceModel.PortLineStyle ||
                    model.PortLineColor != sourceModel.PortLineColor ||
                    model.IsMultiple != sourceModel.IsMultiple);
        }

        /// <summary>
        /// Puts the source's position and extent on the destination; a coordinate the source
        /// lacks keeps the destination's.
        /// </summary>
        public static void UpdateCoordinates(IGraphicalObject source, IGraphicalObject destine)
        {
            // A missing source or destination makes the call do nothing.
            if (source == null || destine == null)
            {
                return;
            }

            foreach (var coordinate in new[] { "X", "Y", "X2", "Y2" })
            {
                // A coordinate the source has no value for is skipped, so the destination keeps
                // its own value for it.
                if (source.TryGetDoubleValue(coordinate, out var value))
                {
                    destine.SetDValue(coordinate, value);
                }
            }
        }

        #endregion

        #region Naming

        public string NamePrefix { get; set; }

        public int? NameStartingNumber { get; set; }

        public string Dimension { get; set; }

        /// <summary>
        /// The names an array in this model may be dimensioned on, each followed by a comma: its
        /// integer parameters ("N,"), its ports that take several streams ("In.StreamList,") and
        /// the component sets of its fluid parameters ("Feed.CompList,").
        /// </summary>
        public List<string> GetDimensionChoices()
        {
            // Integer parameters come first, then multiple ports, then fluid component sets. Only
            // this model's own parameters and ports are used, not those of its submodels.
            var choices = ParameterDictionary.Where(p => p.ParameterDataType == LmParameterDataType.Integer).Select(p => p.Name + ",").ToList();
            // A port is named by OriginalSubmodelLastName, so a renamed port is offered under its
            // own name.
            choices.AddRange(PortTemplateDictionary.Where(p => p.IsMultiple).Select(p => p.OriginalSubmodelLastName + LmArraySupport.StreamListString + ","));
            choices.AddRange(GetFluidParametersForDimensionChoices());
            return choices;
        }

        public List<string> GetFluidParametersForDimensionChoices()
        {
            // Gives one entry per fluid parameter per component set. For example, two fluid
            // parameters and three sets give six entries.
            return GetFluidParameters().SelectMany(p => DimensionConstants.ComponentSets.Select(set => p.Name + set + ",")).ToList();
        }

        public static void ValidateNameRule(string newName, ISimObject oldChild)
        {
            // The child is required because the naming rule is chosen from its runtime type
            // through the kernel's type map.
            AssertUtilities.IsNotNull(oldChild);
            ValidateNameRuleByType(newName, ModelKernel.TypeId.GetKeyType(oldChild.GetType()), oldChild);
        }

        /// <summary>
        /// Checks a new name of a model's child by the rule of its kind: models and ports follow
        /// the model name rule, equations the equation name rule, every other child (a name
        /// equations use) the component declaration rule. Throws RulesValidationException.
        /// </summary>
        internal static void ValidateNameRuleByType(string newName, ModelKernel.DictionaryKey key, ISimObject oldChild = null)
        {
            // The rule factory is fetched from the dependency container on each call.
            var ruleFactory = DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance);
            switch (key)
            {
                case ModelKernel.DictionaryKey.KeyModelTemplate:
                case ModelKernel.DictionaryKey.KeyPortTemplate:
                    RuleValidator.ValidateNameRule(ruleFactory.GetModelNameRule(), newName);
                    break;
                case ModelKernel.DictionaryKey.KeyEquation:
                    RuleValidator.ValidateNameRule(ruleFactory.GetEquationNameRule(), newName);
                    break;
                default:
                    RuleValidator.ValidateNameRule(ruleFactory.GetModelComponentDeclarationNamingRule(), newName);
                    break;
            }
        }

        public override string UniqueName(string root) => Kernel.UniqueName(root);

        /// <summary>
        /// A name counts as taken if the kernel holds any child by it or the base class reports it
        /// in use.
        /// </summary>
        public override bool IsNameInUse(string name) => Kernel.HaveSimObject(name) || base.IsNameInUse(name);

        public event EventHandler<NameChangeEventArgs> NameChanged;

        public override void ProcessNameChange(string oldName)
        {
            base.ProcessNameChange(oldName);
            // Listeners are told only after the base class has processed the rename. They receive
            // the old name.
            NameChanged?.Invoke(this, new NameChangeEventArgs { OriginalName = oldName });
        }

        #endregion

        #region Children

        public ILmReadOnlySimObjectDictionary<IParameter> ParameterDictionary => Kernel.ParameterDictionary;

        public ILmReadOnlySimObjectDictionary<IAbstractCondition> ConditionDictionary => Kernel.ConditionDictionary;

        public ILmReadOnlySimObjectDictionary<IConnection> ConnectionDictionary => Kernel.ConnectionDictionary;

        public IReadOnlySimObjectListDictionary<IVariable> VariableDictionary => Kernel.VariableDictionary;

        public ILmReadOnlySimObjectDictionary<ILmEquation> EquationDictionary => Kernel.EquationDictionary;

        public ILmReadOnlySimObjectDictionary<LmModelBase> ModelTemplateDictionary => Kernel.ModelTemplateDictionary;

        public ILmReadOnlySimObjectDictionary<LmModelBase> PortTemplateDictionary => Kernel.PortTemplateDictionary;

        public ILmReadOnlySimObjectDictionary<LmModelBase> AllSubmodelsDictionary => Kernel.AllSubmodelsDictionary;

        public ILmReadOnlySimObjectDictionary<CustomMessageType> CustomMessageTypeDictionary => Kernel.CustomMessageTypeDictionary;

        public ILmReadOnlySimObjectDictionary<ExternalDllInterface> ExternalDllInterfaceDictionary => Kernel.ExternalDllInterfaceDictionary;

        public ILmReadOnlySimObjectDictionary<FluidType> FluidTypesDictionary => Kernel.FluidTypesDictionary;

        public ILmReadOnlySimObjectDictionary<IGroup> GroupsDictionary => Kernel.GroupsDictionary;

        public IEnumerable<LmModelBase> ModelAndPortTemplates => Kernel.ModelAndPortTemplates;

        public IEnumerable<LmModelBase> ImmediateSubmodels => Kernel.ImmediateSubmodels;

        public SimObjectListDictionary<ISimObject> SimObjects => Kernel.SimObjects;

        public IEnumerable<string> SimObjectNames => Kernel.SimObjectNames;

        /// <summary>
        /// Returns the same kernel collection as SimObjects.
        /// </summary>
        public IEnumerable<ISimObject> Children => Kernel.SimObjects;

        public IEnumerable<ILmEquation> Equations => EquationDictionary;

        public IList<IParameter> ParametersRecursive => Kernel.ParametersRecursive;

        public IList<IAbstractCondition> ConditionsRecursive => Kernel.ConditionsRecursive;

        public IList<IConnection> ConnectionsRecursive => Kernel.ConnectionsRecursive;

        public List<IVariable> VariablesRecursive => Kernel.VariablesRecursive;

        public IList<ExternalDllInterface> ExternalDllInterfacesRecursive => Kernel.ExternalDllInterfacesRecursive;

        public IList<LmModelBase> PortsRecursive => Kernel.PortsRecursive;

        public IList<LmModelBase> SubmodelsRecursive => Kernel.SubmodelsRecursive;

        /// <summary>
        /// Every submodel below this one, depth first.
        /// </summary>
        public IEnumerable<LmModelBase> DeepFirstBrowseSubmodels
        {
            get
            {
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    // Yields each submodel before its own descendants, lazily. For example, A
                    // holding B (which holds C) and D yields B, C, D.
                    yield return submodel;
                    foreach (var child in submodel.DeepFirstBrowseSubmodels)
                    {
                        yield return child;
                    }
                }
            }
        }

        public void AllModelsRecursive(List<LmModelBase> models)
        {
            // Unlike DeepFirstBrowseSubmodels, this also includes the model itself, first. It
            // appends to the caller's list without clearing it.
            models.Add(this);
            foreach (var submodel in AllSubmodelsDictionary)
            {
                submodel.AllModelsRecursive(models);
            }
        }

        /// <summary>
        /// Returns the live list, so callers that change it change this model's externals.
        /// </summary>
        public List<External> Externals => externals;

        public bool HaveSimObjects() => Kernel.HaveSimObjects();

        public bool HaveSimObject(string name) => Kernel.HaveSimObject(name);

        public bool HaveSubmodel(string name) => Kernel.HaveSubmodel(name);

        public bool HaveParameter(string name) => Kernel.HaveParameter(name);

        public bool HaveVariable(string name) => Kernel.HaveVariable(name);

        public bool HaveScalarVariable(string name) => Kernel.HaveScalarVariable(name);

        public ISimObject GetSimObject(string name) => Kernel.GetSimObject(name);

        public ISimObject GetSimObject(long objectId) => Kernel.GetSimObject(objectId);

        public List<ISimObject> GetSimObjects(string name) => Kernel.GetSimObjects(name);

        public IParameter GetParameter(string name) => Kernel.GetParameter(name);

        public List<IVariable> GetVariable(string name) => Kernel.GetVariable(name);

        public bool TryGetSimObject(string name, out ISimObject simObject) => Kernel.TryGetSimObject(name, out simObject);

        public bool TryGetSimObjects(string name, out List<ISimObject> simObjects) => Kernel.TryGetSimObjects(name, out simObjects);

        public bool TryGetParameter(string name, out IParameter parameter) => Kernel.TryGetParameter(name, out parameter);

        public bool TryGetCondition(string name, out IAbstractCondition abstractCondition) => Kernel.TryGetCondition(name, out abstractCondition);

        public bool TryGetConnection(string name, out IConnection connection) => Kernel.TryGetConnection(name, out connection);

        public bool TryGetVariable(string name, out List<IVariable> variables) => Kernel.TryGetVariable(name, out variables);

        public bool TryGetVariable(string name, out IVariable variables) => Kernel.TryGetVariable(name, out variables);

        public bool TryGetEquation(string name, out ILmEquation equation) => Kernel.TryGetEquation(name, out equation);

        public bool TryGetExternalDllInterface(string name, out ExternalDllInterface externalDllInterface) => Kernel.TryGetExternalDllInterface(name, out externalDllInterface);

        public bool TryGetSimObjectRecursive<T>(ILmReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : ISimObject => Kernel.TryGetSimObjectRecursive(simObjects, name, out simObject);

        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out T simObject) where T : ISimObject => Kernel.TryGetSimObjectRecursive(simObjects, name, out simObject);

        public bool TryGetSimObjectsRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out List<T> simObject) where T : ISimObject => Kernel.TryGetSimObjectRecursive(simObjects, name, out simObject);

        public void AddChild(ISimObject simObject) => Kernel.AddChild(simObject);

        public void AddSimObject(ISimObject simObject) => Kernel.AddSimObject(simObject);

        public void AddHiddenSimObject(ISimObject simObject) => Kernel.AddHiddenSimObject(simObject);

        public void RemoveHiddenSimObject(ISimObject simObject) => Kernel.RemoveHiddenSimObject(simObject);

        public void RemoveSimObject(string name) => Kernel.RemoveSimObject(name);

        public void RemoveSimObject(ISimObject simObject) => Kernel.RemoveSimObject(simObject.Name, simObject.ObjectId);

        public ISimObject RemoveChild(string name) => Kernel.RemoveChild(name);

        public ISimObject RemoveChild(string name, long objectId) => Kernel.RemoveChildById(name, objectId);

        public void RemoveChild(ISimObject child) => Kernel.RemoveChildById(child.Name, child.ObjectId);

        public ISimObject RenameChild(ISimObject child, string newName) => Kernel.RenameChild(child, newName);

        public ISimObject CopyChild(ISimObject source, string newName) => Kernel.CopyChild(source, newName);

        public IParameter AddParameter(string name) => Kernel.AddParameter(name);

        public IVariable AddVariable(string name) => Kernel.AddVariable(name);

        public IVariable AddVariable(string name, string varType) => Kernel.AddVariable(name, varType);

        public IVariable AddSystemVariable(string name, string varType) => Kernel.AddSystemVariable(name, varType);

        public ILmEquation AddEquation(string name, string formula) => Kernel.AddEquation(name, formula, true);

        public ILmEquation AddEquation(string name, string formula, bool runChecks) => Kernel.AddEquation(name, formula, runChecks);

        public IConditionTemplate AddConditionTemplate(string name) => Kernel.AddConditionTemplate(name);

        public IConditionTemplate AddConditionTemplate(string name, string expression) => Kernel.AddConditionTemplate(name, expression);

        public IConnection AddConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo) => Kernel.AddConnection(name, connectionType, connectionFrom, connectionTo);

        /// <summary>
        /// A new connection of the type whose ends are yet to be set.
        /// </summary>
        public IConnection AddConnection(string name, string connectionType) => Kernel.AddConnection(name, connectionType, null, null);

        public IConnection AddInternalConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo) => Kernel.AddInternalConnection(name, connectionType, connectionFrom, connectionTo);

        public ExternalDllInterface AddExternalDllInterface(string name) => Kernel.AddExternalDllInterface(name);

        public ExternalDllInterface AddExternalDllInterface(string name, string dllName, string className) => Kernel.AddExternalDllInterface(name, dllName, className);

        public CustomMessageType AddCustomMessageType(string name) => Kernel.AddCustomMessageType(name);

        public IGroup AddGroup(string name) => Kernel.AddGroup(name);

        public LmModelBase AddModel(string name) => Kernel.AddModel(name);

        public LmModelBase AddModel(string name, LmModelImplementationType implementationType) => Kernel.AddModel(name, implementationType);

        public LmModelBase AddModel(string name, PrimaryKey newModelType, LmModelImplementationType implementationType) => Kernel.AddModel(name, newModelType, implementationType);

        public LmModelBase AddModel(string name, LmModelBase source, LmModelImplementationType targetImplementation) => Kernel.AddModel(name, source, targetImplementation);

        /// <summary>
        /// The external equation set of an external DLL interface added to this model.
        /// </summary>
        public External AddExternalToInstance(ExternalDllInterface dllInfo)
        {
            var external = new External(this, dllInfo.Name, dllInfo);
            // Duplicate names are not checked here. CreateExternals clears the list first so each
            // interface appears once.
            externals.Add(external);
            return external;
        }

        public void RemoveExternalFromInstance(ExternalDllInterface externalDllInfo)
        {
            // Removes every external whose name matches the interface's name, ignoring case.
            externals.RemoveAll(e => string.Equals(e.Name, externalDllInfo.Name, StringComparison.OrdinalIgnoreCase));
        }

        public void CreateExternals()
        {
            // Rebuilds from scratch, giving one external per ExternalDllInterface the kernel
            // holds.
            externals.Clear();
            foreach (var externalDllInterface in ExternalDllInterfaceDictionary)
            {
                AddExternalToInstance(externalDllInterface);
            }
        }

        /// <summary>
        /// The kernel is asked first. The base lookup runs only when the kernel returns null.
        /// </summary>
        public override ISimObject GetChildByName(string childName) => Kernel.GetChildByName(childName) ?? base.GetChildByName(childName);

        public override List<ISimObject> GetChildrenByName(string childName) => Kernel.GetChildrenByName(childName) ?? base.GetChildrenByName(childName);

        public override ISimObject GetChildBySubmodelName(string childName) => TryGetChildBySubmodelName(childName, out var child) ? child : null;

        public override bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            // The kernel matches by submodel name. The base fallback matches by the plain name.
            child = Kernel.GetChildBySubmodelName(childName);
            return child != null || base.TryGetChildByName(childName, out child);
        }

        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            child = Kernel.GetChildByName(childName);
            return child != null || base.TryGetChildByName(childName, out child);
        }

        public override bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            // A null or empty name gives false without any lookup. A found but empty list also
            // gives false.
            children = string.IsNullOrEmpty(childName) ? null : GetChildrenByName(childName);
            return children != null && children.Count > 0;
        }

        /// <summary>
        /// The submodel a dotted path of submodel names leads to from this model.
        /// </summary>
        public LmModelBase FindModel(IEnumerable<string> names)
        {
            var searchingModel = this;
            foreach (var name in names)
            {
                // Each step looks only among the current model's submodels, by
                // OriginalSubmodelLastName, and stops at the first name that is missing.
                searchingModel = searchingModel.Kernel.GetSubModelByOriginalSubmodelLastName(name);
                if (searchingModel == null)
                {
                    return null;
                }
            }

            // An empty path leaves the search on this model, and that case returns null rather
            // than this model.
            return searchingModel == this ? null : searchingModel;
        }

        /// <summary>
        /// The object a dotted relative path ("Sub.Port") names below this model.
        /// </summary>
        public ISimObject FindSimObject(string relativePath)
        {
            // "Valve" is looked up directly on this model. "Sub.Port" first finds submodel Sub
            // through FindModel and then looks up Port there.
            var names = relativePath.Split(NameKey.PrimaryKeyDelimiterChar);
            var owner = names.Length == 1 ? this : FindModel(names.Take(names.Length - 1));
            return owner?.GetChildBySubmodelName(names[names.Length - 1]);
        }

        /// <summary>
        /// The model that holds the object a dotted relative path names below this model.
        /// </summary>
        public LmModelBase FindImmediateOwnerForAnyLevels(string relativePath)
        {
            var names = relativePath.Split(NameKey.PrimaryKeyDelimiterChar);
            // A single-level path gives this model. Deeper paths give the model reached by all but
            // the last name, or null.
            return names.Length == 1 ? this : FindModel(names.Take(names.Length - 1));
        }

        public FluidType FindFluidType(string fluidTypeName)
        {
            if (string.IsNullOrEmpty(fluidTypeName))
            {
                return null;
            }

            // Lookup order is this model's own fluid types, then the library, then each owning
            // model outward.
            if (FluidTypesDictionary.TryGetSimObject(fluidTypeName, out var fluidType))
            {
                return fluidType;
            }

            return FindTypeInLibrary<FluidType>(fluidTypeName) ?? (Owner as LmModelBase)?.FindFluidType(fluidTypeName);
        }

        public HashSet<string> ListFluidTypes()
        {
            var names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var parameter in GetFluidParameters())
            {
                // Only non-empty string values are taken. The set ignores case, so "Water" and
                // "water" count once.
                if (parameter.InstanceValue is string value && !string.IsNullOrEmpty(value))
                {
                    names.Add(value);
                }
            }

            foreach (var submodel in AllSubmodelsDictionary)
            {
                // Adds the fluid type names used by every submodel, recursively.
                names.UnionWith(submodel.ListFluidTypes());
            }

            return names;
        }

        public List<IParameter> GetFluidParameters()
        {
            // Both fluid-type and fluid-string parameters count as fluid parameters.
            return ParameterDictionary.Where(p => p.ParameterDataType == LmParameterDataType.FluidType || p.ParameterDataType == LmParameterDataType.FluidString).ToList();
        }

        public bool HasFluidParameter => GetFluidParameters().Count > 0;

        public bool HasCurveParameter => ParameterDictionary.Any(p => p.ParameterDataType == LmParameterDataType.CurveType);

        public void UpdateFluidTypeAvailability()
        {
            // Iterates a copy because fluid types are removed from the dictionary inside the loop.
            // The list of names in use is rebuilt for each fluid type.
            foreach (var fluidType in FluidTypesDictionary.ToList())
            {
                if (!ListFluidTypes().Contains(fluidType.Name))
                {
                    RemoveHiddenSimObject(fluidType);
                }
            }
        }

        public IList<long> GetModelInstancesId(long simulationId) => simulationReferenceSupport.GetModelInstancesId(simulationId);

        #endregion

        #region Compile and validation

        public string ValidationMsg { get; set; }

        /// <summary>
        /// A model counts as valid as a submodel until something sets this to false.
        /// </summary>
        public bool IsValidAsSubmodel { get; set; } = true;

        public bool IsChildErrorStatusChanged { get; set; }

        public ModelErrorCollection ErrorList => errorList;

        public void Compile(WorkInProgress work, bool isLibNameChange = false)
        {
            ModelCompileMethods.Compile(this, work, isLibNameChange);
        }

        /// <summary>
        /// Compiles this model and its submodels, checks it, and sends what changed to the client.
        /// </summary>
        public void CompileAndValidate()
        {
            var work = new WorkInProgress();
            // The order is compile, validate, mark this model dirty, then send. Validation
            // therefore sees the freshly compiled state.
            Compile(work);
            ModelValidateMethods.Validate(this);
            work.AddDirtyItem(this);
            // When no session service is available, nothing is sent and the gathered work is
            // dropped.
            SessionService?.SendUpdate(work);
        }

        public void CompileAndValidateForTypePropagation()
        {
            CompileAndValidate();
            AlreadyCompileForPropagation = true;
        }

        public void SetNeedsSolveAnalyzeForTopObject()
        {
            // Raises all three flags on the top object.
            SetNeedsSolveAnalyzeForTopObject(true, true, true);
        }

        public void UpdateCollectionOfParametersRequiringRecompile(IEnumerable<string> parameterNames, IEnumerable<string> oldParameterNames)
        {
            // Old references are removed before new ones are added, so a name in both lists ends
            // up referenced. For example, old {A, B} and new {B, C} leave A unreferenced and B and
            // C referenced.
            if (oldParameterNames != null)
            {
                foreach (var name in oldParameterNames)
                {
                    if (TryGetParameter(name, out var parameter))
                    {
                        parameter.RemoveReferencedBy(ObjectId);
                    }
                }
            }

            foreach (var name in parameterNames)
            {
                // Names that match no parameter are skipped silently.
                if (TryGetParameter(name, out var parameter))
                {
                    parameter.AddReferencedBy(ObjectId, ReferenceByType.FullReference);
                }
            }
        }

        /// <summary>
        /// The parameter is read by this model's own expressions (see UpdateCollectionOfParametersRequiringRecompile),
        /// so a change of its value recompiles the model.
        /// </summary>
        public bool DoesParameterRequiresRecompile(string name) => TryGetParameter(name, out var parameter) && parameter.ReferencedByList.ContainsKey(ObjectId);

        public void SetupConditionsReferencedByPorts()
        {
            foreach (var port in PortTemplateDictionary)
            {
                // Each port's condition name is passed as both the old and the new name.
                this.UpdateConditionReferencedBy(port.ConditionName, port.ConditionName, ReferenceByType.FullReference);
            }
        }

        public void SetupConditionsReferencedBySubmodels()
        {
            foreach (var submodel in ModelTemplateDictionary)
            {
                // As for ports, each submodel's condition name is passed as both the old and the
                // new name.
                this.UpdateConditionReferencedBy(submodel.ConditionName, submodel.ConditionName, ReferenceByType.FullReference);
            }
        }

        /// <summary>The tooltip of a child whose condition the model does not hold; null when it names none or the model holds it.</summary>
        public string GetConditionMissingTooltip(string conditionName) =>
            string.IsNullOrEmpty(conditionName) || TryGetCondition(conditionName, out _) ? null : string.Format(Resources.StringResources.ConditionMissing, conditionName);

        public void SetSourceReference(LmModelBase source)
        {
            // Records the source object together with its id, key and revision. The copy
            // constructor sets only the object.
            SourceModelType = source;
            SourceObjectId = source.ObjectId;
            SourceNameKey = source.PrimaryKey;
            SourceRevision = source.Revision;
        }

        #endregion

        #region Help

        public IHelp HelpInstance => help.Value;

        public bool HelpExists => help.IsValueCreated;

        public void UpdateHelp(WorkInProgress updates)
        {
            if (HelpExists)
            {
                // Only a help that has already been built is marked dirty.
                updates.AddDirtyItem(HelpInstance as ISimObject);
            }
        }

        #endregion

        #region References

        /// <summary>
        /// Holds one entry per referring object id, separate from the simulation references in
        /// simulationReferenceSupport.
        /// </summary>
        private readonly Dictionary<long, ReferenceByType> referencedBy = new Dictionary<long, ReferenceByType>();

        /// <summary>
        /// The library objects (conditions, icons, dimensions) that refer to this model, by object id.
        /// </summary>
        public IReadOnlyDictionary<long, ReferenceByType> ReferencedByList => referencedBy;

        /// <summary>
        /// Adding an id that is already present overwrites its reference type rather than adding a
        /// second entry.
        /// </summary>
        public void AddReferencedBy(long objectId, ReferenceByType type) => referencedBy[objectId] = type;

        public void RemoveReferencedBy(long objectId) => referencedBy.Remove(objectId);


        /// <summary>
        /// These overloads take a simulation id and go to simulationReferenceSupport, not to
        /// referencedBy.
        /// </summary>
        public void AddReferencedBy(long simId, long modelInstanceId, short index) => simulationReferenceSupport.AddReferencedBy(simId, modelInstanceId, index);

        public void RemoveReferencedBy(long simId, long modelInstanceId, short index) => simulationReferenceSupport.RemoveReferencedBy(simId, modelInstanceId, index);

        /// <summary>
        /// With no objectId given, -1 is passed on. ModelManager.UpdateReference passes a library
        /// id or the model's own id instead.
        /// </summary>
        public void UpdateReference(SimulationReferenceSupport.PropagationReason reason, SimulationReferenceSupport.PropagationTarget targetType, long objectId = -1)
        {
            simulationReferenceSupport.UpdateReference(reason, targetType, objectId);
        }

        #endregion

        #region SimObject

        public override void PreDelete()
        {
            // The kernel's children are prepared for deletion before the model's own base step
            // runs.
            Kernel.PreDelete();
            base.PreDelete();
        }

        public override void ProcessRename(ISimObject originator)
        {
            // The base class handles the rename first, then every child the kernel holds is told
            // with the same originator.
            base.ProcessRename(originator);
            foreach (var child in Kernel.SimObjects)
            {
                child.ProcessRename(originator);
            }
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // Every visitor gets the base visit. Only a visitor that is an ILmSimObjectVisitor
            // also gets VisitModel.
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitModel(this);
        }

        #endregion
    }
}
