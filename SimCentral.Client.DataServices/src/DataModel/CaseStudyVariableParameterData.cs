/*
 * Represents one case-study variable parameter on the client, holding its range and stepping
 * settings, its identity fields and its error status. Reference identity (primary key, reference
 * object, reference type) is kept in a ReferenceManager created by the constructor. Edits go to
 * the server through Update, which builds an Entity with GetUpdatedEntity and hands it to
 * SendEntityData, and server values come back through ParseEntity. Error and warning status
 * arrives on a separate channel: SubscribeIDataPoints registers for the ERRORINFO attribute,
 * ProcessIDataUpdate turns each update into VariableStatus and ErrorMessage, and the unsubscribe
 * methods remove registrations by ObjectId.
 */
#region

using System;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using System.Collections.Generic;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.DataServices.Helpers;
using System.Threading.Tasks;
using Ixvoto.Utilities.NotificationObjects;

#endregion

namespace SimCentral.Client.DataServices.DataModel
{
    public class CaseStudyVariableParameterData : SimObjectEntity, ICaseStudyVarParamData
    {
        /// <summary>
        /// Explicit interface member that casts the base Owner to ICaseStudy; the cast throws
        /// InvalidCastException if Owner holds anything else.
        /// </summary>
        ICaseStudy ICaseStudyVarParamData.Owner => (ICaseStudy)this.Owner;

        private string varType;
        private VariableStatusType variableStatus;
        private string errorMessage;
        private bool isManipulated;

        private double? minimum;
        private double? maximum;
        private int? steps;
        private double? stride;
        private bool canBePlotted;
        private string axisType;

        public CaseStudyVariableParameterData(ICaseStudy owner, string name)
            : base(owner, name, "CaseStudyVariableParameterData")
        {
            // Must run before any of the reference-backed properties are used, because
            // VariablePrimaryKey, ReferenceObject and ReferencesType all dereference
            // ReferenceManager.
            ReferenceManager = new ReferenceManager(this);
        }

        /// <summary>
        /// Returns null instead of a collection, so callers of OwnerCollection must handle null.
        /// </summary>
        public override ISimObjectCollection OwnerCollection => null;

        public Task<bool> UpdateReferenceObject(IDictionary<string, string> strings, IDictionary<string, double> doubles,
            IDictionary<string, bool> bools, IDictionary<string, int> ints)
        {
            // The method is not async, so the exception is thrown at the call itself rather than
            // being returned as a faulted task.
            throw new NotSupportedException($"{nameof(CaseStudyVariableParameterData)} doesn’t support {nameof(UpdateReferenceObject)}");
        }

        public string GetReferenceArrayElementName()
        {
            // Always null for this entity.
            return null;
        }

        public ReferenceManager ReferenceManager { get; private set; }

        /// <summary>
        /// IsManipulated, VariablePrimaryKey, VarType, CanBePlotted and AxisType carry MarshalKey;
        /// the range and stepping properties do not.
        /// </summary>
        [MarshalKey]
        public bool IsManipulated
        {
            get => isManipulated;
            set => SetProperty(ref isManipulated, value);
        }

        // IDE0032: SetProperty doesn't support syntax sugar (FW 4.5)
        public double? Minimum
        {
            get => minimum;
            set => SetProperty(ref minimum, value);
        }

        // IDE0032: SetProperty doesn't support syntax sugar (FW 4.5)
        public double? Maximum
        {
            get => maximum;
            set => SetProperty(ref maximum, value);
        }

        [MarshalKey]
        public string VariablePrimaryKey
        {
            get => ReferenceManager.ReferenceName;
            // The value lives in ReferenceManager, not in a field, so SetProperty cannot be used
            // and the change notice is raised by hand, even when the value is unchanged.
            set
            {
                ReferenceManager.ReferenceName = value;
                OnPropertyChanged(nameof(VariablePrimaryKey));
            }
        }

        public VariableStatusType VariableStatus
        {
            get => variableStatus;
            set => SetProperty(ref variableStatus, value);
        }

        public string ErrorMessage
        {
            get => errorMessage;
            set => SetProperty(ref errorMessage, value);
        }

        [MarshalKey]
        public string VarType
        {
            get => varType;
            set => SetProperty(ref varType, value);
        }

        public int? Steps
        {
            get => steps;
            set => SetProperty(ref steps, value);
        }

        public double? Stride
        {
            get => stride;
            set => SetProperty(ref stride, value);
        }

        [MarshalKey]
        public bool CanBePlotted
        {
            get => canBePlotted;
            set => SetProperty(ref canBePlotted, value);
        }

        [MarshalKey]
        public string AxisType
        {
            get => axisType;
            set => SetProperty(ref axisType, value);
        }

        public IReferenceObject ReferenceObject
        {
            get => ReferenceManager.ReferenceObject;
            // Like VariablePrimaryKey, this stores into ReferenceManager and always raises the
            // change notice.
            set
            {
                ReferenceManager.ReferenceObject = value;
                OnPropertyChanged(nameof(ReferenceObject));
            }
        }

        public string ReferencesType
        {
            get => ReferenceManager.ReferenceType;
            // Note the property name ReferencesType differs from the underlying ReferenceType; the
            // notice uses the property's own name.
            set
            {
                ReferenceManager.ReferenceType = value;
                OnPropertyChanged(nameof(ReferencesType));
            }
        }

        /// <summary>
        /// These auto-properties bypass SetProperty, so assigning them raises no property-change
        /// notice.
        /// </summary>
        public bool IsStale { get; set; }
        public object ServerValue { get; set; }
        public bool IsError { get; set; }
        public bool ServerFixed { get; set; }
        public BadgeColor BadgeColor { get; set; }
        public CommonConstants.SolvedStatusReason SolvedStatus { get; set; }
        public bool IsLoading { get; set; }

        /// <summary>
        /// One static marshaler built from this type and shared by every instance; EntityMarshaler
        /// returns it.
        /// </summary>
        private static readonly Marshaler CaseStudyVariableParameterDataMarshaler =
            new Marshaler(typeof(CaseStudyVariableParameterData));

        protected override Marshaler EntityMarshaler => CaseStudyVariableParameterDataMarshaler;

        /// <summary>
        /// Update case variable
        /// If Update was called using RAAS Pattern i.e. to recompute result, return back handle of update so that view model can wait for result
        /// </summary>
        /// <param name="propertyNameField">property name to be updated on the server side</param>
        /// <param name="propertyValueField">new value of the property</param>
        /// <param name="clientId"></param>
        /// <returns>Task</returns>
        public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
        {
            // Only the name is required; a null value is allowed and is sent as a null string.
            propertyNameField.ThrowIfNullArgument(nameof(propertyNameField));

            // The value is converted with ToString, so Update("Minimum", 2.5) sends the STRING
            // "2.5", or "2,5" under a culture that uses a decimal comma.
            var entityField = GetUpdatedEntity(propertyNameField, propertyValueField?.ToString());
            return SendEntityData(entityField);
        }

        protected override Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
            // Source id 9 here must match GetEntitySourceId; the handle key is the Sim object's
            // id, not this object's.
            Entity entityField = new Entity()
            {
                handleField = new SourceHandle() { sourceIdField = 9 }
            };
            ((SourceHandle)entityField.handleField).keyField = new Value() { dataTypeField = ValueDataType.DERIVED, itemField = Sim.ObjectId };

            // Both entries are named "Id", so their position (owner first, then this object) is
            // what tells them apart; reordering them changes what is sent.
            entityField.propertiesField = new Property[]
            {
                    new Property { nameField = "Id", valueField = new Value { dataTypeField = ValueDataType.DERIVED, itemField = Owner.ObjectId } },
                    new Property { nameField = "Id", valueField = new Value { dataTypeField = ValueDataType.DERIVED, itemField = ObjectId } },
                    new Property { nameField = propertyNameField, valueField = new Value { dataTypeField = ValueDataType.STRING, itemField = propertyValueField } }
            };

            return entityField;
        }
        /// <summary>
        /// Keep in step with the source id hard-coded in GetUpdatedEntity.
        /// </summary>
        protected override ushort GetEntitySourceId() { return 9; }

        protected override void ParseEntity(EntityParser entityParser)
        {
            // Each property is applied only when the parser finds it, so a reply without, say,
            // "Stride" leaves the current Stride untouched.
            if (entityParser.TryGetPropertyValue("SequenceId", out int sequenceIdField))
            {
                SequenceId = sequenceIdField;
            }

            // Minimum, Maximum, Stride and Steps are read as nullable types and assigned through
            // their setters, so each applied value raises a change notice.
            if (entityParser.TryGetPropertyValue("Minimum", out double? minimumField))
            {
                Minimum = minimumField;
            }

            if (entityParser.TryGetPropertyValue("Maximum", out double? maximumField))
            {
                Maximum = maximumField;
            }

            if (entityParser.TryGetPropertyValue("Stride", out double? nullableStrideField))
            {
                Stride = nullableStrideField;
            }
            if (entityParser.TryGetPropertyValue("Steps", out int? nullableStepsField))
            {
                Steps = nullableStepsField;
            }
        }

        // This is a hack to subscribe a set of Data points. The subscription would be removed once the object is deleted in the client.
        /// <summary>
        /// To subscribe IData attributes of CaseStudyVariableParameterData object
        /// </summary>
        public void SubscribeIDataPoints()
        {
            // Registers this instance to receive ERRORINFO updates for its ObjectId; those updates
            // arrive in ProcessIDataUpdate.
            Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(ObjectId, this, EngType, IDataKey.AttributeERRORINFO, true);
        }

        public void UnSubscribeIDataPoints()
        {
            // Removes every data-point registration for this ObjectId, not just ERRORINFO.
            Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(ObjectId);
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // Subscribing to IData.ERRORINFO to overcome RAAS Pattern.
            if (runtimeData.Value != null && runtimeData.AttributeKey == IDataKey.AttributeERRORINFO)
            {
                // Status is reset before parsing, so an ERRORINFO value that is neither Error nor
                // Warning clears an earlier error or warning.
                this.VariableStatus = VariableStatusType.None;
                this.ErrorMessage = string.Empty;

                // A non-string Value becomes null through the as cast before being parsed.
                IErrorInfo<CaseStudyErrorType> errorInfoField = EntityParser.GetErrorInfo<CaseStudyErrorType>(runtimeData.Value as string);
                if (errorInfoField.ErrorType == CaseStudyErrorType.Error)
                {
                    this.VariableStatus = VariableStatusType.Error;
                    this.ErrorMessage = errorInfoField.Tooltip;
                }
                // Checked independently of the Error branch; whichever type matches sets both
                // status and tooltip message.
                if (errorInfoField.ErrorType == CaseStudyErrorType.Warning)
                {
                    this.VariableStatus = VariableStatusType.Warning;
                    this.ErrorMessage = errorInfoField.Tooltip;
                }
            }
        }

        public void UnSubscribeIData()
        {
            // Does the same as UnSubscribeIDataPoints, removing registrations by ObjectId.
            Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(ObjectId);
        }
    }
}
