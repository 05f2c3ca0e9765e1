namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Threading.Tasks;
    using DataMarshaling;
    using Interfaces;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// A scenario of a simulation: an entity of the server's scenario source (2) whose commands
    /// are entities of the command source. Its name, description, error flags and run state come
    /// from its browse entity; a change goes back as the entity's property.
    /// </summary>
    public class Scenario : SimObjectEntity, IScenario
    {
        private static readonly Marshaler ScenarioMarshaler = new Marshaler(typeof(Scenario));

        private ScenarioRunState runState;
        private string errorMessage;
        private bool isStaleError;
        private bool isParserError;
        private bool isInputError;
        private bool isSolverError;

        public Scenario(ISimulationScenario simulation, string name)
            : base(simulation, name, "Scenario")
        {
        }

        public SimObjectCollection<IScenarioCommand> ScenarioCommands { get; } = new SimObjectCollection<IScenarioCommand>();

        public override ISimObjectCollection OwnerCollection => this.Sim?.Scenarios;

        public ScenarioRunState RunState
        {
            get => this.runState;
            private set => this.SetProperty(ref this.runState, value);
        }

        [MarshalKey]
        public string ErrorMessage
        {
            get => this.errorMessage;
            set => this.SetProperty(ref this.errorMessage, value);
        }

        [MarshalKey]
        public bool IsStaleError
        {
            get => this.isStaleError;
            set => this.SetProperty(ref this.isStaleError, value);
        }

        [MarshalKey]
        public bool IsParserError
        {
            get => this.isParserError;
            set => this.SetProperty(ref this.isParserError, value);
        }

        [MarshalKey]
        public bool IsInputError
        {
            get => this.isInputError;
            set => this.SetProperty(ref this.isInputError, value);
        }

        [MarshalKey]
        public bool IsSolverError
        {
            get => this.isSolverError;
            set => this.SetProperty(ref this.isSolverError, value);
        }

        protected override Marshaler EntityMarshaler => ScenarioMarshaler;

        /// <summary>
        /// Asks the server for a new command of the scenario at the given place.
        /// </summary>
        public Task<bool> CreateScenarioCommand(int sequenceId)
        {
            return this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, "ScenarioCommand", sequenceId);
        }

        /// <summary>
        /// Sends one changed property; a run state by the name it is declared under (Stop, not Stopped, which stands
        /// for it here and names another state on the server).
        /// </summary>
        public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
        {
            propertyNameField.ThrowIfNullArgument(nameof(propertyNameField));
            return this.SendEntityData(this.GetUpdatedEntity(propertyNameField, propertyValueField == null ? null : Ixvoto.Utilities.EnumNames.ToDeclaredName(propertyValueField)));
        }

        public virtual void SubscribeIDataPoints()
        {
        }

        public virtual void UnSubscribeIDataPoints()
        {
        }

        protected override ushort GetEntitySourceId() => 2;

        protected override void ParseEntity(EntityParser entityParser)
        {
            if (entityParser.TryGetPropertyValue("Name", out string name) && !string.IsNullOrEmpty(name))
            {
                this.Name = name;
            }

            if (entityParser.TryGetPropertyValue("Description", out string description))
            {
                this.Description = description;
            }

            if (entityParser.TryGetPropertyValue("RunState", out string runStateName)
                && Enum.TryParse(runStateName, out ScenarioRunState newRunState))
            {
                this.RunState = newRunState;
            }
        }

        /// <summary>
        /// The entity that carries one changed property: keyed by the simulation, with the
        /// scenario's id and the property.
        /// </summary>
        protected override SimSessionService.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
            return new SimSessionService.Entity
            {
                handleField = new SimSessionService.SourceHandle
                {
                    sourceIdField = this.GetEntitySourceId(),
                    keyField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.kDtUnsignedInt64, itemField = this.Sim.ObjectId }
                },
                propertiesField = new[]
                {
                    new SimSessionService.Property { nameField = "Id", valueField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.kDtUnsignedInt64, itemField = this.ObjectId } },
                    new SimSessionService.Property { nameField = propertyNameField, valueField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.kDtString, itemField = propertyValueField } }
                }
            };
        }
    }
}
