using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    /// <summary>
    /// ScenarioCommand class
    /// </summary>
    [DataContract]
    public class ScenarioCommand : SimObject, IErrorReport, IScenarioCommand
    {
        private const string NamePrefix = "SC";

        /// <summary>
        /// The error state of container
        /// </summary>
        private readonly Errors.LeafErrorState errorState;

        private readonly ScenarioCommandParser commandParser;
        private string arg2;

        /// <summary>
        /// Gets or sets the error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets the command Name
        /// </summary>
        public string CommandName { get; set; }

        /// <summary>
        /// Gets or sets the arg1
        /// </summary>
        /// <value>The command arg1.</value>
        public string Arg1 { get; set; }

        /// <summary>
        /// Gets or sets the arg2.
        /// </summary>
        /// <value>The command arg2.</value>
        public string Arg2
        {
            get
            {
                return this.arg2;
            }

            set
            {
                // Runs before the field changes, so ResetObjectId can compare the new value with
                // the old one.
                ResetObjectId(value);
                this.arg2 = value;
            }
        }

        /// <summary>
        /// Gets or sets the arg3.
        /// </summary>
        /// <value>The command arg3.</value>
        public string Arg3 { get; set; }

        /// <summary>
        /// Gets or sets the arg4.
        /// </summary>
        /// <value>The command arg4.</value>
        public string Arg4 { get; set; }

        /// <summary>
        /// Gets or sets the arg5.
        /// </summary>
        /// <value>The command arg5.</value>
        public string Arg5 { get; set; }

        /// <summary>
        /// Gets or sets the arg6.
        /// </summary>
        /// <value>The command arg6.</value>
        public string Arg6 { get; set; }

        /// <summary>
        /// Gets or sets the object id of arg2(variable or parameter)
        /// </summary>
        public long Arg2ObjectId { get; set; }

        /// <summary>
        /// Gets or sets the index name of arg2 if array parameter
        /// </summary>
        public string Arg2IndexName { get; set; }

        /// <summary>
        /// Gets or sets Arg2 object name
        /// </summary>
        public string Arg2Name { get; set; }

        /// <summary>
        /// Gets or sets the  variable or parameter type
        /// </summary>
        public string VariableOrParameterRealType { get; set; }

        /// <summary>
        /// Gets or sets default unit for available types.
        /// </summary>
        public string DefaultUnit { get; set; }

        /// <summary>
        /// Gets or sets the Parameter Data Type.
        /// </summary>
        public string ParameterDataType { get; set; }

        /// <summary>
        /// Gets or sets the Parameter Enum Values.
        /// </summary>
        public string ParameterEnumValues { get; set; }

        /// <summary>
        /// Gets a value indicating whether if this command has a parsing error
        /// </summary>
        public bool IsParserError
        {
            get
            {
                return this.errorState.HasParserError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether if this command has a stale error
        /// </summary>
        public bool IsStaleError
        {
            get
            {
                return this.errorState.HasStaleError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether if this command has solver auto command
        /// </summary>
        public bool IsSolverAuto
        {
            get
            {
                bool isSolverAuto = false;

                // Exact, case-sensitive comparison; "solver auto" does not count.
                if (CommandName == "SOLVER" && Arg1 =="AUTO")
                {
                    isSolverAuto = true;
                }

                return isSolverAuto;
            }
        }

        /// <summary>
        /// Gets or sets the ScenarioCondition associated with this command.
        /// </summary>
        public IScenarioCondition ScenarioCondition { get; set; }

        /// <summary>
        /// initializes a new instance of the <see cref="ScenarioCommand"/> class using the specified owner and name.
        /// </summary>
        /// <param name="owner">Name of the owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="commandParser">Class responsible for parsing the command</param>
        public ScenarioCommand(ISimObject owner, string name, ScenarioCommandParser commandParser)
            : this(owner, name, ItemTypes.ScenarioCommand, commandParser)
        {
        }

        /// <summary>
        /// initializes a new instance of the <see cref="ScenarioCommand"/> class using the specified owner, name and type
        /// </summary>
        /// <param name="owner">Name of the owner</param>
        /// <param name="name">The name</param>
        /// <param name="type">The item type</param>
        /// <param name="commandParser">Class responsible for parsing the command</param>
        public ScenarioCommand(ISimObject owner, string name, ItemTypes type, ScenarioCommandParser commandParser)
            : base(owner, name, type)
        {
            this.errorState = new Errors.LeafErrorState(this);
            this.commandParser = commandParser;
        }

        /// <summary>
        /// initializes a new instance of the <see cref="ScenarioCommand"/> class using the specified owner, name and source command
        /// </summary>
        /// <param name="owner">Name of the owner</param>
        /// <param name="name">The name</param>
        /// <param name="source">The source command</param>
        public ScenarioCommand(ISimObject owner, string name, ScenarioCommand source)
            : base(owner, name, source, ItemTypes.ScenarioCommand)
        {
            this.errorState = new Errors.LeafErrorState(this);
            // The copy shares the source's parser instance instead of making a new one.
            this.commandParser = source.commandParser;
            this.InitializeCommand(source);
        }

        /// <summary>
        /// Initializes the scenario command when copy constructor is used.
        /// </summary>
        /// <param name="source">The command scenario to be instantiated from.</param>
        private void InitializeCommand(ScenarioCommand source)
        {
            this.Arg1 = source.Arg1;
            // Writes the field directly so the Arg2 setter does not reset Arg2ObjectId; the copied
            // object id stays valid.
            this.arg2 = source.Arg2;
            this.Arg3 = source.Arg3;
            this.Arg4 = source.Arg4;
            this.Arg5 = source.Arg5;
            this.Arg6 = source.Arg6;
            this.CommandName = source.CommandName;
            this.Arg2Name = source.Arg2Name;
            this.Arg2IndexName = source.Arg2IndexName;
            this.Arg2ObjectId = source.Arg2ObjectId;
            this.DefaultUnit = source.DefaultUnit;
            this.ParameterDataType = source.ParameterDataType;
            this.ParameterEnumValues = source.ParameterEnumValues;
            this.VariableOrParameterRealType = source.VariableOrParameterRealType;
        }

        /// <summary>
        /// Copy Item
        /// </summary>
        /// <param name="parent"> the parent </param>
        /// <param name="newName"> the new name</param>
        /// <returns> the copy</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            var scenarioCommand = new ScenarioCommand(parent, newName, this);
            // The copy is parsed straight away so its error state, and the owner's, match its
            // arguments.
            scenarioCommand.Parse(false);
            return scenarioCommand;
        }

        /// <summary>
        /// Return the unique scenario command name
        /// </summary>
        /// <param name="scenario"> the scenario owner</param>
        /// <returns> a unique name</returns>
        public static string GetUniqueName(IScenario scenario)
        {
            // Uniqueness depends only on the scenario's counter, e.g. a counter at 4 gives "SC 5".
            return "SC " + scenario.NextUniqueId();
        }

        /// <summary>
        /// The Parse method parses the Command.
        /// </summary>
        /// <param name="isRun">has it been run</param>
        public void Parse(bool isRun = false)
        {
            try
            {
                if (this.commandParser != null)
                {
                    var errorsState = this.commandParser.Parse(this);
                    // An object id of zero means Arg2 is not resolved to a model object, so there
                    // is nothing to read its type or unit from.
                    if (Arg2ObjectId > 0)
                    {
                        SetArg2RelatedAttributes();
                    }
                    // The error state is set after the Arg2 attributes, but any exception here is
                    // logged and swallowed, leaving the earlier error state and Revision
                    // unchanged.
                    this.errorState.SetError(errorsState);
                    this.Revision++;
                }
            }
            catch(Exception exception)
            {
                LogUtilities.LogError(exception);
            }
        }

        /// <summary>
        /// set the error state
        /// </summary>
        public void SetError(ScenarioEngineErrorsState errorsState)
        {
            this.errorState.SetError(errorsState);
        }

        /// <summary>
        /// set the Solver error state
        /// </summary>
        public void SetSolverError(ScenarioEngineErrorsState errorsState)
        {
            var errorStateBefore = this.errorState.CreatePersistedErrorState();
            this.errorState.SetSolverError(errorsState);
            // A changed flag raises the revision, so the command is sent to the clients again.
            if (!this.errorState.Equals(errorStateBefore))
            {
                this.Revision++;
            }
        }
        /// <summary>
        /// Rename the variable or parameter instance referenced by arg2.
        /// </summary>
        /// <param name="oldName">Old name</param>
        /// <param name="newName">New name</param>
        public void RenameVariableOrParameter(string oldName, string newName)
        {
            // find the end of the object name in the arg2 value by looking for the first occurrence of '.' staring from the left
            int endOfName = this.arg2.IndexOf('.');
            // Returns when arg2 has no '.' or starts with one, since there is no object name to
            // swap; a bare object name is therefore never renamed.
            if (endOfName <= 0)
            {
                return;
            }

            //// Extract from the arg2 value the substring that starts at the occurrence
            //// of the '.' and stops at the end of the string.  This is how the full attribute name

            // is stripped of the object name.
            string property = arg2.Substring(endOfName, arg2.Length - endOfName);

            ////Combine these two parts to make the argument to be replaced.
            var oldValue = StringUtilities.FormatWith("{0}{1}", oldName, property);

            // Combine with the new object name, and the retained attribute part to make the replacing argument value
            var newValue = StringUtilities.FormatWith("{0}{1}", newName, property);

            // Check before replacing that only the object name will be replaced.
            if (this.arg2.Equals(oldValue, StringComparison.OrdinalIgnoreCase))
            {
                // Conduct the replacement, keeping only the changed object name, and the remaining attribute
                // as it was before.
                this.arg2 = newValue;

                // Starts from the new text; ParseSimObjectMatch may replace it by reference with
                // the matched object name, which becomes Arg2Name.
                string argumentName = newValue;

                this.commandParser.ParseSimObjectMatch(this.arg2, this, ref argumentName);

                this.Arg2Name = argumentName;

                // Revision only rises when a replacement actually happened. The field is written
                // directly, so Arg2ObjectId is kept across the rename.
                this.Revision++;
            }
        }

        /// <summary>
        /// sets arg2 for the scenario command.
        /// </summary>
        private void SetArg2RelatedAttributes()
        {
            // Assumes the top object is an ISimulationInternal.
            var simulation = (ISimulationInternal)this.TopObject;

            if (CommandName.Equals("VARIABLE", StringComparison.Ordinal))
            {
                if (this.Arg1.Equals("SET", StringComparison.Ordinal) || this.Arg1.Equals("RAMP", StringComparison.Ordinal))
                {
                    // Only SET and RAMP variable commands look up type and unit; other VARIABLE
                    // subcommands keep the previous values.
                    GetVariableInstance(simulation.PrimaryKeyVariableDictionary, Arg2ObjectId, out var variableInstance);

                    this.VariableOrParameterRealType = variableInstance.VarType;
                    DefaultUnit = variableInstance.DefaultUnit;
                }
            }

            if (CommandName.Equals("PARAMETER", StringComparison.Ordinal))
            {
                // Lookups by Arg2ObjectId, which was checked to be greater than zero before this
                // is called.
                simulation.PrimaryKeyParameterDictionary.TryGetValue(Arg2ObjectId, out IParameterInstance parameterInstance);
                this.VariableOrParameterRealType = parameterInstance.ParameterType;
                DefaultUnit = parameterInstance.DefaultUnit;
                ParameterDataType = parameterInstance.LmParameterDataType.ToString();
                ParameterEnumValues = parameterInstance.ParameterEnumValues;
            }
        }

        /// <summary>
        /// If object has changed and command is a VARIABLE or PARAMETER command reset the ObjectID to 0.
        /// </summary>
        /// <param name="arg2Value"></param>
        private void ResetObjectId(string arg2Value)
        {
            // Without a command name and first argument there is no way to tell whether Arg2 names
            // an object, so the id is left as it is.
            if (string.IsNullOrEmpty(CommandName) || string.IsNullOrEmpty(Arg1))
            {
                return;
            }
            
            // A change in case only keeps the id, because names compare ignoring case; a null new
            // value throws here.
            if (!arg2Value.Equals(this.arg2, StringComparison.OrdinalIgnoreCase))
            {
                if (CommandName.Equals("VARIABLE", StringComparison.Ordinal) ||
                    CommandName.Equals("PARAMETER", StringComparison.Ordinal) ||
                        CommandName.Equals("SNAPSHOT", StringComparison.Ordinal))
                {
                    // Zero marks the id as unresolved until the next parse sets it again.
                    Arg2ObjectId = 0;
                }
            }
        }
        #region IErrorReport Members

        /// <summary>
        /// Gets the debug name of the object.
        /// </summary>
        public string DebugName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Gets the ErrorState of the object.
        /// </summary>
        public IErrorState ErrorState
        {
            get
            {
                return this.errorState;
            }
        }

        /// <summary>
        /// Gets the ErrorStateOwner of the object.
        /// </summary>
        public IErrorReport ErrorStateOwner
        {
            get
            {
                return this.Owner as IErrorReport;
            }
        }

        /// <summary>
        /// A child error state has changed
        /// </summary>
        /// <param name="hasError">The new input error state.</param>
        public void ChildInputErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child parser error state has changed
        /// </summary>
        /// <param name="hasError">The new input error state.</param>
        public void ChildParserErrorChanged(bool hasError)
        {
            // Passes the change up to the owning scenario; assumes the owner implements
            // IErrorReport, or this throws.
            this.ErrorStateOwner.ChildParserErrorChanged(hasError);
        }

        /// <summary>
        /// A child input out of range error state has changed.
        /// </summary>
        /// <param name="hasError">The new input out of range error state.</param>
        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child correllation out of range error state has changed.
        /// </summary>
        /// <param name="hasError">The new correllation out of range error state.</param>
        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child specificaiton error state has changed.
        /// </summary>
        /// <param name="hasError">The new specification error state.</param>
        public void ChildSpecificationErrorChanged(bool hasError)
        {
        }

        /// <summary>
        /// A child stale error state has changed.
        /// </summary>
        /// <param name="hasError">The new stale error state.</param>
        public void ChildStaleErrorChanged(bool hasError)
        {
            this.ErrorStateOwner.ChildStaleErrorChanged(hasError);
        }

        /// <summary>
        /// A child Solver error state has changed.
        /// </summary>
        /// <param name="hasError">The new Solver error state.</param>
        public void ChildSolverErrorChanged(bool hasError)
        {
        }
        
        #endregion IErrorReport Members

        /// <summary>
        /// Gets the variable instance with the specified object id.
        /// </summary>
        /// <param name="variableDictionary">The variables by object id.</param>
        /// <param name="objectID">The object id.</param>
        /// <param name="varObject">The variable instance found, or null.</param>
        /// <returns>true if the variable was found</returns>
        public static bool GetVariableInstance(IReadOnlyDictionary<long, (ISimObject, int)> variableDictionary, long objectID, out IVariableInstance varObject)
        {
            if (variableDictionary.TryGetValue(objectID, out var entry))
            {
                // The dictionary value pairs a model kernel with an index into it; the wrapper
                // reads the variable at that index.
                var modelKernel = (NewCode.ModelKernel)entry.Item1;
                varObject = new NewCode.VariableWrapper(modelKernel, entry.Item2);
                return true;
            }

            varObject = null;
            return false;
        }

        /// <summary>
        /// Gets the command data of this command.
        /// </summary>
        public ScenarioCommandData ScenarioCommandData
        {
            get
            {
                // Built fresh on each read; only the command name and six arguments are included,
                // not resolved ids, units or types.
                var commandData = new ScenarioCommandData();
                commandData.Arg1 = this.Arg1;
                commandData.Arg2 = this.Arg2;
                commandData.Arg3 = this.Arg3;
                commandData.Arg4 = this.Arg4;
                commandData.Arg5 = this.Arg5;
                commandData.Arg6 = this.Arg6;
                commandData.CommandName = this.CommandName;
                return commandData;
            }
        }
    }
}
