/*
 * Holds a named collection of engineering item types (fluid, curve, model, cut set, assay and port
 * templates) and nested libraries, keyed by name ignoring case, and applies client unit-of-work
 * messages to them. New, dirty and removed item messages are routed by their item-type string to a
 * static table of six type managers shared by all libraries. Those managers create, duplicate,
 * update, validate and propagate references for each child, while the library handles naming,
 * sequence order and revision bumps. A rename gathers the dependent models, parameters, blends,
 * assays and fluid types under both the old and new primary key, bumps revisions, queues them in a
 * WorkInProgress and sends it through SessionService. Help is created lazily and copied into
 * outgoing messages only when a request flags it as loaded.
 */
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Assays;
using SimCentral.Server.LibraryManagement.Engineering.CutSets;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Helps;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.UnitOfWorkStrategies;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Library for storing models (models) and definitions(model definitions) that are referenced locally.
    /// </summary>
    [DebuggerDisplay("{Name} Library")]
    public partial class Library : SimObject, ILibrary, ILmSystemModeParameter, IHelpContainer, IDisposable
    {
        /// <summary>
        /// The dictionary of collections in this library
        /// </summary>
        readonly Dictionary<string, ISimObject> children = new Dictionary<string, ISimObject>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// List of all the known library item managers mapped to their item type name.
        /// </summary>
        static IReadOnlyDictionary<string, ILibraryTypeManager> TypeManagers = new Dictionary<string, ILibraryTypeManager>()
        {
            {"FluidType", new FluidTypeManager()},
            {"CurveType", new CurveTypeManager()},
            {"Model", new ModelManager()},
            {"CutSetType", new CutSetTypeManager()},
            {"AssayType", new AssayTypeManager()},
            {"PortTemplate", new PortTemplateManager()}
        };

        /// <summary>
        /// Names of all the known library item types.
        /// </summary>
        public static readonly IReadOnlyCollection<string> LibraryItemTypes = new string[]
        {
            "FluidType",
            "CurveType",
            "Model",
            "CutSetType",
            "AssayType",
            "PortTemplate"
        };

        /// <summary>
        /// Every constructor assigns a fresh instance of this holder, so a new or copied library
        /// starts with all three flags false; the copy constructor does not carry the source
        /// library's flags over.
        /// </summary>
        private class ModelDragDropWarningModes : IModesForModelDragDropWarning
        {
            public bool Process { get; set; }
            public bool FluidFlow { get; set; }
            public bool Dynamics { get; set; }
        }

        /// <summary>
        /// Lazy instance of help
        /// </summary>
        private Lazy<Help> help;

        /// <summary>
        /// Gets the CurrentModeParameter parameter.
        /// </summary>
        /// <value>
        /// The CurrentModeParameter parameter.
        /// </value>
        public IParameter CurrentModeParameter
        {
            get
            {
                // Stays null until CreateModeParameter runs; nothing else in this class assigns
                // the backing field.
                return this.currentModeParameter;
            }
        }

        private IParameter currentModeParameter;

        /// <summary>
        /// Creates the mode parameter if it does not exist yet.
        /// </summary>
        public void CreateModeParameter()
        {
            // Idempotent: a second call keeps the existing parameter object rather than replacing
            // it.
            if (this.currentModeParameter == null)
            {
                this.currentModeParameter = ParameterFactory.CreateEmptyModeParameter();
            }
        }

        /// <summary>
        /// Processes a blend of a fluid type in this library and propagates the fluid type when the blend was processed.
        /// </summary>
        public (bool, IFluidType, IBlend) ProcessBlend(string fluidName, string blendName = null)
        {
            // Throws before anything changes if the fluid type or blend cannot be found, so
            // ProcessBlend is only called on a blend that exists.
            this.GetBlendInFluidType(fluidName, blendName, out IFluidType fluidType, out IBlend blend);
            bool processed = blend.ProcessBlend();
            // Only a blend that reports it was processed triggers propagation of Changed to the
            // simulation, passing the fluid type's ObjectId; the tuple is returned either way so
            // callers also get the fluid type and blend when nothing was processed.
            if (processed)
            {
                fluidType.UpdateReference(
                    Interfaces.SimulationReferenceSupport.PropagationReason.Changed,
                    Interfaces.SimulationReferenceSupport.PropagationTarget.Simulation,
                    fluidType.ObjectId);
            }
            return (processed, fluidType, blend);
        }

        /// <summary>
        /// Finds a fluid type by name and the named blend in it, or its first blend when no blend name is given.
        /// </summary>
        internal void GetBlendInFluidType(string fluidTypeName, string blendName, out IFluidType fluidType, out IBlend blend)
        {
            // Checks run in a fixed order: name present, fluid type found, fluid type has blends,
            // then blend lookup; each failure throws a different exception type.
            if (string.IsNullOrEmpty(fluidTypeName))
            {
                throw new ArgumentNullException("fluidTypeName", "'" + fluidTypeName + "' arg is null or empty");
            }

            // Linear scan over the direct children filtered to IFluidType with a case-insensitive
            // name match; nested libraries are not searched.
            fluidType = this.Children.OfType<IFluidType>()
                .FirstOrDefault(f => string.Equals(f.Name, fluidTypeName, StringComparison.OrdinalIgnoreCase));
            if (fluidType == null)
            {
                throw new ArgumentException("FluidType '" + fluidTypeName + "' not found in library '" + Name + "'.", "fluidTypeName");
            }

            blend = null;
            // A null Blends collection and an empty one are treated alike and both throw.
            if (fluidType.Blends == null || fluidType.Blends.Count == 0)
            {
                throw new InvalidOperationException("FluidType '" + fluidTypeName + "' does not contain any blends.");
            }

            // Example: a blendName that is null, empty or only spaces picks the first blend in
            // Blends order; any other value must match a blend name ignoring case, so "crude"
            // finds "Crude".
            if (string.IsNullOrWhiteSpace(blendName))
            {
                blend = fluidType.Blends.First();
                return;
            }

            blend = fluidType.Blends.FirstOrDefault(b => string.Equals(b.Name, blendName, StringComparison.OrdinalIgnoreCase));
            if (blend == null)
            {
                throw new ArgumentException("Blend '" + blendName + "' not found in FluidType '" + fluidTypeName + "'.", "blendName");
            }
        }

        /// <summary>
        /// Construct the library
        /// </summary>
        public Library(string name)
            : this(null, name)
        { }

        /// <summary>
        /// Construct the library
        /// </summary>
        public Library(ISimObject sim, string name)
            : base(sim, name, ItemTypes.Library)
        {
            // A new library is stamped with the running product version; the copy constructor
            // keeps the source's version instead.
            this.Version = VersionUtilities.ProductVersion;
            this.InitializeHelpObject();
            this.ModesForModelDragDropWarning = new ModelDragDropWarningModes();
        }

        /// <summary>
        /// Construct the library
        /// </summary>
        public Library(ISimObject sim, string name, Library source)
            : base(sim, name, source, ItemTypes.Library)
        {
            // Deep copy: nested libraries are rebuilt recursively through this same constructor,
            // and every other child is duplicated by the manager registered for its item-type
            // string.
            foreach (ISimObject item in source.children.Values)
            {
                Library childLibrary = item as Library;
                if (childLibrary != null)
                {
                    Library childCopy = new Library(this, childLibrary.Name, childLibrary);
                    // The copy is keyed by its own name; Dictionary.Add throws if another child
                    // already holds that name ignoring case.
                    this.children.Add(childCopy.Name, childCopy);
                }
                else
                {
                    // Children whose item-type string has no registered manager, or whose manager
                    // returns null from Duplicate, are left out of the copy without any error.
                    if (TypeManagers.TryGetValue(item.ItemTypeString, out ILibraryTypeManager typeManager))
                    {
                        ISimObject typeInstance = typeManager.Duplicate(this, item);
                        if (typeInstance != null)
                        {
                            this.children.Add(typeInstance.Name, typeInstance);
                        }
                    }
                }
            }

            // Falls back to the running product version when the source library has none.
            this.Version = source.Version ?? VersionUtilities.ProductVersion;
            this.InitializeHelpObject();
            // Drag-and-drop modes are not copied from the source; the copy starts with all flags
            // false.
            this.ModesForModelDragDropWarning = new ModelDragDropWarningModes();
        }

        /// <summary>
        /// Gets the children of this library.
        /// </summary>
        public IEnumerable<ISimObject> Children => this.children.Values;

        /// <summary>
        /// Modes last specified during a model drag and drop from a simulation case.
        /// </summary>
        public IModesForModelDragDropWarning ModesForModelDragDropWarning { get; private set; }

        /// <summary>
        /// Gets a UnitOfWorkMsg that can be used to create the library.
        /// </summary>
        public UnitOfWorkMsg UnitOfWorkMsgForCreate
        {
            get
            {
                // A new message is assembled on every read of this property, so each caller gets
                // its own object; the library is described by one new item carrying its
                // Description and, when any flag is set, the drag-and-drop modes.
                UnitOfWorkMsg work = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(this);
                work.NameKey = string.Empty;

                ItemMsg libraryItem = GenerateItemMsgVisitor.CreateEmptyItemMsg(this);
                libraryItem.Strings = new Dictionary<string, string> { { "Description", this.Description } };
                AddModesForModelDragDropWarningInUnitOfWorkMessage(libraryItem);
                work.NewItems = new[] { libraryItem };

                return work;
            }
        }

        #region Children Operations

        /// <summary>
        /// Create and add a new library to the library. 
        /// </summary>
        public Library AddLibrary(string newName)
        {
            // Null or empty names are rejected first; a name that differs only in case from an
            // existing child also fails ValidateNewName because the dictionary ignores case.
            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName", "AddModel(null)");
            }

            if (!this.ValidateNewName(newName))
            {
                throw new ArgumentException(
                    StringUtilities.FormatWith("Library ({0}) has the same name as an existing child in library {1}", newName, Name));
            }
            // Nested libraries are built directly rather than through a type manager and get no
            // SequenceId here, unlike items added through AddLibraryType.
            Library retVal = new Library(this, newName);
            this.children.Add(retVal.Name, retVal);
            return retVal;
        }

        /// <summary>
        /// Create and add a new model type to the library.  Use Compile() to setup.
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        public ModelType AddModelType(string newName)
        {
            // The cast relies on the "Model" manager creating a ModelType; port types go through
            // AddPortType and the "PortTemplate" manager instead.
            return (ModelType)this.AddLibraryType("Model", newName);
        }

        private int GetChildMaxSequanceId()
        {
            // Returns one more than the highest SequenceId among all children, nested libraries
            // included, so a new item goes to the end. Example: children with ids 3 and 7 give 8;
            // an empty library gives 1.
            return this.children.Count > 0
                       ? this.children.Max(item => item.Value.SequenceId) + 1
                       : 0 + 1;
        }

        /// <summary>
        /// Create and add a new port type to the library.  Use Compile() to setup.
        /// </summary>
        public PortType AddPortType(string newName)
        {
            return (PortType)this.AddLibraryType("PortTemplate", newName);
        }

        /// <summary>
        /// Create and add a new fluid type to the library.  Use Compile() to setup.
        /// </summary>
        public IFluidType AddFluidType(string newName)
        {
            return (IFluidType) AddLibraryType("FluidType", newName);
        }

        /// <summary>
        /// Create and add a library item to the library.
        /// </summary>
        public ISimObject AddLibraryType(string itemType, string newName)
        {
            // Name checks come before the manager lookup, so a bad name throws
            // ArgumentNullException or ArgumentException, while an unregistered itemType with a
            // valid name throws KeyNotFoundException from the indexer below.
            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName", "Add" + itemType + "(null)");
            }

            if (!this.ValidateNewName(newName))
            {
                throw new ArgumentException(itemType + " (" + newName + ") has the same name as an existing child in library " + Name);
            }

            // Creation is delegated to the shared manager for the type; the library only assigns
            // the next sequence position and stores the result under the created object's name.
            ISimObject retVal = TypeManagers[itemType].Create(this, newName);
            retVal.SequenceId = this.GetChildMaxSequanceId();
            this.children.Add(retVal.Name, retVal);
            return retVal;
        }

        /// <summary>
        /// Create and add a curve type to the library.  Use Compile() to setup.
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        public ICurveType AddCurveType(string newName)
        {
            return (ICurveType)this.AddLibraryType("CurveType", newName);
        }

        /// <summary>
        /// Create and add a cut set type to the library.
        /// </summary>
        /// <param name="newName"></param>
        /// <returns></returns>
        public ICutSetType AddCutSetType(string newName)
        {
            return (ICutSetType)this.AddLibraryType("CutSetType", newName);
        }

        /// <summary>
        /// Add a child to the library.
        /// </summary>
        public void AddChild(ISimObject model)
        {
            // No name validation and no sequence assignment: the child is stored as given, and
            // Dictionary.Add throws if a child with the same name, ignoring case, already exists.
            this.children.Add(model.Name, model);
        }

        /// <summary>
        /// Create a duplicate copy of a provided source object model.
        /// </summary>
        public ISimObject CopyChild(ISimObject source, string newName)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "Need to provide a source equation on Copy");
            }

            // With no name supplied, a numbered variant of the source name is generated. Example:
            // source "Pump" with "Pump1" taken yields "Pump2"; UniqueName always appends a number,
            // even when the bare name is free.
            newName = string.IsNullOrEmpty(newName) ? this.UniqueName(source.Name) : newName;

            if (!this.ValidateNewName(newName))
            {
                throw new ArgumentException(
                    StringUtilities.FormatWith("Child({0} {1}) has the same name as an existing child in model {2}", source.ItemType, newName, this.Name),
                    newName);
            }
            // The source object makes the copy itself with this library as parent; the copy then
            // gets the next sequence position like any added item.
            ISimObject retVal = source.CopyItem(this, newName);
            retVal.SequenceId = this.GetChildMaxSequanceId();
            this.children.Add(retVal.Name, retVal);

            return retVal;
        }
        #endregion

        #region Compile Functions

        /// <summary>
        /// Compile the library based on the work received.
        /// </summary>
        public void Compile(UnitOfWorkMsg work, WorkInProgress updates)
        {
            // Nothing is compiled when dirty items carry only Rename or ClientID strings; see
            // NeedToCompileLibrary. Only removed and dirty items are compiled in this method.
            if (NeedToCompileLibrary(work))
            {
                // Each item key is built under a library key formed from the message's namespace
                // and name key, so models are matched by full primary key rather than by bare
                // name.
                PrimaryKey libraryPrimaryKey = new PrimaryKey(work.Namespace, work.NameKey);
                if (work.RemovedItems != null)
                {
                    foreach (ItemMsg model in work.RemovedItems)
                    {
                        PrimaryKey key = new PrimaryKey(libraryPrimaryKey, model.Name);
                        // A removed item still recompiles every model that is, or embeds as a
                        // submodel, the removed type, so its dependents are compiled again.
                        this.Compile(updates, key);
                    }
                }

                if (work.DirtyItems != null)
                {
                    foreach (ItemMsg model in work.DirtyItems)
                    {
                        PrimaryKey key = new PrimaryKey(libraryPrimaryKey, model.Name);
                        // Dirty Model items flagged with HelpLoaded also refresh their help before
                        // compiling.
                        this.Compile(updates, key, IsModelHelpUpdateRequest(model));
                    }
                }
            }
        }

        private static bool IsModelHelpUpdateRequest(ItemMsg item)
        {
            // Only the key's presence counts, not its value: a Model item whose Bools holds
            // HelpLoaded set to false still counts as a help update.
            return item.ItemType == "Model" && item.Bools != null && item.Bools.ContainsKey("HelpLoaded");
        }

        /// <summary>
        /// Compile the models matching the primary key.
        /// </summary>
        public WorkInProgress Compile(WorkInProgress updates, PrimaryKey primaryKey)
        {
            return this.Compile(updates, primaryKey, false);
        }

        /// <summary>
        /// Compile the models matching the primary key.
        /// </summary>
        public WorkInProgress Compile(WorkInProgress updates, PrimaryKey primaryKey, bool helpItemExits)
        {
            // A set collects the matches, so a model that both equals the key and contains it as a
            // submodel is compiled only once.
            HashSet<LmModelBase> models = new HashSet<LmModelBase>();
            this.BuildModelAndSubmodelList(primaryKey, models);

            foreach (LmModelBase model in models)
            {
                if (helpItemExits)
                {
                    model.UpdateHelp(updates);
                }
                model.Compile(updates, false);
            }

            return updates;
        }

        /// <summary>
        /// Compile all the models in the library.
        /// </summary>
        public WorkInProgress Compile(WorkInProgress updates)
        {
            // Only direct children that are models are compiled; nested libraries and non-model
            // types such as fluid types are skipped, and nested library contents are not visited.
            foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
            {
                model.Compile(updates, false);
            }
            return updates;
        }

        /// <summary>
        /// Build the collection of LmModelBase objects that match a given model primary key. Ie this
        /// method will return all instances of the model type as defined by the primary key.
        /// </summary>
        public void BuildModelAndSubmodelList(PrimaryKey primaryKey, HashSet<LmModelBase> models)
        {
            // Find all the instances of this model
            foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
            {
                // Keys are compared with object.Equals, so PrimaryKey's own equality decides; a
                // model is also included when ContainsChildModelWithModelType reports a submodel
                // of this type inside it.
                if (Equals(primaryKey, model.PrimaryKey))
                {
                    // The caller's set is appended to, not cleared, so matches for several keys
                    // can be collected into one set, as rename handling does for the old and new
                    // key.
                    models.Add(model);
                }
                else if (model.ContainsChildModelWithModelType(primaryKey))
                {
                    models.Add(model);
                }
            }
        }

        /// <summary>
        /// Build the collection of IParameters that match a given item value(Eg. FluidTypeItem, CurveTypeItem and ModelTypeItem)
        /// This method will return all parameter instance of the given parameter type and item value.
        /// </summary>
        public void BuildParametersListFromModels(List<IParameter> parameters, LmParameterDataType parameterDataType, string modelValue)
        {
            // Gets all the parameters from all models
            foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
            {
                // Results from every direct model child are appended to the caller's list; since
                // it is a list, repeated calls can add the same parameter twice.
                parameters.AddRange(GetTypeParameters(model, modelValue, parameterDataType));
            }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive on the ToString of the instance value,
        /// unlike child-name lookups, which ignore case. Example: a value "Lib.Water" does not
        /// match "lib.water".
        /// </summary>
        private static IEnumerable<IParameter> GetTypeParameters(LmModelBase model, string value, LmParameterDataType parameterType)
        {
            // Gets everything that is Equal "==" to the model
            return model.ParameterDictionary.Where(p => p.ParameterDataType == parameterType && p.InstanceValue.ToString().Equals(value, StringComparison.Ordinal));
        }

        /// <summary>
        /// Compile and validate all models in the library.
        /// </summary>
        public WorkInProgress CompileAndValidateAllModels(WorkInProgress work)
        {
            // Both branches compile and then validate each model in the same order; the diagnostic
            // branch only wraps each step in a timing block, with one compile category and one
            // validate category per library name.
            if (LogUtilities.DiagBenchmarkReport.IsDiagnosticFlagsOn)
            {
                string modelCompileCategory = "Lib ModelCompile: " + Name;
                string modelValidationCategory = "Lib ModelValidate: " + Name;
                foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
                {
                    // The AutoStopwatch is disposed at the end of its using block, which closes
                    // the timed interval around this one model's compile.
                    using (AutoStopwatch autoStopwatch = LogUtilities.DiagBenchmarkNoisy.Measure.Block(modelCompileCategory))
                    {
                        model.Compile(work, false);
                    }

                    using (AutoStopwatch autoStopwatch = LogUtilities.DiagBenchmarkNoisy.Measure.Block(modelValidationCategory))
                    {
                        ModelValidateMethods.Validate(model);
                    }
                }
            }
            else
            {
                foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
                {
                    model.Compile(work, false);
                    // Validation runs right after that model's compile, so each model is validated
                    // against its freshly compiled state before the next model compiles.
                    ModelValidateMethods.Validate(model);
                }
            }
            return work;
        }

        /// <summary>
        /// Gathers AssayTypes based on given the cutSetType PrimaryKey
        /// </summary>
        public void GatherAssayTypesForValidation(PrimaryKey primaryKey, HashSet<IAssayType> assayTypes)
        {
            // object.Equals on two strings is an ordinal, case-sensitive comparison that also
            // treats two nulls as equal, so an assay type with no cut set reference matches a key
            // whose OriginalKey is null.
            var items = from assayType in this.children.Values.OfType<IAssayType>()
                        where Equals(primaryKey.OriginalKey, assayType.CutSetTypeStr)
                        select assayType;

            // Adding to a set means an assay type already gathered for another key is not added
            // twice.
            foreach (var item in items)
            {
                assayTypes.Add(item);
            }
        }

        /// <summary>
        /// Gathers BlendAssays, Blends and FluidTypes based on the given assayType PrimaryKey
        /// </summary>
        public void GatherBlendAssaysBlendsAndFluidTypesForValidation(PrimaryKey primaryKey, HashSet<IBlendAssay> blendAssays,
            HashSet<IBlend> blends, HashSet<IFluidType> fluidTypes)
        {
            // Flattens fluid types into blends and blend assays and keeps every triple whose assay
            // reference equals the key; a fluid type or blend with several matching assays still
            // lands in its set once. Only children of the concrete FluidType class are considered.
            var items = from fluidType in this.children.Values.OfType<FluidType>()
                        from blend in fluidType.Blends
                        from blendAssay in blend.BlendAssays
                        where Equals(primaryKey.OriginalKey, blendAssay.AssayTypeStr)
                        select new { blendAssay, blend, fluidType };

            foreach (var item in items)
            {
                blendAssays.Add(item.blendAssay);
                blends.Add(item.blend);
                fluidTypes.Add(item.fluidType);
            }
        }

        /// <summary>
        /// Gathers Blends and FluidTypes based on the given cutSetType PrimaryKey
        /// </summary>
        public void GatherBlendsAndFluidTypesForValidation(PrimaryKey primaryKey, HashSet<IBlend> blends, HashSet<IFluidType> fluidTypes)
        {
            // Same pattern one level shallower: a blend matches when its own cut set reference
            // equals the key's OriginalKey, and its fluid type is gathered with it.
            var items = from fluidType in this.children.Values.OfType<FluidType>()
                        from blend in fluidType.Blends
                        where Equals(primaryKey.OriginalKey, blend.CutSetTypeStr)
                        select new { blend, fluidType };

            foreach (var item in items)
            {
                blends.Add(item.blend);
                fluidTypes.Add(item.fluidType);
            }
        }

        private static void ValidateAssayTypes(WorkInProgress work, HashSet<IAssayType> assayTypes)
        {
            foreach (IAssayType assayType in assayTypes)
            {
                // Each of these validate helpers bumps Revision before queuing the object as
                // dirty, so every dependent touched by a rename goes out with a new revision.
                assayType.Revision++;
                // Assay types also rebuild their assay data before being queued, unlike the blend,
                // blend assay and fluid type helpers.
                assayType.GenerateAssayDataBasedOnValidItemMessage();
                work.AddDirtyItem(assayType);
            }
        }

        private static void ValidateBlends(WorkInProgress work, HashSet<IBlend> blends)
        {
            foreach (IBlend blend in blends)
            {
                blend.Revision++;
                work.AddDirtyItem(blend);
            }
        }

        private static void ValidateBlendAssays(WorkInProgress work, HashSet<IBlendAssay> blendAssays)
        {
            foreach (IBlendAssay blendAssay in blendAssays)
            {
                blendAssay.Revision++;
                work.AddDirtyItem(blendAssay);
            }
        }

        private static void ValidateFluidTypes(WorkInProgress work, HashSet<IFluidType> fluidTypes)
        {
            foreach (IFluidType fluidType in fluidTypes)
            {
                fluidType.Revision++;
                work.AddDirtyItem(fluidType);
            }
        }

        /// <summary>
        /// Gathers models based on the given Model PrimaryKey
        /// </summary>
        public void GatherModelsForValidation(PrimaryKey primaryKey, WorkInProgress work, HashSet<LmModelBase> models)
        {
            // Order matters: the direct model list is built first; the fluid parameter check then
            // adds parameter owners to the same set; the curve and model type parameter checks
            // only queue dirty items; finally fluid display items may pull in more models through
            // LibManager.
            this.BuildModelAndSubmodelList(primaryKey, models);
            this.ValidateModelForFluidTypeParameters(primaryKey, work, models);
            this.ValidateModelsForCurveTypeParameters(primaryKey, work);
            this.ValidateModelsForModelTypeParameters(primaryKey, work);
            this.ValidateModelTypesUsedInFluids(primaryKey, work, models);
        }
        #endregion

        #region Child SimObject Operations
        /// <summary>
        /// Get a child by its name.
        /// </summary>
        public override ISimObject GetChildByName(string childName)
        {
            // Null or empty names throw; otherwise the local case-insensitive dictionary is tried
            // before falling back to the base class lookup.
            if (string.IsNullOrEmpty(childName))
            {
                throw new ArgumentNullException("childName", "Library.GetChildByName(null)");
            }
            if (this.children.TryGetValue(childName, out ISimObject retVal))
            {
                return retVal;
            }

            return base.GetChildByName(childName);
        }

        /// <summary>
        /// Attempts to get a child by its name.
        /// </summary>
        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            // Unlike GetChildByName, this looks only in the local dictionary and never falls back
            // to the base class.
            return this.children.TryGetValue(childName, out child);
        }

        /// <summary>
        /// Check to see if a child is known by its name.
        /// </summary>
        public bool IsChildExists(string childName)
        {
            return this.children.ContainsKey(childName);
        }

        /// <summary>
        /// Remove a child by its name.
        /// </summary>
        public ISimObject RemoveChild(string name)
        {
            // When no child matches, child keeps its default value and null is returned without
            // error.
            if (this.children.TryGetValue(name, out ISimObject child))
            {
                this.RemoveChild(child);
            }
            return child;
        }

        /// <summary>
        /// Remove a child
        /// </summary>
        public ISimObject RemoveChild(ISimObject child)
        {
            // The child is removed from the name dictionary and its whole tree from
            // PrimaryKeyDictionary; the object itself is returned so callers can still use it.
            this.children.Remove(child.Name);
            this.PrimaryKeyDictionary.RemoveTree(child);

            return child;
        }

        /// <summary>
        /// Rename a child object to a new name.
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public ISimObject RenameChild(string oldName, string newName)
        {
            // Only oldName is checked here; newName is checked by ValidateRename and then by the
            // naming rule in UpdateChildWithNewName, and both run before any dependents are
            // gathered.
            if (string.IsNullOrEmpty(oldName))
            {
                throw new ArgumentNullException("oldName", "RenameChild: oldName is null");
            }

            bool isCaseChange;
            ISimObject retVal;
            // Throws when oldName is unknown or newName is held by another child; a case-only
            // change such as "Pump" to "PUMP" is allowed and reported as true.
            isCaseChange = this.ValidateRename(oldName, newName, out retVal);

            // The old key must be captured before renaming, because dependents are gathered under
            // both the old and the new key so that references to either name are revalidated.
            PrimaryKey oldPrimaryKey = retVal.PrimaryKey;
            this.UpdateChildWithNewName(oldName, newName, isCaseChange, retVal);

            var work = new WorkInProgress();

            // Assay types revalidate assay types and blends; blend assays revalidate blend assays,
            // blends and fluid types; every other type, models included, goes through model
            // gathering across all libraries.
            switch (retVal.ItemType)
            {
                //For AssayType items
                case ItemTypes.AssayType:
                    var assayTypes = new HashSet<IAssayType>();
                    var blends = new HashSet<IBlend>();
                    var fluidTypes = new HashSet<IFluidType>();

                    LibManager.GatherAssaysAndBlendsForValidationInLibraries(retVal.PrimaryKey, assayTypes, blends, fluidTypes);
                    LibManager.GatherAssaysAndBlendsForValidationInLibraries(oldPrimaryKey, assayTypes, blends, fluidTypes);

                    // The fluid types gathered in this case are not queued; only the assay types
                    // and blends are bumped and marked dirty.
                    ValidateAssayTypes(work, assayTypes);
                    ValidateBlends(work, blends);
                    break;
                //For BlendAssay items
                case ItemTypes.BlendAssay:
                    var blendAssays = new HashSet<IBlendAssay>();
                    blends = new HashSet<IBlend>();
                    fluidTypes = new HashSet<IFluidType>();

                    LibManager.GatherBlendsAssaysForValidationInLibraries(retVal.PrimaryKey, blendAssays, blends, fluidTypes);
                    LibManager.GatherBlendsAssaysForValidationInLibraries(oldPrimaryKey, blendAssays, blends, fluidTypes);
                    //Validate Blend and Fluid.
                    AddBlendItemsIntoDirtyItems(work, blends, blendAssays, fluidTypes);
                    break;
                // Models and submodel and model type parameters
                default:
                    var models = new HashSet<LmModelBase>();
                    LibManager.GatherModelsForValidationInLibraries(retVal.PrimaryKey, work, models);
                    LibManager.GatherModelsForValidationInLibraries(oldPrimaryKey, work, models);
                    // Models that reference either name in any library are added to the same set,
                    // so ModelManager validates them all in one pass.
                    LibManager.AddModelsForValidationInLibraries(newName, oldName, models);

                    ModelManager.ValidateModels(models, work);
                    break;
            }

            // All dirty items collected above go out in one update before the rename is propagated
            // to references.
            SessionService.SendUpdate(work);
            // Propagation uses the manager registered for the child's item-type string; the
            // indexer requires that type to be registered.
            TypeManagers[retVal.ItemTypeString].UpdateReference(this, retVal, Interfaces.SimulationReferenceSupport.PropagationReason.Rename);
            return retVal;
        }

        private static void AddBlendItemsIntoDirtyItems(WorkInProgress work, HashSet<IBlend> blends, HashSet<IBlendAssay> blendAssays, HashSet<IFluidType> fluidTypes)
        {
            // Blend assays are queued first, then blends, then fluid types.
            ValidateBlendAssays(work, blendAssays);
            ValidateBlends(work, blends);
            ValidateFluidTypes(work, fluidTypes);
        }

        /// <summary>
        /// Check for parameter instances and add them to the dirty list of models, if there are instance in parameter.
        /// </summary>
        public void ValidateModelForFluidTypeParameters(PrimaryKey primaryKey, WorkInProgress work, HashSet<LmModelBase> models)
        {
            // A null or empty OriginalKey skips the check entirely, so nothing is queued.
            string fluidTypeName = primaryKey.OriginalKey;
            if (!string.IsNullOrEmpty(fluidTypeName))
            {
                List<IParameter> paramList = new List<IParameter>();
                this.BuildParametersListFromModels(paramList, LmParameterDataType.FluidType, fluidTypeName);
                foreach (IParameter param in paramList)
                {
                    // Only parameters whose validation reports a change are queued, together with
                    // their owner; the owner is also added to the model set, and the cast requires
                    // it to be an LmModelBase.
                    if (param.ValidateParametersOfGivenType<FluidType>())
                    {
                        work.AddDirtyItem(param);
                        work.AddDirtyItem(param.Owner);
                        models.Add((LmModelBase)param.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// Check for parameter instances and add them to the dirty list of models, if there are instance in parameter.
        /// </summary>
        public void ValidateModelsForCurveTypeParameters(PrimaryKey curvePrimaryKey, WorkInProgress work)
        {
            string curveTypeName = curvePrimaryKey.OriginalKey;
            if (!string.IsNullOrEmpty(curveTypeName))
            {
                List<IParameter> paramList = new List<IParameter>();
                this.BuildParametersListFromModels(paramList, LmParameterDataType.CurveType, curveTypeName);
                foreach (IParameter param in paramList)
                {
                    // The curve type check queues the parameter and its owner but, unlike the
                    // fluid type check, does not add owners to the model set; the model type check
                    // below works the same way.
                    if (param.ValidateParametersOfGivenType<ICurveType>())
                    {
                        work.AddDirtyItem(param);
                        work.AddDirtyItem(param.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// Check for parameter instances and add them to the dirty list of models, if there are instance in parameter.
        /// </summary>
        public void ValidateModelsForModelTypeParameters(PrimaryKey primaryKey, WorkInProgress work)
        {
            string modelTypeName = primaryKey.OriginalKey;
            if (!string.IsNullOrEmpty(modelTypeName))
            {
                List<IParameter> paramList = new List<IParameter>();
                this.BuildParametersListFromModels(paramList, LmParameterDataType.ModelType, modelTypeName);
                foreach (IParameter param in paramList)
                {
                    if (param.ValidateParametersOfGivenType<ModelType>())
                    {
                        work.AddDirtyItem(param);
                        work.AddDirtyItem(param.Owner);
                    }
                }
            }
        }

        /// <summary>
        /// Checks models that use fluids and add them to the dirty list of models.
        /// </summary>
        public void ValidateModelTypesUsedInFluids(PrimaryKey primaryKey, WorkInProgress work, HashSet<LmModelBase> models, bool forceValidation = false)
        {
            // Look for all FluidTypeDisplayItem in all FluidTypes
            foreach (IFluidType fluidType in this.children.Values.OfType<IFluidType>())
            {
                foreach (IFluidDisplayItem modelDisplayItem in fluidType.ModelDisplayItemDictionary)
                {
                    string modelTypeName = modelDisplayItem.TextValue;

                    if (!string.IsNullOrEmpty(modelTypeName))
                    {
                        // Check if intolduced model typename owner is found in the Model Display Item in the first place
                        if (forceValidation || primaryKey.OriginalKey.EndsWith(modelTypeName, StringComparison.OrdinalIgnoreCase))
                        {
                            // Only display items whose associated model types changed are queued
                            // with their owner, and models tied to the owner's primary key are
                            // then gathered across all libraries into the same set.
                            if (modelDisplayItem.ValidateAssociatedModelTypes())
                            {
                                work.AddDirtyItem(modelDisplayItem);
                                work.AddDirtyItem(modelDisplayItem.Owner);
                                LibManager.GatherModelsForValidationInLibraries(modelDisplayItem.Owner.PrimaryKey, work, models);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// True if the library is the implicit library for a name that may not be in the local library.
        /// </summary>
        public override bool IsLibraryNameSpace => true;

        /// <summary>
        /// Copying a library as an item is not supported; always returns null.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // A library is not copied through CopyItem; nested libraries are deep-copied by the
            // copy constructor instead.
            return null;
        }

        /// <summary>
        /// Update the library objects based on a new item message.
        /// </summary>
        public void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work)
        {
            // Process all the new items
            foreach (ItemMsg itemMsg in work.NewItems)
            {
                // Messages whose item type has no registered manager are skipped without error.
                if (TypeManagers.TryGetValue(itemMsg.ItemType, out ILibraryTypeManager typeManager))
                {
                    // Generated names are picked to be free, so only a name supplied by the client
                    // can fail the check below.
                    if (string.IsNullOrEmpty(itemMsg.Name))
                    {
                        this.GenerateItemMessageName(itemMsg);
                    }

                    if (this.ValidateNewName(itemMsg.Name))
                    {
                        // Without a ModelType the item is created from scratch; with one, the
                        // referenced model type is copied out of the library that owns it and then
                        // loaded with the message data.
                        if (string.IsNullOrEmpty(itemMsg.ModelType))
                        {
                            this.UpdateFromUnitOfWorkNewItemsForLibraryTypes(itemMsg);
                        }
                        else
                        {
                            // Copy the model and load it with the necessary data
                            PrimaryKey primaryKey = new PrimaryKey(itemMsg.ModelType);
                            // The owning library is found from the first part of the model type
                            // key, with a simulation library fallback for keys in the simulation
                            // namespace; not finding it throws.
                            Library modelLib = FetchLibrary(primaryKey) ?? throw new ArgumentException(StringUtilities.FormatWith("Library not found for Model {0}", primaryKey));

                            if (!modelLib.PrimaryKeyDictionary.TryGetValueFromName(primaryKey, out ISimObject typeModel))
                            {
                                throw new ArgumentException(StringUtilities.FormatWith("Model {0} is not found", primaryKey));
                            }
                            ISimObject newChild = this.CopyChild(typeModel, itemMsg.Name);
                            // The copy's revision is written into the message first; after
                            // validation, the message data is loaded onto the copy and the
                            // generated fields are written back so the client receives the
                            // server's ObjectId and values.
                            itemMsg.ObjectRevision = newChild.Revision;
                            // The third argument is true here, while InsertLibraryType passes
                            // isCopyNotInstantiate as false for items built from scratch.
                            typeManager.ValidateModel(itemMsg, newChild, true);
                            LoadFromItemMsgVisitor.LoadFrom(newChild, itemMsg);
                            AssembleModelItemMessage(newChild, itemMsg);
                            typeManager.UpdateReference(this, newChild, Interfaces.SimulationReferenceSupport.PropagationReason.New);
                        }
                    }
                    else
                    {
                        // Can't happen, due to how libraries generate names, 
                        // but just in case (and for clearer messages in the future maybe)
                        throw new Exception(StringUtilities.FormatWith("Invalid new model name {0} in library {1}", itemMsg.Name, Name));
                    }
                }
            }
        }

        /// <summary>
        ///  Add the values from the model drag/drop warning modes to the item message.
        /// </summary>
        /// <param name="message"></param>
        private void AddModesForModelDragDropWarningInUnitOfWorkMessage(ItemMsg message)
        {
            if (this.ModesForModelDragDropWarning != null)
            {
                // Bools is assigned only when at least one flag is true; with all three false the
                // message's Bools is left as it was.
                if (this.ModesForModelDragDropWarning.Process || this.ModesForModelDragDropWarning.FluidFlow || this.ModesForModelDragDropWarning.Dynamics)
                {
                    message.Bools = new Dictionary<string, bool>
                    {
                        {"Process", this.ModesForModelDragDropWarning.Process},
                        {"FluidFlow", this.ModesForModelDragDropWarning.FluidFlow},
                        {"Dynamics", this.ModesForModelDragDropWarning.Dynamics}
                    };
                }
            }
        }

        /// <summary>
        /// Update all of the library type object's primary key reference when required.
        /// </summary>
        internal void UpdateReference(Interfaces.SimulationReferenceSupport.PropagationReason reason)
        {
            // Children whose item-type string has no registered manager are skipped.
            foreach (ISimObject itemInstance in this.Children)
            {
                if (TypeManagers.TryGetValue(itemInstance.ItemTypeString, out ILibraryTypeManager typeManager))
                {
                    typeManager.UpdateReference(this, itemInstance, reason);
                }
            }
        }

        private void UpdateFromUnitOfWorkNewItemsForLibraryTypes(ItemMsg itemMsg)
        {
            // Create a model
            void createModelType(ItemMsg model)
            {
                LmModelBase create;
                // The local function reads the classification from the captured itemMsg; the
                // caller passes that same message as model, so both names refer to one object. A
                // Classification of exactly "PortTemplate" creates a port type, and anything else,
                // including missing Strings, creates a model type.
                if (!(itemMsg.Strings is null) && itemMsg.Strings.ContainsKey("Classification")
                    && itemMsg.Strings["Classification"] == "PortTemplate")
                {
                    create = this.AddPortType(itemMsg.Name);
                }
                else
                {
                    create = this.AddModelType(itemMsg.Name);
                }
                LmModelBase newModel = create;
                // The generated model type is written back into the message so the client gets the
                // key of the new type.
                model.ModelType = newModel.ModelType;
                // Port types and model types alike are loaded, validated and propagated through
                // the "Model" manager, even though port types were created by the "PortTemplate"
                // manager.
                this.InsertLibraryType("Model", model, newModel);
            }

            if (itemMsg.ItemType == "Model")
            {
                createModelType(itemMsg);
            }
            else
            {
                this.CreateLibraryType(itemMsg.ItemType, itemMsg);
            }
        }

        /// <summary>
        /// Serializes the created objects to an item message
        /// </summary>
        private static void AssembleModelItemMessage(ISimObject mod, ItemMsg itemMsg)
        {
            // Only ObjectId and the four value dictionaries are replaced from a freshly generated
            // message; fields such as Name and ItemType stay as the client sent them.
            ItemMsg newItem = GenerateItemMsgVisitor.GenerateItemMsg(mod);

            itemMsg.ObjectId = newItem.ObjectId;
            itemMsg.Strings = newItem.Strings;
            itemMsg.Bools = newItem.Bools;
            itemMsg.Ints = newItem.Ints;
            itemMsg.Doubles = newItem.Doubles;
        }

        /// <summary>
        /// Fetches required library by give model key
        /// </summary>
        private static Library FetchLibrary(PrimaryKey modelKey)
        {
            // The named library is tried first; the simulation fallback applies only when that
            // lookup fails and the key lies in the simulation namespace.
            Library retVal = LibManager.FetchLibrary(modelKey.FirstName);
            if (retVal == null && modelKey.InSimulationNamespace)
            {
                // The source simulation library is preferred, with the current simulation library
                // used when there is none.
                Library simLib = LibManager.SourceSimulationLibrary;
                if (simLib == null)
                {
                    simLib = LibManager.SimulationLibrary;
                }

                if (simLib != null)
                {
                    // Example: for a key whose text is "Sim:A.B.Pump", splitting on ':' and '.'
                    // gives Sim, A, B and Pump, and the simulation library is used only if its
                    // OriginalFullName is "A.B".
                    string[] parts = modelKey.ToString().Split(':', '.');
                    if (parts.Length > 2)
                    {
                        if (parts[0] == "Sim")
                        {
                            string originalImplicitLibName = parts[1] + '.' + parts[2];
                            if (simLib.OriginalFullName == originalImplicitLibName)
                            {
                                retVal = simLib;
                            }
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Creates a new library item
        /// </summary>
        private void CreateLibraryType(string itemType, ItemMsg itemMsg)
        {
            // AddLibraryType checks the name, then creates and stores the object, all before any
            // message data is loaded onto it.
            ISimObject newObject = this.AddLibraryType(itemType, itemMsg.Name);
            this.InsertLibraryType(itemType, itemMsg, newObject);
        }

        private void InsertLibraryType(string itemType, ItemMsg itemMsg, ISimObject simObject)
        {
            // Order: revision into the message, message data loaded onto the object, generated
            // values written back into the message, then validation and New propagation, so
            // validation sees the loaded values.
            itemMsg.ObjectRevision = simObject.Revision;
            LoadFromItemMsgVisitor.LoadFrom(simObject, itemMsg);
            AssembleModelItemMessage(simObject, itemMsg);
            TypeManagers[itemType].ValidateModel(itemMsg, simObject, isCopyNotInstantiate: false);
            TypeManagers[itemType].UpdateReference(this, simObject, Interfaces.SimulationReferenceSupport.PropagationReason.New);
        }

        private void GenerateItemMessageName(ItemMsg itemMsg)
        {
            // Without a ModelType a numbered name is built from the manager's default name; with
            // one, the last dot-separated segment is tried bare first. Example: "Lib.Pump" gives
            // "Pump", or "Pump1", "Pump2" and so on when that is taken.
            if (string.IsNullOrEmpty(itemMsg.ModelType))
            {
                itemMsg.Name = this.GetUniqueName(itemMsg);
            }
            else
            {
                string candidateName = itemMsg.ModelType.Split('.').Last();

                if (this.ValidateNewName(candidateName))
                {
                    itemMsg.Name = candidateName;
                }
                else
                {
                    itemMsg.Name = this.UniqueName(candidateName);
                }
            }
        }

        internal string GetUniqueName(ItemMsg itemMsg)
        {
            // Root used when no manager matches the type, giving names such as Custom1.
            string name = "Custom";
            string type = itemMsg.ItemType;
            // Since there is no itemtype for port templates, the item type is modeltype and it has the ClassificationName key. 
            // In other items, the Classification name key does not exist, so we have to do a TryGetValue
            if (type == "Model" && itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Classification", out string classification) 
                && classification.Equals("PortTemplate", StringComparison.Ordinal))
            {
                type = "PortTemplate";
            }

            if (TypeManagers.TryGetValue(type, out ILibraryTypeManager typeManager))
            {
                name = typeManager.DefaultName;
            }

            return UniqueName(name);
        }

        /// <summary>
        /// Determines whether the [has simulation submodels] [the specified source model].
        /// </summary>
        public static bool ModelHasSimulationSubmodels(LmModelBase sourceModel)
        {
            // Recursive depth-first search: true when any submodel at any depth has a model type
            // key in the simulation namespace; a submodel with a null key does not count itself,
            // but its own submodels are still searched.
            return sourceModel.ImmediateSubmodels.Any(m => (m.ModelTypePrimaryKey != null && m.ModelTypePrimaryKey.InSimulationNamespace) || ModelHasSimulationSubmodels(m));
        }

        /// <summary>
        /// Determines whether the [has simulation subports] [the specified source model].
        /// </summary>
        public static bool ModelHasSimulationSubports(LmModelBase sourceModel)
        {
            // Same recursive search over port templates and the port templates nested inside them.
            return sourceModel.PortTemplateDictionary.Any(m => (m.ModelTypePrimaryKey != null && m.ModelTypePrimaryKey.InSimulationNamespace) || ModelHasSimulationSubports(m));
        }

        /// <summary>
        /// Creates a unique name that is not in use yet for this library aka namespace space.
        /// </summary>
        /// <param name="root"></param>
        /// <returns></returns>
        public string UniqueName(string root)
        {
            // Counting starts at 1 and the bare root is never returned: root "Pump" with Pump1 and
            // Pump2 present yields Pump3. The check ignores case, so an existing "PUMP1" also
            // blocks "Pump1".
            int i = 0;
            string retVal = null;
            do
            {
                i++;
                string newName = StringUtilities.FormatWith("{0}{1}", root, i);
                if (!this.children.ContainsKey(newName))
                {
                    retVal = newName;
                }

            } while (retVal == null);

            return retVal;
        }

        /// <summary>
        /// Update all the library items from the dirty item messages
        /// </summary>
        public void UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work)
        {
            // Sequence reordering runs first, driven by the first dirty item that carries a
            // SequenceId, before any item's data is loaded.
            UpdateFromUnitOfWorkDirtyItemsForSequance(work);
            foreach (ItemMsg itemMsg in work.DirtyItems)
            {
                if (TypeManagers.TryGetValue(itemMsg.ItemType, out ILibraryTypeManager typeManager))
                {
                    // Dirty items are matched to children by the message's current name; a rename
                    // carried in the same message is applied while that item is loaded.
                    if (this.children.TryGetValue(itemMsg.Name, out ISimObject child))
                    {
                        this.UpdateFromUnitOfWorkDirtyItem(child, itemMsg);
                        typeManager.UpdateItem(work, itemMsg, this, child);
                    }
                    else
                    {
                        // This call always throws, so after this if/else, child is known to be
                        // non-null.
                        this.SetErrorMessageOnTypeNotFoundInLibrary(itemMsg, typeManager.UserFriendlyName);
                    }

                    // Changed is propagated only when the unit of work needs a compile and the
                    // strategy reports that this item requires analyze-and-solve.
                    if (!UnitOfWorkValidator.HasMsgThatDoesNotRequireCompile(work) && UnitOfWorkLibraryItemTypeStrategy.IsAnalyzeAndSolveRequired(work, itemMsg))
                    {
                        typeManager.UpdateReference(this, child, Interfaces.SimulationReferenceSupport.PropagationReason.Changed);
                    }
                }
            }

            // Help content is copied into the outgoing messages last, after renames and updates
            // have been applied.
            this.UpdateFromUnitOfWorkDirtyItemsForHelp(work);
        }

        private void SetErrorMessageOnTypeNotFoundInLibrary(ItemMsg itemMsg, string type)
        {
            string errorMessage = StringUtilities.FormatWith(
                "{0} Type {1} not found in library {2}",
                type, itemMsg.Name, Name);
            // The error is recorded on the library before the exception is thrown, so it remains
            // on the library even if a caller catches the exception.
            this.AddErrorMessage(errorMessage);
            throw new ArgumentException(errorMessage);
        }

        private static IEnumerable<ItemMsg> GetDirtyItemFromType(UnitOfWorkMsg work, string type)
        {
            // Exact, case-sensitive match on the item-type string.
            return work.DirtyItems.Where(itemMsg => itemMsg.ItemType == type);
        }

        private void UpdateFromUnitOfWorkDirtyItemsForHelp(UnitOfWorkMsg work)
        {
            this.UpdateFromUnitOfWorkDirtyItemsForHelpContent<Library>(work, "Library");
            this.UpdateFromUnitOfWorkDirtyItemsForHelpContent<LmModelBase>(work, "Model");
        }

        private void UpdateFromUnitOfWorkDirtyItemsForSequance(UnitOfWorkMsg work)
        {
            // Only the first dirty item with a SequenceId is handled; any others in the same
            // message are not resequenced here.
            ItemMsg itemMsg = GetDirtyItemForSequance(work);

            if (itemMsg != null && this.children.TryGetValue(itemMsg.Name, out ISimObject child))
            {
                // Compares the child's current position with the requested one: a larger target
                // shifts the others down, a smaller one shifts them up, and an equal target
                // changes nothing.
                if (child.SequenceId < itemMsg.Ints["SequenceId"])
                {
                    this.UpdateModelSequanceId("Down", itemMsg.Ints["SequenceId"], child.SequenceId);
                }
                else if (child.SequenceId > itemMsg.Ints["SequenceId"])
                {
                    this.UpdateModelSequanceId("Up", itemMsg.Ints["SequenceId"], child.SequenceId);
                }
            }
        }

        private void UpdateModelSequanceId(string moveUpOrDown, int designationSequanceId, int sourceSequaceId)
        {
            List<ISimObject> simObjects;
            int order;
            if (moveUpOrDown == "Down")
            {
                // Moving to a later slot: every other child at or before the target is renumbered
                // from 1 in order, which compacts them and leaves the target slot free. Example:
                // ids 1, 2, 3, 4 with item 2 moved to 4 renumber 1, 3, 4 to 1, 2, 3.
                simObjects = this.GetModelsBeforeSelectedItems(designationSequanceId, sourceSequaceId).ToList();
                order = 1;
            }
            else //Up
            {
                // Moving to an earlier slot: every other child at or after the target is
                // renumbered from the target plus one. Example: item 4 moved to 2 renumbers 2, 3
                // to 3, 4, freeing slot 2.
                simObjects = this.GetModelsAfterSelectedItems(designationSequanceId, sourceSequaceId).ToList();
                order = designationSequanceId + 1;
            }

            foreach (ISimObject simObject in simObjects)
            {
                // The moving child is excluded from these lists, so only its siblings are
                // renumbered here; nested libraries are renumbered with the rest.
                simObject.SequenceId = order++;
            }

            UpdateLibraryWithAffectedSequanceId(simObjects);
        }

        private static void UpdateLibraryWithAffectedSequanceId(IEnumerable<ISimObject> updateObjects)
        {
            WorkInProgress objectToWorkInProgress = new WorkInProgress();
            foreach (ISimObject simObject in updateObjects)
            {
                objectToWorkInProgress.AddDirtyItem(simObject);
            }
            // Renumbered siblings are sent at once as a separate delta update, not through the
            // caller's work.
            SessionService.SendDeltaUpdate(objectToWorkInProgress);
        }

        private IEnumerable<ISimObject> GetModelsBeforeSelectedItems(int selectedItem, int sourceSequaceId)
        {
            return this.children.Where(item => item.Value.SequenceId <= selectedItem && item.Value.SequenceId != sourceSequaceId)
                         .Select(item => item.Value).OrderBy(item=>item.SequenceId).ToList();
        }

        private IEnumerable<ISimObject> GetModelsAfterSelectedItems(int selectedItem, int sourceSequaceId)
        {
            return this.children.Where(item => item.Value.SequenceId >= selectedItem && item.Value.SequenceId != sourceSequaceId)
                         .Select(item => item.Value).OrderBy(item=>item.SequenceId).ToList();
        }

        private static ItemMsg GetDirtyItemForSequance(UnitOfWorkMsg work)
        {
            // An item whose Ints is null is passed over.
            return
                work.DirtyItems.FirstOrDefault(
                    itemMsg => itemMsg.Ints?.ContainsKey("SequenceId") ?? false);
        }

        private void UpdateFromUnitOfWorkDirtyItemsForHelpContent<T>(UnitOfWorkMsg work, string itemType) where T : class, ISimObject, IHelpContainer
        {
            foreach (ItemMsg itemMsg in GetDirtyItemFromType(work, itemType))
            {
                if (this.children.TryGetValue(itemMsg.Name, out ISimObject child))
                {
                    // Content is copied only for a child of the expected type whose message flags
                    // HelpLoaded and whose help has non-blank content; HelpItemExists has already
                    // ensured Strings is not null for the write.
                    if (child is T instance && HelpItemExists(itemMsg)
                        && !string.IsNullOrWhiteSpace(instance.HelpInstance.Content))
                    {
                        itemMsg.Strings["HelpContent"] = instance.HelpInstance.Content;
                    }
                }
            }
        }

        private static bool HelpItemExists(ItemMsg item)
        {
            // Requires a non-null message with Strings present and a HelpLoaded key in Bools; the
            // key's value is not checked.
            return item != null && item.Strings != null && (item.Bools?.ContainsKey("HelpLoaded") ?? false);
        }

        /// <summary>
        /// Update the simulation objects from the item message
        /// </summary>
        private void UpdateFromUnitOfWorkDirtyItem(ISimObject child, ItemMsg itemMsg)
        {
            // LoadFrom returns a change count, and that count decides whether the revision is
            // bumped below.
            int changed = LoadFromItemMsgVisitor.LoadFrom(child, itemMsg);

            LmModelBase childModel = child as LmModelBase;

            // A Rename entry is applied only after the other values are loaded.
            // ValidateNewNameRename either throws or returns true, so a blank or duplicate new
            // name throws instead of being skipped.
            if (itemMsg.Strings != null &&
                itemMsg.Strings.TryGetValue("Rename", out string newName) &&
                this.ValidateNewNameRename(newName, itemMsg.Name, itemMsg.ItemType))
            {
                child = this.RenameChild(itemMsg.Name, newName);
                if (childModel != null) // Save the changes made to ModelType
                {
                    itemMsg.ModelType = childModel.ModelType;
                }
                // The rename counts as one change, so a message that only renames still bumps the
                // revision.
                changed++;
            }

            if (changed > 0)
            {
                // The new revision is written back into the message for the client; with no
                // changes, both stay as they were.
                child.Revision++;
                itemMsg.ObjectRevision = child.Revision;
            }
        }

        private bool ValidateRename(string oldName, string newName, out ISimObject child)
        {
            if (!this.children.TryGetValue(oldName, out child))
            {
                throw new ArgumentException(StringUtilities.FormatWith("RenameChild: '{0}' is doesn't exists in library '{1}'", oldName, Name), "oldName");
            }

            bool isCaseChange = false;
            if (!this.ValidateNewName(newName))
            {
                // Because the dictionary ignores case, renaming "Pump" to "PUMP", or to "Pump"
                // itself, fails ValidateNewName and is accepted here as a case change; a null
                // newName is rejected.
                isCaseChange = !string.IsNullOrEmpty(newName) && newName.Equals(oldName, StringComparison.OrdinalIgnoreCase);
                if (!isCaseChange)
                {
                    throw new ArgumentException(StringUtilities.FormatWith("RenameChild: '{0}' is an invalid name in this library: '{1}'", newName, Name), "newName");
                }
            }

            return isCaseChange;
        }

        public void UpdateChildWithNewName(string oldName, string newName, bool isCaseChange, ISimObject child)
        {
            // The model naming rule is checked before any state changes are made to the child or
            // the dictionary.
            INamingRuleFactory ruleFactory = DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance);
            RuleValidator.ValidateNameRule(ruleFactory.GetModelNameRule(), newName);

            // For a case change the existing key still finds the child, since the dictionary
            // ignores case, so only Name is updated; otherwise the entry is removed, renamed and
            // re-added under the new key.
            if (isCaseChange)
            {
                child.Name = newName;
            }
            else
            {
                this.children.Remove(oldName);
                child.Name = newName;
                this.children.Add(newName, child);
            }
        }

        private bool ValidateNewName(string newName)
        {
            // Null is invalid; any other name is valid only when no child matches it ignoring
            // case.
            if (newName == null)
            {
                return false;
            }
            return !this.children.ContainsKey(newName);
        }

        /// <summary>
        /// Validate the new name from a rename request.
        /// </summary>
        public bool ValidateNewNameRename(string newName, string oldName, string objType)
        {
            // Bad Inputs
            if (string.IsNullOrWhiteSpace(newName))
            {
                throw new ArgumentException(
                    StringUtilities.FormatWith(
                        "{0}: Cannot change the name of {1} '{2}' to '{3}' because it is an invalid name.", Name, objType, oldName, newName));
            }

            // No Name Change
            if (newName.Equals(oldName, StringComparison.OrdinalIgnoreCase))
            {
                // A case-only change or an identical name returns true without the duplicate
                // check, which would otherwise match the child itself.
                return true;
            }

            // Duplicate name
            if (this.children.TryGetValue(newName, out ISimObject simObject))
            {
                // The error names the type of the child that already holds the name.
                var itemType = simObject.ItemType;
                throw new ArgumentException(
                    StringUtilities.FormatWith(
                        "{0}: Cannot change the name of {1} '{2}' to '{3}' because a {4} named '{5}' already exists.", Name, objType, oldName, newName, itemType, newName));
            }

            return true;
        }
        #region UnitOfWorkOperations

        /// <summary>
        /// Removes items from the library in the unit of work.
        /// </summary>
        public void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work)
        {
            // Messages whose item type has no manager are skipped; a known type whose child is
            // missing records an error and throws, so the remaining items in the message are not
            // processed.
            foreach (ItemMsg item in work.RemovedItems)
            {
                if (TypeManagers.TryGetValue(item.ItemType, out ILibraryTypeManager typeManager))
                {
                    if (this.children.TryGetValue(item.Name, out ISimObject child))
                    {
                        // The revision check runs before anything is removed.
                        child.CheckVersionNumbers(item.ObjectRevision);
                        // Order: removal from the library and the key index first, then the
                        // manager's own removal, then Remove propagation.
                        this.RemoveChild(child);
                        typeManager.RemoveItem(item, this, child);
                        typeManager.UpdateReference(this, child, Interfaces.SimulationReferenceSupport.PropagationReason.Remove);
                    }
                    else
                    {
                        string errorMessage = StringUtilities.FormatWith(
                            "Model Type {0} not found in library {1}",
                            item.Name, Name);
                        this.AddErrorMessage(errorMessage);
                        throw new ArgumentException(errorMessage);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// All connections in all models in this library are checked.
        /// </summary>
        public void CheckAllConnectionsInAllModels(WorkInProgress work)
        {
            foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
            {
                // Connections are checked recursively inside each model, but only for the direct
                // model children of this library.
                ModelConnectionMethods.CheckConnections(model.ConnectionsRecursive, work);
            }
        }

        /// <summary>
        /// All equations in all models in this library are checked.
        /// </summary>
        public void CheckAllEquationsInAllModels(WorkInProgress work)
        {
            foreach (LmModelBase model in this.children.Values.OfType<LmModelBase>())
            {
                ModelEquationMethods.CheckEquations(model.EquationDictionary, work);
            }
        }

        /// <summary>
        /// Create a library with its contents from the XElement
        /// </summary>
        public static Library CreateFromXml(ISimObject owner, XElement element)
        {
            // Only the element's local name must be Library; its namespace is not checked here.
            AssertUtilities.AreEqual("Library", element.Name.LocalName);

            return CreateRepositoryLibraryFromXml(owner, element);
        }

        /// <summary>
        /// Create a library with its contents from the XElement
        /// </summary>
        public static Library CreateFromXml(ISimObject owner, XElement element, string name)
        {
            AssertUtilities.AreEqual("Library", element.Name.LocalName);

            // With a null name nothing is built and null is returned; a null owner selects the
            // one-argument constructor.
            if (name != null)
            {
                Library library = (owner == null)
                    ? new Library(name)
                    : new Library(owner, name);
                LoadFromXmlVisitor.LoadFrom(library, element);
                return library;
            }
            return null;
        }

        public static Library CreateRepositoryLibraryFromXml(ISimObject owner, XElement element)
        {
            AssertUtilities.AreEqual("Library", element.Name.LocalName);
            // The Name child is read in this fixed schema namespace; an element without it yields
            // null rather than a library.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            // Casting a missing XElement to string yields null instead of throwing.
            string name = (string)element.Element(ns + "Name");

            if (name != null)
            {
                Library library = (owner == null)
                    ? new Library(name)
                    : new Library(owner, name);
                LoadFromXmlVisitor.LoadFrom(library, element);
                return library;
            }
            return null;
        }

        /// <summary>
        /// NeedToCompileLibrary checks if a unit of work is performing certain operations that will require a library compile
        /// </summary>
        private static bool NeedToCompileLibrary(UnitOfWorkMsg uow)
        {
            // Any new or removed items, even an empty array, force a compile because only null is
            // tested.
            if (uow.NewItems != null || uow.RemovedItems != null)
            {
                return true;
            }

            if (uow.DirtyItems != null)
            {
                foreach (ItemMsg dirtyItem in uow.DirtyItems)
                {
                    // A dirty item with any Bools, Ints or Doubles forces a compile; one with only
                    // Strings forces it only when it has a key other than Rename or ClientID.
                    // Example: Strings with Rename and ClientID gives false, and adding
                    // Description gives true.
                    if (dirtyItem.Bools != null || dirtyItem.Ints != null || dirtyItem.Doubles != null)
                    {
                        return true;
                    }
                    else if (dirtyItem.Strings != null)
                    {
                        if (dirtyItem.Strings.Keys.Any(stringKey => stringKey != "Rename" && stringKey != "ClientID"))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Process Renames from the Strings in the Item messages of the UOW.
        /// </summary>
        public override void ProcessRename(ISimObject originator)
        {
            // The library processes its own rename before passing the originator to each direct
            // child.
            base.ProcessRename(originator);

            foreach (ISimObject child in this.children.Values)
            {
                child.ProcessRename(originator);
            }
        }

        /// <summary>
        /// Accept a visitor to visit the Library.
        /// </summary>
        /// <remarks>
        /// Accepts a <see cref="ILmSimObjectVisitor"/> to visit the Library.
        /// </remarks>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);

            // The base class visit runs before the library-specific visit.
            this.VisitLibrary(visitor as ILmSimObjectVisitor);
        }

        /// <summary>
        /// Visit this Library.
        /// </summary>
        /// <remarks>
        /// Simply calls Visit on itself.
        /// </remarks>
        /// <param name="visitor"></param>
        public void VisitLibrary(ILmSimObjectVisitor visitor)
        {
            visitor.VisitLibrary(this);
        }

        /// <summary>
        /// Rename the library.
        /// </summary>
        /// <param name="oldLibName">Old library name.</param>
        /// <param name="newLibName">New library name.</param>
        /// <param name="workInProgress">UOW created.</param>
        public void RenameLibrary(string oldLibName, string newLibName, WorkInProgress workInProgress)
        {
            // Only direct model children are updated, each for four kinds of reference: submodel
            // model types and fluid, curve and model type parameters; nested libraries are not
            // walked.
            foreach (ISimObject child in this.children.Values)
            {
                if (child is LmModelBase model)
                {
                    model.RenameSubmodelModelType(oldLibName, newLibName, workInProgress);
                    model.RenameFluidTypeParameter(oldLibName, newLibName, workInProgress);
                    model.RenameCurveTypeParameter(oldLibName, newLibName, workInProgress);
                    model.RenameModelTypeParameter(oldLibName, newLibName, workInProgress);
                }
            }
        }

        /// <summary>
        /// Get model type update from children.
        /// </summary>
        /// <param name="workInProgress">UOW created.</param>
        public void GetModelTypeUpdateFromChildren(WorkInProgress workInProgress)
        {
            foreach (ISimObject child in this.children.Values)
            {
                if (child is LmModelBase model)
                {
                    model.GetModelTypeUpdate(workInProgress);
                }
            }
        }

        /// <summary>
        /// Updates help.
        /// </summary>
        public void UpdateHelp(UnitOfWorkMsg work, WorkInProgress updates)
        {
            // Help is queued only when a Library dirty item flags HelpLoaded and this library's
            // help has already been created; checking HelpExists does not create it.
            if (work.DirtyItems?.Any((item) => HelpItemExists(item) && item.ItemType == "Library") == true && this.HelpExists)
            {
                updates.AddDirtyItem(this.HelpInstance as ISimObject);
            }
        }

        /// <summary>
        /// Prepare for deletion so that tooling to prevent recompiling can be done.
        /// </summary>
        public override void PreDelete()
        {
            base.PreDelete();

            // Children are prepared for deletion before the dictionary is cleared, leaving the
            // library with no children afterwards.
            foreach (ISimObject item in this.children.Values)
            {
                item.PreDelete();
            }
            this.children.Clear();
        }

        /// <summary>
        /// Gets whether the help instance exists.
        /// </summary>
        /// <value>
        /// Whether the help instance exists.
        /// </value>
        public bool HelpExists
        {
            get
            {
                // IsValueCreated does not force creation, so this stays false until HelpInstance
                // is first read.
                return this.help.IsValueCreated;
            }
        }

        /// <summary>
        /// Gets the help instance.
        /// </summary>
        /// <value>
        /// The help instance.
        /// </value>
        public IHelp HelpInstance
        {
            get
            {
                // Reading Value creates the help on first access, after which HelpExists returns
                // true.
                return this.help.Value;
            }
        }

        /// <summary>
        /// Set by the constructors from the running product version or from the source library.
        /// </summary>
        public string Version { get; set; }

        public void Dispose()
        {
            // Only children that implement IDisposable are disposed; unlike PreDelete, the
            // dictionary is not cleared.
            foreach (var child in children.Values)
            {
                (child as IDisposable)?.Dispose();
            }
        }
    }
}
