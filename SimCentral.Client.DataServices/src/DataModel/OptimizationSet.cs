/*
 * Client-side model of a simulation's optimization set, holding the objective goal and function,
 * the run state, error flags and messages, and a collection of optimizer variables. Server
 * entities arrive through ParseEntity, which applies only the properties the entity carries. Error
 * lists arrive separately through ProcessIDataUpdate once SubscribeIDataPoints has registered for
 * them, and UpdateErrorList resets every flag before it applies a new list. Outgoing changes go
 * through Update, which wraps one property as string text in an entity with source id 4 and sends
 * it; that call does not change the local property itself.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using NextGenServices.Proxy.ISimSessionService;

namespace SimCentral.Client.DataServices.DataModel
{
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;

    public class OptimizationSet : SimObjectEntity, IOptimizationSet
    {
        /// <summary>
        /// One Marshaler shared by every instance and returned by EntityMarshaler.
        /// </summary>
        private static readonly Marshaler OptimizationSetMarshaler = new Marshaler(typeof(OptimizationSet));

        private string errorMessage = string.Empty;
        private string objectiveFunctionErrorMessage = string.Empty;
        private string variablesErrorMessage = string.Empty;
        /// <summary>
        /// Holds Maximize, the enum's first member, until ParseEntity or the setter changes it.
        /// </summary>
        private ObjectiveFunctionGoal objectiveGoal;
        private string objectiveFunction;
        private bool isParserError;
        private bool isStaleError;
        private bool isSolverError;
        private bool hasObjectiveFunctionError;
        private VariableErrorType variablesError;
        /// <summary>
        /// Starts as NeverRun (value 0) until a RunState arrives from the server.
        /// </summary>
        private OptimizationSetRunState optimizationSetRunState;

        public OptimizationSet(ISimulation owner, string name) 
            : base(owner, name, "OptimizationSet")
        {
            // The only assignment of Variables in this class, so the collection is never null for
            // a constructed set.
            this.Variables = new SimObjectCollection<IOptimizerVariableData>();
        }

        public enum ObjectiveFunctionGoal
        {
            Maximize,
            Minimize
        }

        /// <summary>
        /// UpdateErrorList only ever assigns None, Warning and Error. ParserError and StaleError
        /// can reach VariablesError only through a server string in ParseEntity.
        /// </summary>
        public enum VariableErrorType
        {
            None = 0,
            Warning = 1,
            Error = 2,
            ParserError = 3,
            StaleError = 4
        }

        /// <summary>
        /// NeverRun and Running take 0 and 1, and the members after them carry explicit values.
        /// ParseEntity reads them with Enum.Parse, which accepts a member name or its number, so
        /// "Optimized" and "32" give the same state.
        /// </summary>
        public enum OptimizationSetRunState
        {
            NeverRun,
            Running,
            RunRequested = 8,
            StopRequested = 16,
            Optimized = 32,
            Stopped = 64,
            Improved = 128,
            FailedToOptimize = 256,
            Start = 512,
            Starting = 1024,
            Stop = 2048,
            Stopping = 4096,

            // A request that the variables go back to their default values (the test API's
            // RaiseRestoreDefaultOptimization); after the server's flags (512 to 2048).
            RestoreDefaultValueRequested = 4096,

            // The test API's names (049): a run under way, a run that has optimized.
            InProgress = Running,
            /// <summary>
            /// Each alias shares its target's value. A state parsed from "Running" therefore
            /// compares equal to InProgress, and parsing "Completed" yields the value 32.
            /// </summary>
            Completed = Optimized,
        }

        public ObjectiveFunctionGoal ObjectiveGoal
        { 
            get
            {
                return this.objectiveGoal;
            }

            set
            {
                this.SetProperty(ref this.objectiveGoal, value);
            }
        }

        public SimObjectCollection<IOptimizerVariableData> Variables { get; private set; }

        public string ObjectiveFunction
        {
            get
            {
                return this.objectiveFunction;
            }

            set
            {
                this.SetProperty(ref this.objectiveFunction, value);
            }
        }

        /// <summary>
        /// Set from the server's RunState text through UpdateRunState. Update("RunState", ...) only
        /// sends a request and leaves this value as it is.
        /// </summary>
        public OptimizationSetRunState RunState
        {
            get
            {
                return this.optimizationSetRunState;
            }

            set
            {
                this.SetProperty(ref this.optimizationSetRunState, value);
            }
        }

        [MarshalKey]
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

        [MarshalKey]
        public string ObjectiveFunctionErrorMessage
        {
            get
            {
                return this.objectiveFunctionErrorMessage;
            }

            set
            {
                this.SetProperty(ref this.objectiveFunctionErrorMessage, value);
            }
        }

        [MarshalKey]
        public string VariablesErrorMessage
        {
            get
            {
                return this.variablesErrorMessage;
            }

            set
            {
                this.SetProperty(ref this.variablesErrorMessage, value);
            }
        }

        [MarshalKey]
        public bool IsStaleError
        {
            get
            {
                return this.isStaleError;
            }

            set
            {
                this.SetProperty(ref this.isStaleError, value);
            }
        }

        [MarshalKey]
        public bool IsParserError
        {
            get
            {
                return this.isParserError;
            }

            set
            {
                this.SetProperty(ref this.isParserError, value);
            }
        }

        [MarshalKey]
        public bool IsSolverError
        {
            get
            {
                return this.isSolverError;
            }

            set
            {
                this.SetProperty(ref this.isSolverError, value);
            }
        }

        [MarshalKey]
        public bool HasObjectiveFunctionError
        {
            get
            {
                return this.hasObjectiveFunctionError;
            }

            set
            {
                this.SetProperty(ref this.hasObjectiveFunctionError, value);
            }
        }

        public VariableErrorType VariablesError
        {
            get
            {
                return this.variablesError;
            }

            set
            {
                this.SetProperty(ref this.variablesError, value);
            }
        }

        /// <summary>
        /// Always throws, so code working through the base type must not read OwnerCollection on an
        /// optimization set.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            get
            {
                throw new NotSupportedException("OptimizationSet doesn’t support OwnerCollection property");
            }
        }

        public void SubscribeIDataPoints()
        {
            // Registers for this set's ErrorList attribute with preFetch, so that updates for its
            // ObjectId can reach ProcessIDataUpdate. The error flags only follow the server after
            // this call.
            this.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataKey.OptimizationSet_ErrorList, preFetch: true);
        }

        public void UnSubscribeIDataPoints()
        {
            // Counterpart of SubscribeIDataPoints, keyed by the same ObjectId.
            this.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // Only the ErrorList key with a non-null value is handled; other keys and null values
            // are ignored.
            if (runtimeData.Value != null && runtimeData.AttributeKey == IDataKey.OptimizationSet_ErrorList)
            {
                // The value is read as a string, and the parsed entries replace all current error
                // state through UpdateErrorList.
                var errorInfoArray = EntityParser.GetErrorList<OptimizationSetErrorType>(runtimeData.Value as string);
                this.UpdateErrorList(errorInfoArray);
            }
        }

        /// <summary>
        /// Entries are applied in list order, so when two entries write the same flag or message
        /// the later one wins, except for a warning that follows an error.
        /// </summary>
        [CLSCompliant(false)]
        public void UpdateErrorList(IErrorInfo<OptimizationSetErrorType>[] errors)
        {
            // Everything is reset first, so an empty list leaves no flags set and empty messages,
            // and nothing from an earlier list lingers.
            this.ClearErrors();
            foreach (var error in errors)
            {
                if (error.ErrorType == OptimizationSetErrorType.Parser)
                {
                    // A Parser entry sets both the parse flag and the objective-function flag with
                    // its tooltip, while OptimizerParserError below sets only IsParserError.
                    this.IsParserError = true;
                    this.HasObjectiveFunctionError = true;
                    this.ObjectiveFunctionErrorMessage = error.Tooltip;
                }
                else if (error.ErrorType == OptimizationSetErrorType.VariablesDomainError)
                {
                    // For example, [warning W, error E] ends as Error with E's tooltip, and [E, W]
                    // ends the same way because the warning branch is skipped.
                    this.VariablesError = VariableErrorType.Error;
                    this.VariablesErrorMessage = error.Tooltip;
                }
                else if (error.ErrorType == OptimizationSetErrorType.VariablesDomainWarning && this.VariablesError != VariableErrorType.Error)
                {
                    // With both domain error and warning present, the error decides
                    // VariablesError; a warning never replaces an error.
                    this.VariablesError = VariableErrorType.Warning;
                    this.VariablesErrorMessage = error.Tooltip;
                }
                else if (error.ErrorType == OptimizationSetErrorType.OptimizerParserError)
                {
                    this.IsParserError = true;
                }
                else if (error.ErrorType == OptimizationSetErrorType.OptimizerStaleError)
                {
                    this.IsStaleError = true;
                }
                else if (error.ErrorType == OptimizationSetErrorType.OptimizerSolverError)
                {
                    this.IsSolverError = true;
                }

                // Runs for every entry, so ErrorMessage ends up as the tooltip of the last error
                // in the list.
                this.ErrorMessage = error.Tooltip;
            }
        }

        /// <summary>
        /// Restores the no-error state; UpdateErrorList calls it before applying each new list.
        /// </summary>
        private void ClearErrors()
        {
            this.HasObjectiveFunctionError = false;
            this.ObjectiveFunctionErrorMessage = string.Empty;
            this.VariablesError = VariableErrorType.None;
            this.VariablesErrorMessage = string.Empty;
            this.IsParserError = false;
            this.IsStaleError = false;
            this.IsSolverError = false;
            this.ErrorMessage = string.Empty;
        }

        protected override Marshaler EntityMarshaler
        {
            get
            {
                return OptimizationSetMarshaler;
            }
        }

        /// <summary>
        /// Each property is applied only when the entity carries it, and absent ones keep their
        /// current values. Description, Name and ObjectiveFunction take even an empty string as it
        /// is, while the enum-valued properties skip empty text.
        /// </summary>
        protected override void ParseEntity(EntityParser entityParser)
        {
            string value;
            if (entityParser.TryGetPropertyValue("Description", out value))
            {
                this.Description = value;
            }

            string nameValue;
            if (entityParser.TryGetPropertyValue("Name", out nameValue))
            {
                this.Name = nameValue;
            }

            string objectiveGoalValue;
            if (entityParser.TryGetPropertyValue("ObjectiveGoal", out objectiveGoalValue) && !string.IsNullOrEmpty(objectiveGoalValue))
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for text that
                // matches no member, such as "maximize".
                var objectiveGoal = (ObjectiveFunctionGoal)Enum.Parse(typeof(ObjectiveFunctionGoal), objectiveGoalValue);
                this.ObjectiveGoal = objectiveGoal;
            }

            string objectiveFunctionValue;
            if (entityParser.TryGetPropertyValue("ObjectiveFunction", out objectiveFunctionValue))
            {
                this.ObjectiveFunction = objectiveFunctionValue;
            }

            string optimizationSetRunStateValue;
            if (entityParser.TryGetPropertyValue("RunState", out optimizationSetRunStateValue))
            {
                this.UpdateRunState(optimizationSetRunStateValue);
            }

            string variablesErrorValue;
            // Empty text is skipped, so it cannot reset VariablesError to None; only a non-empty
            // name or number changes it.
            if (entityParser.TryGetPropertyValue("VariablesError", out variablesErrorValue) && !string.IsNullOrEmpty(variablesErrorValue))
            {
                var variablesError = (VariableErrorType)Enum.Parse(typeof(VariableErrorType), variablesErrorValue);
                this.VariablesError = variablesError;
            }
        }

        /// <summary>
        /// Empty or null text leaves RunState unchanged; any other text goes through Enum.Parse
        /// like the other enum properties.
        /// </summary>
        private void UpdateRunState(string optimizationSetRunStateValue)
        {
            if (!string.IsNullOrEmpty(optimizationSetRunStateValue))
            {
                var optimizationSetRunState = (OptimizationSetRunState)Enum.Parse(typeof(OptimizationSetRunState), optimizationSetRunStateValue);
                this.RunState = optimizationSetRunState;
            }
        }

        /// <summary>
        /// Sends one named property as its ToString() text. For example, ObjectiveGoal Minimize
        /// goes out as "Minimize", the same form that ParseEntity reads back.
        /// </summary>
        public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
        {
            Entity entity = null;

            switch (propertyNameField)
            {
                case "Name":
                    // Each of the five names requires a non-null value, checked here before
                    // ToString.
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("Name", propertyValueField.ToString(), clientId);
                    break;

                case "Description":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("Description", propertyValueField.ToString(), clientId);
                    break;

                case "ObjectiveGoal":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("ObjectiveGoal", propertyValueField.ToString(), clientId);
                    break;

                case "ObjectiveFunction":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("ObjectiveFunction", propertyValueField.ToString(), clientId);
                    break;

                case "RunState":
                    AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
                    entity = this.GetUpdatedEntity("RunState", propertyValueField.ToString(), clientId);
                    break;
            }

            // A name outside the five cases leaves entity null, which this check is there to catch
            // before anything is sent.
            AssertUtilities.IsNotNull(entity);
            return this.SendEntityData(entity);
        }

        public Task<bool> CreateOptimizerVariable()
        {
            // Both overloads ask ServerFactory.ClientDataAccess for a child entity of type
            // "OptimizationVariableData"; this one passes -1 where the other passes a variable
            // key.
            return this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, "OptimizationVariableData", -1);
        }

        public Task<bool> CreateOptimizerVariable(string variableKey)
        {
            return this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, "OptimizationVariableData", variableKey);
        }

        /// <summary>
        /// Wraps one string-valued property together with the set's Id and the client id. The
        /// handle uses source id 4, matching GetEntitySourceId, and is keyed by the owner's
        /// ObjectId.
        /// </summary>
        private Entity GetUpdatedEntity(string propertyNameField, string propertyValueField, string clientID)
        {
            var tmpEntity = new Entity()
            {
                handleField = new SourceHandle()
                {
                    sourceIdField = 4,
                    keyField = new Value() { dataTypeField = ValueDataType.VT_I4, itemField = this.Owner.ObjectId },
                },
                propertiesField = new[]
                {
                    new Property{nameField = "Id", valueField = new Value { dataTypeField = ValueDataType.VT_I4, itemField = this.ObjectId } },
                    new Property{nameField = propertyNameField, valueField = new Value { dataTypeField = ValueDataType.VT_BSTR, itemField = propertyValueField }},
                    new Property{nameField = "ClientID", valueField = new Value { dataTypeField = ValueDataType.VT_BSTR, itemField = clientID }},
                }
            };

            return tmpEntity;
        }

        protected override ushort GetEntitySourceId()
        {
            // The same source id 4 that GetUpdatedEntity writes into the entity handle.
            return 4;
        }

        public Task<bool> Copy()
        {
            // Duplication is delegated entirely to RequestDuplicate, and its task is returned as
            // is.
            return this.RequestDuplicate();
        }
    }
}
