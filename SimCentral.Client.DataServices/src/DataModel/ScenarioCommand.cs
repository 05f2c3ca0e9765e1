/*
 * Holds one scenario command as a set of change-notifying properties: a command name, six string
 * arguments, four error flags with a message, and the parameter's real type, default unit, data
 * type and enumeration values. Every setter stores through the base SetProperty. Argument4
 * differs: its value first passes through BaseUomConverter.GetUOMDisplayName together with the
 * current VariableOrParameterRealType. The command cannot be reached through an owner collection
 * or an entity marshaler, since both throw NotSupportedException. Data comes in through
 * ParseEntity and EntityParser.Populate. Single-property changes go out as a session-service
 * Entity built by GetUpdatedEntity under the same source id that GetEntitySourceId returns.
 */
using Ixvoto.Utilities.NotificationObjects;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using System;

namespace SimCentral.Client.DataServices.DataModel
{
    public class ScenarioCommand : SimObjectEntity, IScenarioCommand
    {
        string commandName;
        string argument1;
        string argument2;
        string argument3;
        string argument4;
        string argument5;
        string argument6;
        /// <summary>
        /// The four error flags start false and are independent of each other; nothing in this
        /// class sets or clears one flag from another, so callers decide how they combine.
        /// </summary>
        bool isParserError = false;
        bool isStaleError = false;
        bool isInputError = false;
        bool isSolverError = false;
        string errorMessage;
        /// <summary>
        /// Unit-of-measure type read by the Argument4 setter at the moment Argument4 is assigned.
        /// </summary>
        string variableOrParameterRealType;

        string defaultUnit;

        //  Stores parameter DataType (INTEGER, REAL, LOGICAL, ENUMERATION, STRING)
        string parameterDataType;

        //  Stores parameter enumeration as JSON string
        string parameterEnumValues;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="name"></param>
        public ScenarioCommand(ISimObject owner, string name)
            : base(owner, name, "ScenarioCommand")
        {

        }

        public string CommandName
        {
            get { return this.commandName; }
            set { this.SetProperty(ref this.commandName, value); }
        }

        public string Argument1
        {
            get { return argument1; }
            set { SetProperty(ref argument1, value); }
        }

        public string Argument2
        {
            get { return argument2; }
            set { SetProperty(ref argument2, value); }
        }

        public string Argument3
        {
            get { return argument3; }
            set { SetProperty(ref argument3, value); }
        }

        public string Argument4
        {
            get { return argument4; }
            // Stores the display name that GetUOMDisplayName returns for the current
            // VariableOrParameterRealType, not the raw value, so reading Argument4 back can give a
            // different string from the one assigned.
            set { SetProperty(ref argument4, BaseUomConverter.GetUOMDisplayName(VariableOrParameterRealType, value)); }
        }

        public string Argument5
        {
            get { return argument5; }
            set { SetProperty(ref argument5, value); }
        }

        public string Argument6
        {
            get { return argument6; }
            set { SetProperty(ref argument6, value); }
        }

        public string ErrorMessage
        {
            get { return errorMessage; }
            set { SetProperty(ref errorMessage, value); }
        }

        public bool IsStaleError
        {
            get { return isStaleError; }
            set { SetProperty(ref isStaleError, value); }
        }

        public bool IsParserError
        {
            get { return isParserError; }
            set { SetProperty(ref isParserError, value); }
        }

        public bool IsInputError
        {
            get { return isInputError; }
            set { SetProperty(ref isInputError, value); }
        }

        public bool IsSolverError
        {
            get { return isSolverError; }
            set { SetProperty(ref isSolverError, value); }
        }

        public string VariableOrParameterRealType
        {
            get { return variableOrParameterRealType; }
            // Changing the type here does not reconvert an Argument4 value that is already stored;
            // set the type before Argument4 when both change.
            set { SetProperty(ref variableOrParameterRealType, value); }
        }

        public string DefaultUnit
        {
            get { return defaultUnit; }
            set { SetProperty(ref defaultUnit, value); }
        }

        public string ParameterDataType
        {
            get { return parameterDataType; }
            set { SetProperty(ref parameterDataType, value); }
        }

        public string ParameterEnumValues
        {
            get { return parameterEnumValues; }
            set { SetProperty(ref parameterEnumValues, value); }
        }
        /// <summary>
        /// ScenarioCommand cannot be created manually and belongs to Scenario and thats the only allowed implementation.
        /// </summary>
        public override SimCentral.Client.DataServices.Interfaces.ISimObjectCollection OwnerCollection
        {
            // Any read throws, so code that walks owner collections in a generic way must not call
            // this on a command.
            get { throw new NotSupportedException("ScenarioCommand doesn’t support OwnerCollection property"); }
        }

        /// <summary>
        /// This property is not used as ScenarioCommand extends SimObjectEntity, but not uses any Entities.
        /// </summary>
        protected override Marshaler EntityMarshaler
        {
            // Every access throws; ParseEntity is overridden to fill the command from the parser
            // instead of using a marshaler.
            get { throw new NotSupportedException("EntityMarshaler is not supported for ScenarioCommand, as it's using Json serialization."); }
        }

        /// <summary>
        /// This <see cref="ScenarioCommand"/> implementation doesn't use any Entity services, where Namespace would be used.
        /// </summary>
        /// <returns></returns>
        protected override ushort GetEntitySourceId()
        {
            // Returns the same source id that GetUpdatedEntity writes into the entity handle; keep
            // the two values the same.
            return 3;
        }

        protected override SimSessionService.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField)
        {
            // Builds an entity that carries one changed property. The handle key is Sim.ObjectId,
            // and every value is sent as DataTypeString, whatever the property's real type.
            var entity = new SimSessionService.Entity()
            {
                handleField = new SimSessionService.SourceHandle()
                {
                    sourceIdField = (ushort)3,
                    keyField = new SimSessionService.Value()
                    {
                        dataTypeField = SimSessionService.ValueDataType.DataTypeString,
                        itemField = (object)Sim.ObjectId
                    }
                },
                propertiesField = new SimSessionService.Property[]
            {
                new SimSessionService.Property()
                {
                    // Properties go in this order: the owner's ObjectId, then this command's
                    // ObjectId, both named "Id", then the changed property's name and value.
                    nameField = "Id",
                    valueField = new SimSessionService.Value()
                    {
                        dataTypeField = SimSessionService.ValueDataType.DataTypeString,
                        itemField = (object)this.Owner.ObjectId
                    }
                },
                new SimSessionService.Property()
                {
                    nameField = "Id",
                    valueField = new SimSessionService.Value()
                    {
                        dataTypeField = SimSessionService.ValueDataType.DataTypeString,
                        itemField = (object)this.ObjectId
                    }
                },
                new SimSessionService.Property()
                {
                    nameField = propertyNameField,
                    valueField = new SimSessionService.Value()
                    {
                        dataTypeField = SimSessionService.ValueDataType.DataTypeString,
                        itemField = (object)propertyValueField
                    }
                }
            }
            };

            return entity;
        }

        /// <summary>
        /// A command takes its entity by JSON (it has no marshaler).
        /// </summary>
        protected override void ParseEntity(EntityParser entityParser)
        {
            // Passes this instance to the parser, which fills its properties from the parsed data.
            entityParser.Populate(this);
        }
    }
}
