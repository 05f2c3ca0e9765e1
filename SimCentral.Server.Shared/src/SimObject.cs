/*
 * SimObject is the base of a tree of named items, each linked to its owner. The constructor walks
 * the owner links to find the root and takes an id from one process-wide counter. It also
 * registers the item in a key dictionary that the root creates and its descendants reuse, so
 * lookups by handle or name search the whole tree. Names and descriptions have non-XML characters
 * stripped. A rename clears the cached primary key and, for most item types, flags the root for
 * solve and analyze. Dotted full names are cached in NameCache structs that one static
 * NameCacheControl can invalidate. Revision changes are pushed up the owner chain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService;
using SimCentral.Server.Repository.Interfaces;
using System.Text;
using System.Runtime.Serialization;
using System.Xml;
using System.Threading;
using Utilities = Ixvoto.Utilities.Utilities;
namespace SimCentral.Server.Shared
{
    /// <summary>
    /// This is the object at the root of the dynamic model object hierarchy
    /// </summary>
    [DebuggerDisplay("{Name} {ItemType} {Owner.Name}")]
    public abstract class SimObject : ISimObject
    {
        /// <summary>
        /// One counter for every SimObject in the process. It is only changed through
        /// Interlocked.Increment, so ids stay distinct when items are built on several threads.
        /// </summary>
        [NonSerialized]
        private static long objectCount;

        /// <summary>
        /// Created by the first AddErrorMessage call, so ErrorHistory stays null until a message
        /// arrives.
        /// </summary>
        private StringBuilder errorMessages;

        /// <summary>
        /// The root's dictionary, shared by every item built under that root. It is readonly, so
        /// clearing Owner later does not move the item to another dictionary.
        /// </summary>
        [NonSerialized]
        private readonly KeyDictionary primaryKeyDictionary;
        /// <summary>
        /// Set once in the constructor and again when deserializing. ObjectId and ObjectKey both
        /// return it.
        /// </summary>
        [NonSerialized]
        private long objectId;

        private string name;
        private string description;

        private string conditionName;


        /// <summary>
        /// These are mutable structs held as fields, so HandleReset and the Name assignment change
        /// the stored copy in place. Reading them through a non-ref property would change only a
        /// temporary copy.
        /// </summary>
        private NameCache originalFullNameCache;
        private NameCache originalSubmodelFullNameCache;
        /// <summary>
        /// Null means the key must be rebuilt from the owner chain. ClearPrimaryKeyCache and the
        /// base ProcessRename reset it.
        /// </summary>
        protected PrimaryKey primaryKeyCache;
        private int revision;
        /// <summary>
        /// One control for the whole process. It is reached by reference through
        /// SimNameCacheControl, so changes to Enabled or Revision are seen by every cache on its
        /// next read.
        /// </summary>
        private static NameCacheControl nameCacheControl;

        public abstract ISimObject CopyItem(ISimObject parent, string newName);

        public class NameChangeEventArgs : EventArgs
        {
            /// <summary>
            /// Gets or sets the name of the original.
            /// </summary>
            /// <value>The name of the original.</value>
            public string OriginalName { get; set; }
        }

        /// <summary>
        /// The values come in three blocks: real item types, then aliases that reuse an earlier
        /// type's number, then attribute flags from 1024 up. An alias equals its target; for
        /// example, ItemTypes.Submodel == ItemTypes.Model. So a switch can list only one of the
        /// two, and code keyed on the number treats them as one type.
        /// </summary>
        public enum ItemTypes
        {
            Equation,
            Condition,
            Connection,
            Connector,
            External,
            ExternalDllInterface,
            Filter,
            FluidComponent,
            FluidDataValue,
            FluidType,
            GraphicalObject,
            History,
            Library,
            Model,
            Parameter,
            Port,
            Shape,
            Simulation,
            SimulationSlate,
            Scenario,
            ScenarioCommand,
            Slate,
            Snapshot,
            Trend,
            TrendAxis,
            TrendReference,
            TrendTimeSeries,
            UomSlate,
            UserRole,
            Variable,
            VariableReference,
            CurveType,
            CurveTypeVariable,
            CurveTypeTable,
            CurveTypeCurveSet,
            CutSetType,
            CutSetTypeTemperature,
            AssayType,
            DistillationTemperature,
            DistillationGravity,
            DistillationMolecularWeight,
            CustomMessage,
            ConnectionModel,
            Profile,
            ProfileReference,
            Optimization,
            OptimizationSet,
            OptimizationVariableData,
            ProfileItem,
            VariableItem,
            XVariableItem,
            Table,
            ExternalDataManager,
            TagCollection,
            TagMapping,
            Group,
            ElevatedReference,
            GlobalVarsContainer,
            HeatCurve,
            BVLEDiagram,
            TernaryPhaseDiagram,
            Flowsheet,
            GraphicalFlowsheet,
            Log,
            ObveRo,
            PhaseEnvelope,
            CaseStudy,
            CaseStudyVariableParameterData,
            Blend,
            BlendAssay,
            PrintInfo,
            // Item types the server's parts name that the list above lacks.
            CaseStudyManager,
            ExternalObject,
            DataHistoryPointItem,
            EnumValue,
            ExtensionContainer,
            GraphicalConnection,
            GraphicalPlotVar,
            ImportedModel,
            IntegratorSystem,
            ModelInstance,
            ModelReference,
            ModelDescriptorCollection,
            ParameterCollection,
            ParameterChild,
            VariableChild,
            TotalizedVariable,
            PortSimBlock,
            PIDMeasured,
            PIDSetpoint,
            // Other names the server's parts use for the item types above.
            ConditionInstance = Condition,
            ConditionTemplate = Condition,
            AbstractCondition = Condition,
            Component = FluidComponent,
            FluidTypeTemplate = FluidType,
            ExternalDLL = ExternalDllInterface,
            ExternalObjects = ExternalDllInterface,
            Curve = CurveType,
            CurveSet = CurveTypeCurveSet,
            CurveTable = CurveTypeTable,
            LibraryData = CurveTypeTable,
            CustomMessageType = CustomMessage,
            DISTILLATIONGRAVITY = DistillationGravity,
            DISTILLATIONMOLECULARWEIGHT = DistillationMolecularWeight,
            DISTILLATIONTEMPERATURE = DistillationTemperature,
            Graphical = GraphicalObject,
            GraphicalShape = Shape,
            GraphicalObjectVariableRef = VariableReference,
            VariableReferenceItem = VariableReference,
            // The save (079's ModelImportExportMethods.AssembleVariableReferences) takes a flowsheet's variable
            // references by this name.
            Distillate = VariableReference,
            HistoryConfiguration = History,
            ISimulation = Simulation,
            Models = Model,
            ModelBase = Model,
            Submodel = Model,
            ParameterInstance = Parameter,
            EngineeringParameter = Parameter,
            VariableInstance = Variable,
            EngineeringVariable = Variable,
            VariableConnection = Connection,
            PortConnector = Connector,
            PlotAxis = TrendAxis,
            TrendNew = Trend,
            TrendItem = TrendReference,
            ProfileVariableItem = VariableItem,
            VariableProfileItem = VariableItem,
            Reference = OptimizationVariableData,
            OptimizationManagerGroup = Optimization,
            SolnAware = Log,
            StandardSlate = UomSlate,
            TagCollectionManager = TagCollection,
            TagCollections = TagCollection,
            CaseStudyData = CaseStudy,
            ltTable = Table,
            ConnectionModelConfiguration = ConnectionModel,
            CanvasGraphicalObject = GraphicalFlowsheet,

            // Attributes some constructors combine with |. They count on from 1024, so any
            // combination of them stays at 1024 or above and never reads as an item type.
            IsCopyable = 1024,
            IsEnableable,
            IsReplaceable,
            IsValidatable,
            IsPersisted,
            CanCatApp,
            CanCutPaste,
            Cloneable,
            Configurable,
            Task,
            Editable,
            Exportable,
            Locked,
            Named,
            NamedItem,
            AttributeCollection,
            UserFunctionCollection,
            ReferenceObject,
            ElevatedObject,
            Stream,
            MixedPhasePropertiesContainer,
            AssayPropertiesContainer,
            ThermoDiagram,
            BvleThermoDiagram,
            CompositionalPlot,
            Global,
            Lmalc,
        }

        public static ICommunication SessionService { get; set; }

        /// <summary>
        /// The order of steps matters. Owner is assigned before FindTopObject, which walks Owner.
        /// Revision is set while Owner is still null, so the Revision setter does not bump any
        /// ancestor during construction.
        /// </summary>
        protected SimObject(ISimObject owner, string name, ItemTypes type)
        {
            Utilities.Extensions.ThrowIfStringNullOrEmptyArgument(name, nameof(name), "Model Name can't be empty");
            ItemType = type;
            Revision = 1;
            // This stays int.MaxValue unless the copying constructor overwrites it with a source's
            // revision.
            SourceRevision = int.MaxValue;
            Owner = owner;
            this.name = SanitizeString(name);
            // FindTopObject returns this object when there is no owner, so a new root is its own
            // TopObject.
            TopObject = FindTopObject(this);
            // For a SimObject root, TopObject.GetNextObjectCount increments the same static
            // counter, so ids rise across all trees. In a fresh process the first item gets 1.
            objectId = TopObject == null ? GetNextObjectCount() : TopObject.GetNextObjectCount();
            // The dictionary is created only by a root. Every other item takes the root's
            // dictionary.
            primaryKeyDictionary = (TopObject == null || TopObject == this) ? new KeyDictionary(this) : TopObject.PrimaryKeyDictionary;
            // Registration happens in the base constructor, before any derived constructor body
            // has run.
            primaryKeyDictionary?.Add(this);
        }

        /// <summary>
        /// Returns the value after the increment. For example, a counter at 41 gives 42.
        /// </summary>
        public long GetNextObjectCount()
        {
            return Interlocked.Increment(ref objectCount);
        }

        /// <summary>
        /// The chained constructor first gives the copy a fresh id and registers it. The body then
        /// checks the source and copies the source's descriptive data and identity.
        /// </summary>
        protected SimObject(ISimObject owner, string newName, ISimObject source, ItemTypes itemType)
            : this(owner, newName, itemType)
        {
            if (source == null) throw new ArgumentNullException(nameof(source), @"Source is null");
            if (!IsSourceTheTemplateOfDestination(source.ItemType, itemType)) throw new ArgumentException(StringUtilities.FormatWith("source.ItemType ({0}) does not match itemType ({1})", source.ItemType, itemType));

            Description = source.Description;
            // Owner is set by now, so this assignment also adds one to each ancestor's revision
            // through the Revision setter.
            Revision = source.Revision;
            // These three values record which item and revision the copy came from.
            // SourceRevisionOutOfDate compares against them later.
            SourceObjectId = source.ObjectId;
            SourceNameKey = source.PrimaryKey;
            SourceRevision = source.Revision;
            conditionName = source.ConditionName;
            SequenceId = source.SequenceId;
        }



        /// <summary>
        /// Returns true only when the two values are equal. Aliases such as ConditionTemplate and
        /// ConditionInstance carry Condition's value, so they match Condition here.
        /// </summary>
        protected static bool IsSourceTheTemplateOfDestination(ItemTypes source, ItemTypes destination)
        {
            return source == destination || source == ItemTypes.Condition && destination == ItemTypes.Condition;
        }

        /// <summary>
        /// An item is in the Lib namespace when its root reports a library namespace, and in Sim
        /// otherwise.
        /// </summary>
        public NamespaceKey.KeyNamespace KeyNamespace { get { return !IsTopObjectLibraryNameSpace ? NamespaceKey.KeyNamespace.Sim : NamespaceKey.KeyNamespace.Lib; } }

        public bool IsTopObjectLibraryNameSpace { get { return TopObject.IsLibraryNameSpace; } }


        /// <summary>
        /// The base says false. A root type overrides this to put its whole tree in the Lib
        /// namespace.
        /// </summary>
        public virtual bool IsLibraryNameSpace { get { return false; } }

        public virtual string Description
        {
            get
            {
                return description;
            }
            set
            {
                // Non-XML characters are dropped on the way in, so the stored text can be written
                // to XML.
                description = SanitizeString(value);
            }
        }

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public ItemTypes ItemType
        {
            get;
            private set;
        }

        /// <summary>
        /// The name an item type goes under on the wire and in files: its first-declared name, never
        /// an alias declared after it (Enum.GetName and ToString may print any name of the value);
        /// null for a value with no name, as Enum.GetName gives.
        /// </summary>
        public static string ItemTypeName(ItemTypes itemType) => Enum.IsDefined(typeof(ItemTypes), itemType) ? Ixvoto.Utilities.EnumNames.ToDeclaredName(itemType) : null;

        /// <summary>
        /// Maps the item type to a fixed string. Aliases resolve to their target, so Submodel gives
        /// "Model". Types the switch does not list give null, such as CaseStudyManager,
        /// ItemTypes.Model or any attribute flag. HasItemTypeMismatch compares against this value.
        /// </summary>
        public string ItemTypeString
        {
            get
            {
                string itemtype = null;

                switch (ItemType)
                {
                    case ItemTypes.Equation:
                        itemtype = "Equation";
                        break;

                    case ItemTypes.Variable:
                        itemtype = "Variable";
                        break;

                    case ItemTypes.Parameter:
                        itemtype = "Parameter";
                        break;

                    case ItemTypes.Model:
                        itemtype = "Model";
                        break;

                    case ItemTypes.Port:
                        itemtype = "Port";
                        break;

                    case ItemTypes.VariableReference:
                        itemtype = "VariableReference";
                        break;

                    case ItemTypes.Condition:
                        itemtype = "Condition";
                        break;

                    case ItemTypes.Connection:
                        itemtype = "Connection";
                        break;

                    case ItemTypes.Connector:
                        itemtype = "Connector";
                        break;

                    case ItemTypes.External:
                        itemtype = "External";
                        break;

                    case ItemTypes.ExternalDllInterface:
                        itemtype = "ExternalDllInterface";
                        break;

                    case ItemTypes.CurveType:
                        itemtype = "CurveType";
                        break;

                    case ItemTypes.CurveTypeVariable:
                        itemtype = "CurveTypeVariable";
                        break;

                    case ItemTypes.CurveTypeCurveSet:
                        itemtype = "CurveTypeCurveSet";
                        break;

                    case ItemTypes.CurveTypeTable:
                        itemtype = "CurveTypeTable";
                        break;

                    case ItemTypes.CutSetType:
                        itemtype = "CutSetType";
                        break;

                    case ItemTypes.AssayType:
                        itemtype = "AssayType";
                        break;

                    case ItemTypes.CutSetTypeTemperature:
                        itemtype = "CutSetTypeTemperature";
                        break;
                    case ItemTypes.DistillationTemperature:
                        itemtype = "DistillationTemperature";
                        break;
                    case ItemTypes.DistillationGravity:
                        itemtype = "DistillationGravity";
                        break;
                    case ItemTypes.DistillationMolecularWeight:
                        itemtype = "DistillationMolecularWeight";
                        break;

                    case ItemTypes.Filter:
                        itemtype = "Filter";
                        break;

                    case ItemTypes.FluidComponent:
                        itemtype = "FluidComponent";
                        break;

                    case ItemTypes.FluidDataValue:
                        itemtype = "FluidDataValue";
                        break;

                    case ItemTypes.FluidType:
                        itemtype = "FluidType";
                        break;

                    case ItemTypes.GraphicalObject:
                        itemtype = "GraphicalObject";
                        break;

                    case ItemTypes.History:
                        itemtype = "History";
                        break;

                    case ItemTypes.Library:
                        itemtype = "Library";
                        break;

                    case ItemTypes.Shape:
                        itemtype = "Shape";
                        break;

                    case ItemTypes.Simulation:
                        itemtype = "Simulation";
                        break;

                    case ItemTypes.SimulationSlate:
                        itemtype = "SimulationSlate";
                        break;

                    case ItemTypes.Scenario:
                        itemtype = "Scenario";
                        break;

                    case ItemTypes.ScenarioCommand:
                        itemtype = "ScenarioCommand";
                        break;
                    case ItemTypes.Slate:
                        itemtype = "Slate";
                        break;
                    case ItemTypes.Snapshot:
                        itemtype = "Snapshot";
                        break;

                    case ItemTypes.Trend:
                        itemtype = "Trend";
                        break;

                    case ItemTypes.TrendAxis:
                        itemtype = "TrendAxis";
                        break;

                    case ItemTypes.TrendReference:
                        itemtype = "TrendReference";
                        break;

                    case ItemTypes.TrendTimeSeries:
                        itemtype = "TrendTimeSeries";
                        break;

                    case ItemTypes.UomSlate:
                        itemtype = "UomSlate";
                        break;

                    case ItemTypes.UserRole:
                        itemtype = "UserRole";
                        break;

                    case ItemTypes.CustomMessage:
                        itemtype = "CustomMessage";
                        break;

                    case ItemTypes.ConnectionModel:
                        itemtype = "ConnectionModel";
                        break;
                    case ItemTypes.ProfileReference:
                        itemtype = "ProfileReference";
                        break;
                    case ItemTypes.Profile:
                        itemtype = "Profile";
                        break;
                    case ItemTypes.ProfileItem:
                        itemtype = "ProfileItem";
                        break;
                    case ItemTypes.VariableItem:
                        itemtype = "VariableItem";
                        break;
                    case ItemTypes.OptimizationSet:
                        itemtype = "OptimizationSet";
                        break;
                    case ItemTypes.OptimizationVariableData:
                        itemtype = "OptimizationVariableData";
                        break;
                    case ItemTypes.Table:
                        itemtype = "Table";
                        break;
                    case ItemTypes.TagCollection:
                        itemtype = "TagCollection";
                        break;
                    case ItemTypes.TagMapping:
                        itemtype = "TagMapping";
                        break;
                    case ItemTypes.Group:
                        itemtype = "Group";
                        break;
                    case ItemTypes.ElevatedReference:
                        itemtype = "ElevatedReference";
                        break;
                    case ItemTypes.HeatCurve:
                        itemtype = "HeatCurve";
                        break;
                    case ItemTypes.PhaseEnvelope:
                        itemtype = "PhaseEnvelope";
                        break;
                   
                    case ItemTypes.BVLEDiagram:
                        itemtype = "BVLEDiagram";
                        break;
                    case ItemTypes.TernaryPhaseDiagram:
                        itemtype = "TernaryPhaseDiagram";
                        break;
                    case ItemTypes.GraphicalFlowsheet:
                        itemtype = "GraphicalFlowsheet";
                        break;
                    case ItemTypes.Log:
                        itemtype = "Log";
                        break;
                    case ItemTypes.ObveRo:
                        itemtype = "ObveRo";
                        break;
                    case ItemTypes.CaseStudy:
                        itemtype = "CaseStudy";
                        break;
                    case ItemTypes.CaseStudyVariableParameterData:
                        itemtype = "CaseStudyVariableParameterData";
                        break;
                    case ItemTypes.Blend:
                        itemtype = "Blend";
                        break;
                    case ItemTypes.BlendAssay:
                        itemtype = "BlendAssay";
                        break;
                    case ItemTypes.PrintInfo:
                        itemtype = "PrintInfo";
                        break;
                    case ItemTypes.Flowsheet:
                    case ItemTypes.Optimization:
                    case ItemTypes.XVariableItem:
                    case ItemTypes.ExternalDataManager:
                    case ItemTypes.GlobalVarsContainer:
                        // These types get their declared enum name through ItemTypeName instead of
                        // a literal. For example, XVariableItem gives "XVariableItem".
                        itemtype = ItemTypeName(ItemType);
                        break;
                }
                return itemtype;
            }
        }

        public virtual string ConditionName
        {
            get
            {
                return conditionName;
            }
            set
            {
                conditionName = value;
            }
        }

        public virtual bool AllowDuplicates { get { return false; } }

        public virtual bool IsReplaceable { get { return false; } }

        /// <summary>
        /// A constant: every SimObject reports false.
        /// </summary>
        public bool SystemGenerated
        {
            get { return false; }
        }

        ///<summary>
        ///This is the objectId.  It is used to find and link objects within a hierarchy.
        ///</summary>
        public long ObjectId
        {
            get { return objectId; }
        }

        public long ObjectKey
        {
            get
            {
                return objectId;
            }
        }


        /// <summary>
        /// The setter stores the sanitized name and then runs the rename hooks.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                // This compares the raw incoming value with the stored, already-sanitized name. A
                // value that differs only by characters SanitizeString strips still runs the
                // rename steps.
                if (name == value)
                    return;
                string originalName = name;
                name = SanitizeString(value);

                // Renaming a Trend or TrendReference does not flag the root. Any other type flags
                // solve, analyze and flowsheet-equation validation.
                switch(ItemType)
                {

                    case ItemTypes.Trend:
                        break;

                    case ItemTypes.TrendReference:
                        break;

                    default:
                        SetNeedsSolveAnalyzeForTopObject(true, true, true);
                        break;
                }

                // The name is updated before the hooks run, so overrides see the new name, and
                // ProcessNameChange gets the old one. The base ProcessRename clears only this
                // item's primary key cache.
                ProcessRename(this);
                ProcessNameChange(originalName);
            }
        }

        /// <summary>
        /// Forwards to the root. The base SetNeedsSolveAnalyze does nothing, so any effect comes
        /// from the root type's override.
        /// </summary>
        public void SetNeedsSolveAnalyzeForTopObject(bool solveRequired = true, bool analyzeRequired = true, bool validateFlowsheetEquationsRequired = true)
        {
            TopObject?.SetNeedsSolveAnalyze(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        /// <summary>
        /// Pushes names from this item up to the root, then pops them so the root comes first, with
        /// dots placed only between names. For example, root "sim", owner "fs" and this item "v1"
        /// give "sim.fs.v1". The do-while always includes this item's own name.
        /// </summary>
        private string GetOriginalFullName()
        {
            var names = new Stack<string>();
            ISimObject item = this;
            do
            {
                names.Push(item.Name);
                item = item.Owner;
            } while (item != null);
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var result = pooledStringBuilder.Builder;
            while (true)
            {
                var subItemName = names.Pop();
                result.Append(subItemName);
                if (names.Count == 0)
                    break;
                result.Append('.');
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// The dotted path from the root, cached per item.
        /// </summary>
        public string OriginalFullName
        {
            get
            {
                // With this diagnostic flag on, the cache is bypassed and the name is built by
                // recursing through the owners' OriginalFullName.
                if (LogUtilities.DiagCodeOptimizationOff2.IsDiagnosticFlagsOn)
                {
                    var myName = Name;
                    if (Owner != null)
                        return string.Join(".", Owner.OriginalFullName, myName);

                    return myName;
                }
                // A cached name survives renames. It is dropped only when the control's Revision
                // differs from the one stored with it, or when caching is disabled, which clears
                // it on every read.
                originalFullNameCache.HandleReset(in SimNameCacheControl);
                return originalFullNameCache.Name ?? (originalFullNameCache.Name = GetOriginalFullName());
            }
        }

        /// <summary>
        /// The base getter returns the plain name, and the setter always throws. Only overriding
        /// types accept a value.
        /// </summary>
        public virtual string OriginalSubmodelLastName
        {
            get
            {
                return name;
            }
            set
            {
                throw new ArgumentException(StringUtilities.FormatWith("You may only set the OriginalSubmodelLastName of models {0}.", value));
            }
        }

        /// <summary>
        /// Builds the dotted path the same way as GetOriginalFullName but fills the separate
        /// submodel cache. Overrides of OriginalSubmodelFullName can use a different rule.
        /// </summary>
        private string GetOriginalSubmodelFullName()
        {
            var names = new Stack<string>();
            ISimObject item = this;
            do
            {
                names.Push(item.Name);
                item = item.Owner;
            } while (item != null);
            var pooledStringBuilder = PooledStringBuilder.GetInstance();
            var result = pooledStringBuilder.Builder;
            while (true)
            {
                var subItemName = names.Pop();
                result.Append(subItemName);
                if (names.Count == 0)
                    break;
                result.Append('.');
            }
            return pooledStringBuilder.ToStringAndFree();
        }

        /// <summary>
        /// Returns the field by reference so derived types can reset and fill the real cache rather
        /// than a copy.
        /// </summary>
        protected ref NameCache OriginalSubmodelFullNameCache => ref originalSubmodelFullNameCache;

        /// <summary>
        /// Same caching rules as OriginalFullName, but on its own cache field.
        /// </summary>
        public virtual string OriginalSubmodelFullName
        {
            get
            {
                if (LogUtilities.DiagCodeOptimizationOff2.IsDiagnosticFlagsOn)
                {
                    var myName = Name;
                    if (Owner == null)
                        return myName;

                    return string.Join(".", Owner.OriginalSubmodelFullName, myName);
                }
                OriginalSubmodelFullNameCache.HandleReset(in SimNameCacheControl);
                return OriginalSubmodelFullNameCache.Name ?? (OriginalSubmodelFullNameCache.Name = GetOriginalSubmodelFullName());
            }
        }
        /// <summary>
        /// This field is designed be associated with <see cref="SourceRevision"/>.
        /// It is primarily used for recovering <see cref="ModelItem"/> 
        /// that have had their SequenceId and/or their name changed.
        /// This tends to occur when using the clipboard Paste command.
        /// </summary>
        public long SourceObjectId
        { get; set; }


        /// <summary>
        /// The source's primary key at copy time. SourceRevisionOutOfDate compares it with Equals
        /// against the source's current key.
        /// </summary>
        public NameKey SourceNameKey
        { get; set; }

        /// <summary>
        /// This field is designed be associated with <see cref="SourceNameKey"/>.
        /// It is primarily used for recovering <see cref="ModelItem"/> 
        /// that have had their <see cref="Revision"/> changed and that may also
        /// been moved in the list, but whose OID and name have not changed.
        /// </summary>
        public int SourceRevision
        { get; set; }

        /// <summary>
        /// Null when no message has been added. Otherwise it holds each message followed by '\n'.
        /// </summary>
        public string ErrorHistory
        {
            get
            {
                return errorMessages?.ToString();
            }
        }



        public ISimObject Owner { get; private set; }
        /// <summary>
        /// Reads Owner.ObjectId directly, so it throws NullReferenceException on a root or after
        /// ClearReference.
        /// </summary>
        public long OwnerObjectKey
        {
            get { return Owner.ObjectId; }
        }


        public void ClearPrimaryKeyCache()
        {
            primaryKeyCache = null;
        }

        /// <summary>
        /// Walks from this item to the root, inserting each name at the front, so the parts run
        /// root first. For example, sim, fs, v1 give ["sim","fs","v1"]. The result is cached until
        /// ClearPrimaryKeyCache or ProcessRename runs on this item, even if an ancestor is renamed.
        /// </summary>
        public virtual PrimaryKey PrimaryKey
        {
            get
            {
                if (primaryKeyCache != null) return primaryKeyCache;
                var keyNamespace = IsTopObjectLibraryNameSpace ? NamespaceKey.KeyNamespace.Lib : NamespaceKey.KeyNamespace.Sim;
                var list = new List<string>();
                for (ISimObject item = this; item != null; item = item.Owner)
                {
                    list.Insert(0, item.Name);
                }
                var retVal = new PrimaryKey(keyNamespace, list.ToArray());
                primaryKeyCache = retVal;
                return retVal;
            }
        }



        ///<summary>
        ///This is the revision of the property domains being used in this model
        ///</summary>
        public int Revision
        {
            get
            {
                return revision;
            }
            set
            {
                revision = value;
                //Any time a derived class has a Revision change, it hangs a property on its Owner to let her know
                if (Owner != null && TopObject != null)
                {
                    // Owner.Revision++ runs the owner's setter, which bumps its own owner in turn.
                    // One change on v1 under fs under sim therefore adds one to both fs and sim
                    // when they are SimObjects.
                    Owner.Revision++;
                }
            }
        }

        /// <summary>
        /// Used to link objects within a simulation, which points at a model
        /// </summary>
        public ISimObject TopObject { get; }

        /// <summary>
        /// Follows Owner links until one is null, and returns that last item.
        /// </summary>
        private static ISimObject FindTopObject(ISimObject retval)
        {
            while (retval.Owner != null)
                retval = retval.Owner;
            return retval;
        }

        public KeyDictionary PrimaryKeyDictionary
        {
            get { return primaryKeyDictionary; }
        }

        /// <summary>
        /// You may set this, however it is normally used to keep objects arranged alphabetically in a drop down list.
        /// 
        /// This parameter is used as a target for the sequenceId on PasteFlowsheetChangeFromClipboard command.
        /// </summary>
        public virtual int SequenceId { get; set; }

        /// <summary>
        /// Used on a paste operation if not all of the templates needed by items being pasted are found to present in the
        /// model object.
        /// </summary>
        /// <returns></returns>
        public virtual bool HasTemplateError { get { return false; } }


        /// <summary>
        /// Detaches only the Owner link. TopObject is get-only, and it, the shared dictionary and
        /// the cached names keep their values.
        /// </summary>
        public void ClearReference()
        {
            Owner = null;
        }

        /// <summary>
        /// Adds an error message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void AddErrorMessage(string message)
        {
            // Each message is appended with a trailing newline. Adding "a" and then "b" leaves
            // "a\nb\n".
            if (errorMessages == null)
                errorMessages = new StringBuilder(message);
            else
                errorMessages.Append(message);
            errorMessages.Append('\n');
        }


        /// <summary>
        /// Returns false when there is no root. Otherwise it returns the root's StopIntegrating,
        /// which is false unless the root type overrides it.
        /// </summary>
        public bool StopIntegratingTopObject()
        {
            return TopObject != null && TopObject.StopIntegrating();
        }


        #region Abstact/Virtual Members to quiet GetType() stuff.

        /// <summary>
        /// This is so casting is not required.  I'd rather not do this
        /// because it isn't really serialized,
        /// but it doesn't seem to get serialized anyway
        /// </summary>
        /// <returns></returns>
        public virtual bool StopIntegrating()
        {
            return false;
        }

        /// <summary>
        /// Registers this item with the work. The base AddDirtySimObject ignores what is handed to
        /// it.
        /// </summary>
        public virtual void AddDirtyChild(WorkInProgress work)
        {
            work.AddDirtySimObject(this);
        }

        public virtual void AddDirtySimObject(ISimObject item, WorkInProgress work)
        {
        }



        /// <summary>
        /// The base dispatches to VisitSimObject. Derived types can override to reach a more
        /// specific visitor method.
        /// </summary>
        public virtual void Accept(ISimObjectBaseVisitor visitor)
        {
            visitor.VisitSimObject(this);
        }


        /// <summary>
        /// The name is right-aligned in 8 columns, followed by the id as at least four hex digits.
        /// For example, "v1" with id 26 and type Equation gives "      v1 0x001A Equation".
        /// </summary>
        public override string ToString()
        {
            string hex = objectId.ToString("X4", CultureInfo.InvariantCulture);
            return StringUtilities.FormatWith("{0,8} {1}{2} {3}", Name, "0x", hex, ItemType);
        }

        #endregion

        /// <summary>
        /// Does nothing in the base class. Roots override it to record the flags passed down by
        /// SetNeedsSolveAnalyzeForTopObject.
        /// </summary>
        public virtual void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {

        }

        public static string SanitizeString(string text)
        {
            if (text == null) return null;

            if (text.Any(c => !XmlConvert.IsXmlChar(c)))
            {
                var sb = new StringBuilder();
                foreach (var c in text)
                {
                    if (XmlConvert.IsXmlChar(c))
                        sb.Append(c);
                }
                return sb.ToString();
            }
            return text;
        }

        /// <summary>
        /// Return true if simObject is null or any of the SourceObjectId, SourceRevision and SourceNameKey differs from simObject
        /// </summary>
        /// <param name="simObject"></param>
        /// <returns></returns>
        public bool SourceRevisionOutOfDate(ISimObject simObject)
        {
            // An item never built from a source keeps SourceRevision at int.MaxValue, so it reads
            // as out of date against any item whose revision is lower.
            return simObject == null || SourceObjectId != simObject.ObjectId || SourceRevision != simObject.Revision || !Equals(SourceNameKey, simObject.PrimaryKey);
        }

        /// <summary>
        /// A mismatch is recorded in the error history and the log. It does not throw or change
        /// Revision.
        /// </summary>
        public void CheckVersionNumbers(int version)
        {
            if (version != Revision)
            {
                string output = StringUtilities.FormatWith("Item version mismatch: Message is {0} and server version is {1}", version, Revision);
                AddErrorMessage(output);
                LogUtilities.WriteLine(output);
            }
        }


        /// <summary>
        /// The argument is ignored; this returns this item's own name.
        /// </summary>
        public string GetName(ISimObject o)
        {
            return Name;
        }


        /// <summary>
        /// The search starts at o's owner, so an item is not its own ancestor. A null o gives
        /// false.
        /// </summary>
        public bool IsAncestorOf(ISimObject o)
        {
            ISimObject parent = o?.Owner;
            while (parent != null) // until top
            {
                if (parent == this)
                {
                    return true;
                }
                parent = parent.Owner;
            }
            return false;
        }
        /// <summary>
        /// Searches the dictionary shared by the whole tree, so the handle can belong to any item
        /// under the same root, not only to a direct child. Returns null when the handle is not
        /// there.
        /// </summary>
        public ISimObject GetChildByHandle(long handle)
        {
            ISimObject returnValue;
            if (!PrimaryKeyDictionary.TryGetValueFromHandle(handle, out returnValue)) return null;
            return returnValue;
        }

        /// <summary>
        /// In the base class, lookups by name find nothing. The non-Try methods throw
        /// KeyNotFoundException naming this item's full key, and the Try methods return false with
        /// a null result.
        /// </summary>
        public virtual List<ISimObject> GetChildrenByName(string childName)
        {
            throw new KeyNotFoundException(StringUtilities.FormatWith("The SimObject: '{0}' was not found in the SimObject '{1}'", childName, PrimaryKey.FullName));
        }


        public virtual ISimObject GetChildByName(string childName)
        {
            throw new KeyNotFoundException(StringUtilities.FormatWith("The SimObject: '{0}' was not found in the SimObject '{1}'", childName, PrimaryKey.FullName));
        }


        /// <summary>
        /// Unless overridden, a submodel-name lookup is the same as a plain name lookup.
        /// </summary>
        public virtual ISimObject GetChildBySubmodelName(string childName)
        {
            return GetChildByName(childName);
        }

        public virtual bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            return TryGetChildByName(childName, out child);
        }

        public virtual bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            children = null;
            return false;
        }


        public virtual bool TryGetChildByName(string childName, out ISimObject child)
        {
            child = null;
            return false;
        }


        [OnDeserializing]
        void SetValuesOnDeserializing(StreamingContext context)
        {
            // The id is not stored with the object, so a deserialized item takes a new one from
            // the same counter.
            objectId = Interlocked.Increment(ref objectCount);
        }

        public virtual void PreDelete()
        {
        }


        /// <summary>
        /// The base class only drops its own cached key. The originator is available to overrides
        /// that pass the rename on.
        /// </summary>
        public virtual void ProcessRename(ISimObject originator)
        {
            primaryKeyCache = null;
        }


        public virtual void ProcessNameChange(string oldName)
        {

        }


        /// <summary>
        /// Collects ids from this item up to the root. Stack.ToArray lists them in pop order, root
        /// first, so ids 1 (root), 5 (owner) and 9 (this) give [1, 5, 9].
        /// </summary>
        public long[] FindOwners()
        {
            ISimObject simObject = this;
            var stack = new Stack<long>();
            do
            {
                stack.Push(simObject.ObjectId);
                simObject = simObject.Owner;
            } while (simObject != null);
            return stack.ToArray();
        }


        public string GetName()
        {
            return Name;
        }

        public virtual bool RemoveReference(string referenceName)
        {
            return false;
        }

        public T GetDescendent<T>(string path) where T : class, ISimObject
        {
            // The lookup key combines this item's key with the relative path and is searched in
            // the tree's shared dictionary. The cast yields null when the item found is not a T.
            var x = new PrimaryKey(PrimaryKey, path);
            ISimObject value;
            PrimaryKeyDictionary.TryGetValueFromName(x, out value);
            return value as T;
        }

        public virtual bool HasItemTypeMismatch(string inputItemType)
        {
            // An ordinal, case-sensitive comparison. Types whose ItemTypeString is null mismatch
            // every non-null input.
            return inputItemType != ItemTypeString;
        }

        /// <summary>
        /// Returns the static control by reference, so callers can change Enabled or Revision in
        /// place for all caches in the process.
        /// </summary>
        public static ref NameCacheControl SimNameCacheControl => ref nameCacheControl;


    }

    /// <summary>
    /// Holds a cached name together with the control revision it was cached under.
    /// </summary>
    public struct NameCache
    {
        public int Revision;
        public string Name;

        /// <summary>
        /// With caching enabled at control revision 3, a cache stored at revision 2 is cleared and
        /// moved to 3; the caller then rebuilds it. A later call at revision 3 keeps it. With
        /// caching disabled, every call clears the name and leaves Revision unchanged, so each read
        /// rebuilds.
        /// </summary>
        public void HandleReset(in NameCacheControl ncc)
        {
            if(ncc.Enabled)
            {
                if(ncc.Revision == this.Revision)
                    return;

                //If the OriginalSubmodel revision doesn't match, reset it
                this.Name = null;
                this.Revision = ncc.Revision;
            }
            else
            {
                //Caching not allowed.
                this.Name = null;
            }
        }
    }

}
