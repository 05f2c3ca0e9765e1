/*
 * Client-side model of one optimizer variable inside an optimization set, holding bounds, activity
 * and draft flags, the value reported by the server, display text and an error status. The
 * referenced variable is kept in a ReferenceManager. That manager backs the primary key, the
 * reference object and the reference type, and it is also the path for changing the referenced
 * variable's values. Server entities fill the sequence id and bounds through ParseEntity, and
 * error info arrives through ProcessIDataUpdate after SubscribeIDataPoints. Update sends
 * single-property changes as entities with source id 5.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.DataServices.DataModel
{
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;

    public class OptimizationSetVariableData : SimObjectEntity, IOptimizerVariableData
    {
        /// <summary>
        /// One Marshaler shared by every instance and returned by EntityMarshaler.
        /// </summary>
        private static readonly Marshaler OptimizationSetVariableDataMarshaler = new Marshaler(typeof(OptimizationSetVariableData));

        /// <summary>
        /// Created once and never replaced; it stores the reference name, object and type in place
        /// of local fields.
        /// </summary>
        private readonly ReferenceManager referenceManager;
        private bool isActive = false;
        /// <summary>
        /// Null until the first ErrorList update; after that it is empty or the tooltip of the
        /// handled entry.
        /// </summary>
        private string errorMessage;
        private VariableStatusType variableStatus;
        private string varType;
        private string displayUnits;
        /// <summary>
        /// Backing value for ServerValue, which Value exposes read-only.
        /// </summary>
        private object serverValue;
        private bool draftChange;

        // No Validation is available for this changes i.e. lowerBound < upperBound.
        private double? lowerBound;
        private double? upperBound;

        public OptimizationSetVariableData(IOptimizationSet owner, string name)
            : base(owner, name, "OptimizationSetVariableData")
        {
            // Created here, so the three reference-backed properties never find the manager null
            // after construction.
            this.referenceManager = new ReferenceManager(this);
        }

        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                // Always throws, like the optimization set's own OwnerCollection.
                throw new NotSupportedException("OptimizationSeVariableData doesn’t support OwnerCollection property");
            }
        }

        protected override Marshaler EntityMarshaler
        {
            get
            {
                return OptimizationSetVariableDataMarshaler;
            }
        }

        /// <inheritdoc/>
        protected override ushort GetEntitySourceId()
        {
            // Matches the source id 5 that GetUpdatedEntity writes into its handle.
            return 5;
        }

        /// <summary>
        /// Only SequenceId and the two bounds are read, the bounds as nullable doubles. Any
        /// property the entity lacks keeps its current value.
        /// </summary>
        protected override void ParseEntity(EntityParser entityParser)
        {
            int sequenceId;
            if (entityParser.TryGetPropertyValue("SequenceId", out sequenceId))
            {
                this.SequenceId = sequenceId;
            }

            double? lowerBound;
            if (entityParser.TryGetPropertyValue("LowerBound", out lowerBound))
            {
                this.LowerBound = lowerBound;
            }

            double? upperBound;
            if (entityParser.TryGetPropertyValue("UpperBound", out upperBound))
            {
                this.UpperBound = upperBound;
            }
        }

        /// <summary>
        /// The handle holds source id 5 keyed by the simulation's ObjectId. Two properties named Id
        /// follow, first the owner's ObjectId and then this variable's, and the changed property
        /// comes last as string text.
        /// </summary>
        protected override Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
            var tmpEntity = new Entity()
            {
                handleField = new SourceHandle()
                {
                    sourceIdField = 5,
                    keyField = new Value() { dataTypeField = ValueDataType.VT_I4, itemField = this.Sim.ObjectId },
                },
                propertiesField = new[]
                {
                    new Property{nameField = "Id", valueField = new Value { dataTypeField = ValueDataType.VT_I4, itemField = this.Owner.ObjectId }},
                    new Property{nameField = "Id", valueField = new Value { dataTypeField = ValueDataType.VT_I4, itemField = this.ObjectId }},
                    new Property{nameField = propertyNameField, valueField = new Value { dataTypeField = ValueDataType.VT_BSTR, itemField = propertyValueField }}
                }
            };

            return tmpEntity;
        }

        public ReferenceManager ReferenceManager
        {
            get
            {
                return this.referenceManager;
            }
        }

        [MarshalKey]
        public bool IsActive
        {
            get
            {
                return this.isActive;
            }

            set
            {
                this.SetProperty(ref this.isActive, value);
            }
        }

        /// <summary>
        /// Whether the variable carries a change the server has not applied yet.
        /// </summary>
        [MarshalKey]
        public bool DraftChange
        {
            get
            {
                return this.draftChange;
            }

            set
            {
                this.SetProperty(ref this.draftChange, value);
            }
        }

        /// <summary>
        /// The referenced variable's name, or the primary key while nothing is referenced.
        /// </summary>
        public string DisplayName => this.ReferenceObject?.Name ?? this.VariablePrimaryKey;

        /// <summary>
        /// Read-only view of ServerValue with no backing field of its own.
        /// </summary>
        public object Value => this.ServerValue;

        /// <summary>
        /// Null whenever no ReferenceObject is set.
        /// </summary>
        public string DefaultValue => this.ReferenceObject?.DefaultValue;

        [MarshalKey]
        public string VariablePrimaryKey
        {
            get
            {
                return this.referenceManager.ReferenceName;
            }

            // The key lives in the ReferenceManager rather than in a field here, so the change
            // notification is raised by hand instead of through SetProperty.
            set
            {
                this.referenceManager.ReferenceName = value;
                this.OnPropertyChanged(nameof(this.VariablePrimaryKey));                
            }
        }

        /// <summary>
        /// Written by ProcessIDataUpdate as None, Error or Warning.
        /// </summary>
        public VariableStatusType VariableStatus
        {
            get
            {
                return this.variableStatus;
            }

            set
            {
                this.SetProperty(ref this.variableStatus, value);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }

            set
            {
                this.SetProperty(ref this.errorMessage, value);
            }
        }

        /// <summary>
        /// Marshaled under the key "Value", the same name as the read-only Value property.
        /// </summary>
        [MarshalKey("Value")]
        public object ServerValue
        {
            get
            {
                return this.serverValue;
            }

            set
            {
                this.SetProperty(ref this.serverValue, value);
            }
        }

        [MarshalKey]
        public string VarType
        {
            get
            {
                return this.varType;
            }

            set
            {
                this.SetProperty(ref this.varType, value);
            }
        }

        [MarshalKey]
        public string DisplayUnits
        {
            get
            {
                return this.displayUnits;
            }

            set
            {
                this.SetProperty(ref this.displayUnits, value);
            }
        }

        [MarshalKey]
        public IReferenceObject ReferenceObject
        {
            get
            {
                return this.referenceManager.ReferenceObject;
            }

            // Same pattern as VariablePrimaryKey: the manager holds the object, and the
            // notification is raised here.
            set
            {
                this.referenceManager.ReferenceObject = value;
                this.OnPropertyChanged(nameof(this.ReferenceObject));
            }
        }

        /// <summary>
        /// IsStale through SolvedStatus are plain auto-properties; unlike the properties above,
        /// setting them raises no notification from this class.
        /// </summary>
        public bool IsStale { get; set; }

        public bool IsError { get; set; }

        public bool ServerFixed { get; set; }

        public BadgeColor BadgeColor { get; set; }

        public CommonConstants.SolvedStatusReason SolvedStatus { get; set; }

        public string ReferencesType
        {
            get
            {
                return this.referenceManager.ReferenceType;
            }

            set
            {
                // Stored in the manager as the reference type, with the notification raised by
                // hand as for the other reference-backed properties.
                this.referenceManager.ReferenceType = value;
                this.OnPropertyChanged(nameof(this.ReferencesType));
            }
        }

        public double? LowerBound
        {
            get
            {
                return this.lowerBound;
            }

            set
            {
                this.SetProperty(ref this.lowerBound, value);
            }
        }

        public double? UpperBound
        {
            get
            {
                return this.upperBound;
            }

            set
            {
                this.SetProperty(ref this.upperBound, value);
            }
        }

        /// <summary>
        /// A plain auto-property that starts false and raises no change notification.
        /// </summary>
        public bool IsLoading { get; set; } = false;

        /// <summary>
        /// Sends one named property as string text. VariablePrimaryKey and IsActive require a
        /// value; for example, IsActive true goes out as "True".
        /// </summary>
        public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
        {
            Entity entity = null;

            switch (propertyNameField)
            {
                case "VariablePrimaryKey":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("VariablePrimaryKey", propertyValueField.ToString());
                    break;
                case "IsActive":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("IsActive", propertyValueField.ToString());
                    break;
                case "LowerBound":
                    // A null bound is passed on as a null string value instead of being rejected.
                    entity = this.GetUpdatedEntity("LowerBound", propertyValueField == null ? null : propertyValueField.ToString());
                    break;
                case "UpperBound":
                    entity = this.GetUpdatedEntity("UpperBound", propertyValueField == null ? null : propertyValueField.ToString());
                    break;
            }

            // Catches a property name outside the four cases, which leaves entity null.
            AssertUtilities.IsNotNull(entity);

            return this.SendEntityData(entity);
        }

        public void SubscribeIDataPoints()
        {
            // Registers this variable's ErrorList attribute with preFetch, so that updates for its
            // ObjectId can reach ProcessIDataUpdate.
            this.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.OptimizationSetVariableData_ErrorList, preFetch: true);
        }

        public void UnSubscribeIDataPoints()
        {
            // Counterpart of SubscribeIDataPoints, keyed by the same ObjectId.
            this.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            if (runtimeData.Value != null && runtimeData.AttributeKey == IDataKey.OptimizationSetVariableData_ErrorList)
            {
                // Status and message are reset before parsing, so an error type other than the two
                // handled below ends as None with an empty message.
                this.VariableStatus = VariableStatusType.None;
                this.ErrorMessage = string.Empty;

                // Unlike the optimization set, which parses a list, this parses a single error
                // entry.
                var errorInfo = EntityParser.GetErrorInfo<OptimizationSetErrorType>(runtimeData.Value as string);
                if (errorInfo.ErrorType == OptimizationSetErrorType.OptimizerParserError)
                {
                    // A parser error maps to Error and a stale error to Warning, each carrying the
                    // entry's tooltip.
                    this.VariableStatus = VariableStatusType.Error;
                    this.ErrorMessage = errorInfo.Tooltip;
                }
                else if (errorInfo.ErrorType == OptimizationSetErrorType.OptimizerStaleError)
                {
                    this.VariableStatus = VariableStatusType.Warning;
                    this.ErrorMessage = errorInfo.Tooltip;
                }
            }
        }

        /// <summary>
        /// Changes the referenced variable's values through the optimization set that owns this
        /// entry.
        /// </summary>
        public Task<bool> UpdateReferenceObject(System.Collections.Generic.IDictionary<string, string> strings, System.Collections.Generic.IDictionary<string, double> doubles, System.Collections.Generic.IDictionary<string, bool> bools, System.Collections.Generic.IDictionary<string, int> ints)
        {
            // The four dictionaries are passed on unchanged, tagged with UowOwner.DirectOwner, and
            // the manager's task is returned.
            return this.referenceManager.GenerateUowAndSendToUpdateReferenceObject(strings, doubles, bools, ints, CommonConstants.UowOwner.DirectOwner);
        }

        /// <summary>
        /// The element of the referenced array: for Extruder.Device[3], "3"; empty for a scalar.
        /// </summary>
        public string GetReferenceArrayElementName()
        {
            // Expects a non-null key, and only the text after the last dot counts: "A.B[2].C[5]"
            // gives the last level "C[5]" and returns "5".
            var levels = this.VariablePrimaryKey.Split('.');
            var lastLevel = levels[levels.Length - 1];
            // The last '[' is the one used, so "Device[1][2]" yields "2". A '[' at index 0, or no
            // '[' at all, gives an empty result.
            var start = lastLevel.LastIndexOf('[');
            // A ']' must follow the last '[' for Substring to get a valid length. In "C[5]", start
            // is 1 and the ']' is at 3, so the length is 3 - 1 - 1 = 1.
            return start > 0 ? lastLevel.Substring(start + 1, lastLevel.LastIndexOf(']') - start - 1) : string.Empty;
        }
    }
}
