namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using System.Text.RegularExpressions;
  using Ixvoto.RuleEngine;
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Scenarios;
  using SimCentral.Server.LibraryManagement.Interfaces;
  using SimCentral.Server.Shared;
  using SimCentral.Server.SimulationBuilding.Engineering.Models;
  using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
  using SimCentral.Server.SimulationBuilding.Interfaces;

  /// <summary>
  /// Parser for scenario commands. 
  /// </summary>
  public class ScenarioCommandParser
  {
    #region Private Constants
    private const string Argument1 = "Argument 1";
    private const string Argument2 = "Argument 2";
    private const string Argument3 = "Argument 3";
    private const string Argument4 = "Argument 4";
    private const string Argument5 = "Argument 5";
    private const string Argument6 = "Argument 6";
    #endregion

    #region Fields
    private readonly ISimulation simulation;
    private readonly Keywords keywords = new Keywords();
    /// <summary>
    /// Splits an indexed reference into its name and the bracketed index at the end, e.g.
    /// "F1.T[Water]" gives VarName "F1.T" and IndexName "Water". VarName is greedy, so only the
    /// last bracket pair becomes the index.
    /// </summary>
    private readonly Regex indexNameSearch = new Regex(@"(?<VarName>.*)\[(?<IndexName>[\w\s\._+-=*]+)\]$");
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ScenarioCommandParser" /> class.
    /// </summary>
    /// <param name="simulation">Target simulation</param>
    public ScenarioCommandParser(ISimulation simulation)
    {
      this.simulation = simulation;
      this.keywords.Initialize();
    }

    /// <summary>
    /// Validate whether the command is having valid command and arguments
    /// </summary>
    /// <param name="errorMessage">Error message if any</param>
    /// <returns>Returns whether the Command is valid or Not</returns>
    public static ScenarioEngineErrorsState Parse(out string errorMessage)
    {
      // With no command, this overload always returns InvalidCommandError.
      errorMessage = "Command not specified";
      return ScenarioEngineErrorsState.InvalidCommandError;
    }

    /// <summary>
    /// Validate whether the command is having valid command and arguments
    /// </summary>
    /// <param name="command">IScenarioCommand to be validate</param>
    /// <returns>Returns hr specifies the Command is valid or Not</returns>
    public ScenarioEngineErrorsState Parse(IScenarioCommand command)
    {
      command.ErrorMessage = string.Empty;
      // Command names are matched case-sensitively, so "solve" is reported as an invalid command.
      string commandName = this.keywords.CommandNames.FirstOrDefault(n => n.Equals(command.CommandName, StringComparison.Ordinal));
      if (string.IsNullOrEmpty(commandName))
      {
        ScenarioEngineErrorsState error = ScenarioEngineErrorsState.InvalidCommandError;
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid command {0}", command.CommandName);
        // The id is cleared on any invalid command so a stale object reference is not carried
        // forward.
        command.Arg2ObjectId = 0;
        return error;
      }

      // SOLVE and SCENARIO are handled before the Arg1 keyword lookup, so their Arg1 is not
      // checked against the keyword list.
      if (commandName.Equals("SOLVE", StringComparison.Ordinal))
      {
        return ParseSolveCommand(command);
      }

      if (commandName.Equals("SCENARIO", StringComparison.Ordinal))
      {
        return this.ParseScenario(command);
      }

      List<string> arg1Options = this.keywords.CommandNameArg1S[command.CommandName];
      string arg1 = command.Arg1;
      // Arg1 must be one of the listed options for this command, compared with ordinal,
      // case-sensitive matching.
      if (string.IsNullOrEmpty(arg1Options.FirstOrDefault(a => a.Equals(arg1, StringComparison.Ordinal))))
      {
        ScenarioEngineErrorsState error = ScenarioEngineErrorsState.InvalidCommandError;
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, "Invalid {0} {1} in command {2}", Argument1, command.Arg1, commandName);
        command.Arg2ObjectId = 0;
        return error;
      }

      return this.ParseArguments(commandName, command);
    }

    /// <summary>
    /// Validate Solve Command whether the arguments correct or Not
    /// </summary>
    /// <param name="command">IScenarioCommand</param>
    /// <returns>Returns to specifies Valid or Not</returns>
    private static ScenarioEngineErrorsState ParseSolveCommand(IScenarioCommand command)
    {
      ScenarioEngineErrorsState error = ScenarioEngineErrorsState.InvalidCommandError;
      // SOLVE takes no arguments at all. Each later argument is checked in order, and the first
      // one that is not empty is the one reported.
      if (!string.IsNullOrEmpty(command.Arg1))
      {
        command.ErrorMessage = string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                   Argument1);
        return error;
      }

      return ValidateArg2Arg3Arg4Arg5AndArg6(command);
    }

    /// <summary>
    /// Validate the Scenario command and resolve the scenario it names
    /// </summary>
    /// <param name="command">IScenarioCommand</param>
    /// <returns>Returns validation state</returns>
    private ScenarioEngineErrorsState ParseScenario(IScenarioCommand command)
    {
      ScenarioEngineErrorsState error = ValidateArg(command, command.Arg1, Argument1);
      if (error != ScenarioEngineErrorsState.NoErrors)
      {
        return error;
      }

      string scenarioName = command.Arg1;
      // Scenario names are matched with ordinal, case-sensitive equality.
      Scenario scenario = ((ISimulationScenario)this.simulation).Scenarios.FirstOrDefault(s => s.Name == scenarioName);
      if (scenario == null)
      {
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioWarningMissingScenario, command.Arg1);
        return ScenarioEngineErrorsState.MissingFlowsheetSimulationObject;
      }

      // Arg1 is set to the stored name and the scenario's id is kept in Arg2ObjectId, even though
      // the name came from Arg1.
      command.Arg1 = scenario.Name;
      command.Arg2ObjectId = scenario.ObjectId;
      return ValidateArg2Arg3Arg4Arg5AndArg6(command);
    }

    /// <summary>
    /// Validate the Other Commands in the Scenario Commands List
    /// </summary>
    /// <param name="commandName">Command Name</param>
    /// <param name="command">IScenarioCommand</param>
    /// <returns>Returns Validation State</returns>
    private ScenarioEngineErrorsState ParseArguments(string commandName, IScenarioCommand command)
    {
      ScenarioEngineErrorsState error = ScenarioEngineErrorsState.NoErrors;
      command.ErrorMessage = string.Empty;
      // A command name with no case here returns NoErrors with no argument checks.
      switch (commandName)
      {
        case "VARIABLE":
          error = this.ParseVariable(command);
          break;
        case "PARAMETER":
          error = this.ParseParameter(command);
          break;
        case "SNAPSHOT":
          error = this.ParseSnapshot(command);
          break;
        case "RUN":
          error = this.ParserForRunCommand(command);
          break;
        case "SOLVER":
        case "MODE":
          error = ValidateArg2Arg3Arg4Arg5AndArg6(command);
          break;
      }

      return error;
    }

    /// <summary>
    /// Validates the Parameter
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private ScenarioEngineErrorsState ParseParameter(IScenarioCommand command)
    {
      // An empty Arg2 returns the ValidateArg error with the id already cleared.
      ScenarioEngineErrorsState error = ValidateArg(command, command.Arg2, Argument2);
      if (error == ScenarioEngineErrorsState.NoErrors)
      {
        IParameterInstance parameter;
        bool isModelTypeDeleted = false;
        Shared.ISimObject simObject;
        // The stored object id is tried first. The name is searched only when there is no id or
        // the handle is not found, so a renamed parameter keeps resolving through its id.
        if (command.Arg2ObjectId > 0 && this.simulation.MainIFlowsheet.PrimaryKeyDictionary.TryGetValueFromHandle(command.Arg2ObjectId, out simObject))
        {
          parameter = simObject as IParameterInstance;

          // Need to check if the parameter related ModelType is deleted then we don't have to search for the same name.
          // During Scenario Replay, All the Job commands will be recorded once and it is not recorded for each objecttype instance.
          // So the deleted instance will be null and the name will not be there in the dictionary. 
          // Hence this caused Hard error while replaying and shows the model in inconsistent state.
          // Rather we will mark with non-hard error and let the Job to execute further.
          isModelTypeDeleted = IsModeltypeDeleted(parameter, this.simulation.PrimaryKeyDictionary);

          // The command object id was of parameter instance defined in extension model, so searching with the name.
          if (parameter != null && ((ModelBase)parameter.Owner).ExtensionModel)
          {
            parameter = this.ParseParameter(command.Arg2, command);
          }
        }
        else
        {
          parameter = this.ParseParameter(command.Arg2, command);
        }

        if (parameter == null || isModelTypeDeleted)
        {
          // The id is cleared so a missing parameter does not leave an id that a later parse would
          // trust.
          command.Arg2ObjectId = 0;
          command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioWarningMissingParameter, command.Arg2);
          return ScenarioEngineErrorsState.MissingFlowsheetSimulationObject;
        }

        // Switch parameters return here with no check on Arg4 to Arg6. Other parameters must leave
        // Arg4, Arg5 and Arg6 empty, while Arg3 is not checked.
        if (parameter.LmParameterDataType == LmParameterDataType.Switch)
        {
          return error;
        }

        return ValidateArg4Arg5AndArg6(command);
      }

      return error;
    }

    /// <summary>
    /// Validates the Variable
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private ScenarioEngineErrorsState ParseVariable(IScenarioCommand command)
    {
      ScenarioEngineErrorsState error = ValidateArg(command, command.Arg2, Argument2);
      if (error == ScenarioEngineErrorsState.NoErrors)
      {
        IVariableInstance instance;
        bool isModelTypeDeleted = false;
        IVariableInstance isInstance;
        // simulation.PrimaryKeyVariableDictionary will not contain deleted variables instances. So we are validating wit hthe existence of variable name.
        if (command.Arg2ObjectId > 0 && ScenarioCommand.GetVariableInstance(this.simulation.PrimaryKeyVariableDictionary, command.Arg2ObjectId, out isInstance))
        {
          instance = isInstance;
          isModelTypeDeleted = IsModeltypeDeleted(instance, this.simulation.PrimaryKeyDictionary);

          // The command object id was of variable instance defined in extension model, so searching with the name.
          if (instance != null && ((IModelBase)instance.Owner).ExtensionModel)
          {
            instance = this.ParseVariable(command.Arg2, command);
          }
        }
        else
        {
          instance = this.ParseVariable(command.Arg2, command);
        }

        // re-check the variable instance with index element
        if (!this.ValidateIndexForArrayVariableInstance(command.Arg2, command, instance))
        {
          instance = null;
        }

        if (instance == null || isModelTypeDeleted)
        {
          command.Arg2ObjectId = 0;
          command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioWarningMissingVariable, command.Arg2);
          return ScenarioEngineErrorsState.MissingFlowsheetSimulationObject;
        }

        // need to check for the variable instance arg4 should pass units, when it is not empty
        if (!string.IsNullOrEmpty(command.Arg4))
        {
          // A unit in Arg4 must belong to the variable's type. If the type cannot be resolved, the
          // unit is rejected rather than accepted blindly.
          VariableType variableType = SystemVariableTypes.GetVariableTypeObject(instance.VarType);

          if (variableType == null || !variableType.CheckIfUnitExists(command.Arg4))
          {
            command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioWarningInvalidVariableUnits, command.Arg4);
            return ScenarioEngineErrorsState.InvalidCommandError;
          }
        }

        // SET allows Arg3 and Arg4 and rejects only Arg5 and Arg6. SPECIFY and CALCULATE reject
        // everything from Arg3 on. RAMP requires Arg3 and Arg5.
        if (command.Arg1.Equals("SET", StringComparison.Ordinal))
        {
          return ValidateArg5AndArg6(command);
        }
        else if (command.Arg1.Equals("SPECIFY", StringComparison.Ordinal) || command.Arg1.Equals("CALCULATE", StringComparison.Ordinal))
        {
          return ValidateArg3Arg4Arg5AndArg6(command);
        }
        else if (command.Arg1.Equals("RAMP", StringComparison.Ordinal))
        {
          return this.ValidateArgumentForScenarioRampCommand(command, instance);
        }
      }

      // Any other Arg1 falls through and returns NoErrors, with no check on the remaining
      // arguments.
      return error;
    }

    /// <summary>
    /// Validate the variable Instance index
    /// </summary>
    /// <param name="arg2">variable name</param>
    /// <param name="command">Scenario Command</param>
    /// <param name="variableInstance">IVariableInstance</param>
    /// <returns>Returns true if element exists in array variable</returns>
    private bool ValidateIndexForArrayVariableInstance(string arg2, IScenarioCommand command, IVariableInstance variableInstance)
    {
      if (variableInstance != null)
      {
        // Scalars need no index. Arrays must name an element that exists.
        if (!variableInstance.IsScalar)
        {
          // match the regex with the given string
          if (command.Arg2IndexName.IsNullOrEmpty())
          {
            this.ParseVariable(arg2, command);
          }

          return variableInstance.GetArrayElement(command.Arg2IndexName) != null;
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Validate the arguments of the ramp command
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <param name="variableInstance">Variable Instance</param>
    /// <returns>Returns command excution state for Arg3 and Arg5</returns>
    private ScenarioEngineErrorsState ValidateArgumentForScenarioRampCommand(IScenarioCommand command, IVariableInstance variableInstance)
    {
      // The element is checked only when an index name was captured and Arg2 still has the bracket
      // form, so a plain name skips this check.
      if (!string.IsNullOrEmpty(command.Arg2IndexName) && this.indexNameSearch.Match(command.Arg2).Success && variableInstance.GetArrayElement(command.Arg2IndexName) == null)
      {
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioWarningMissingVariableElement, command.Arg2IndexName);
        return ScenarioEngineErrorsState.MissingFlowsheetSimulationObject;
      }

      // A ramp needs Arg3 and a non-negative numeric Arg5.
      return ValidateMissingArg3AndArg5(command);
    }

    /// <summary>
    /// Wrapper method for Parsing Active Variable
    /// </summary>
    /// <param name="arg2">variable name</param>
    /// <param name="command">Command</param>
    /// <returns>returns activeElement</returns>
    private IVariableInstance ParseVariable(string arg2, IScenarioCommand command)
    {
      string parsedArg = arg2;
      // parsedArg stays the full text when there is no bracket suffix, so plain names are looked
      // up unchanged.
      this.ParseSimObjectMatch(arg2, command, ref parsedArg);
      IVariableInstance varInstance = this.simulation.MainIFlowsheet.FindVariable(parsedArg);
      // Arg2Name is set even when the lookup fails, and holds the name without its index.
      command.Arg2Name = parsedArg;
      if (varInstance != null)
      {
        command.Arg2ObjectId = varInstance.ObjectId;
      }

      return varInstance;
    }

    /// <summary>
    /// Parses the sim object regex search.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <param name="command">The command.</param>
    /// <param name="varName">Name of the variable.</param>
    public void ParseSimObjectMatch(string arg, IScenarioCommand command, ref string varName)
    {
      // On a failed match, varName and Arg2IndexName are left as they were, so an index from an
      // earlier parse can remain on the command.
      Match match = this.indexNameSearch.Match(arg);
      if (match.Success)
      {
        varName = match.Groups["VarName"].Value;
        command.Arg2IndexName = match.Groups["IndexName"].Value;
      }
    }

    /// <summary>
    /// Wrapper method for Parsing Parameter
    /// </summary>
    /// <param name="arg2">Parameter Name</param>
    /// <param name="command">Command</param>
    /// <returns>returns activeElement</returns>
    private IParameterInstance ParseParameter(string arg2, IScenarioCommand command)
    {
      string parsedArg = arg2;
      // The index suffix is stripped the same way as for variables before the name lookup.
      this.ParseSimObjectMatch(arg2, command, ref parsedArg);

      IParameterInstance paramInstance = this.simulation.MainFlowsheet.FindParameter(parsedArg);
      command.Arg2Name = parsedArg;
      if (paramInstance != null)
      {
        command.Arg2ObjectId = paramInstance.ObjectId;
      }

      return paramInstance;
    }

    /// <summary>
    /// Determines whether the give simulation object is part of deleted model type.
    /// </summary>
    /// <param name="simObject">The object to be checked for deletion.</param>
    /// <param name="dictionary">The model type dictionary to which the object belong.</param>
    /// <returns>True if the object is part of deleted object type; False otherwise.</returns>
    private static bool IsModeltypeDeleted(Shared.ISimObject simObject, KeyDictionary dictionary)
    {
      if (simObject == null)
      {
        return false;
      }

      bool isAnyDeletedModelTypeInOwnerPath = false;

      // The variable instance can be an array element. So the owner will be a array-element owner, not the actual simulation/model.
      // In that case, the model type check should actually checked for the array-element owner parent chain.
      IIntModelBase owner = simObject.Owner as IIntModelBase;
      // Walks every owner up the chain, because an array element's direct owner is the array
      // element owner and not the model whose type may be deleted.
      while (owner != null)
      {
        if (((IModelBase)owner).ModelTypeDeleted)
        {
          isAnyDeletedModelTypeInOwnerPath = true;
          break;
        }

        // The loop ends when an owner is not an IIntModelBase, which also happens at the top of
        // the chain.
        owner = ((Shared.ISimObject)owner).Owner as IIntModelBase;
      }

      return isAnyDeletedModelTypeInOwnerPath;
    }

    /// <summary>
    /// Parses the snapshot.
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns the ScenarioEngineErrorsState.</returns>
    private ScenarioEngineErrorsState ParseSnapshot(IScenarioCommand command)
    {
      command.ErrorMessage = string.Empty;
      ScenarioEngineErrorsState error = ScenarioEngineErrorsState.NoErrors;
      // SAVE names a new snapshot, so no existing snapshot is looked up. An empty name is accepted
      // here.
      if (command.Arg1.Equals("SAVE", StringComparison.Ordinal))
      {
        error = this.ValidateScenarioName(command, error);
        return error;
      }

      error = ValidateArg(command, command.Arg2, Argument2);
      if (error == ScenarioEngineErrorsState.NoErrors)
      {
        Engineering.Snapshots.Snapshot snapshot = this.UpdateSnapshotNameAndObjectId(command);

        if (snapshot == null)
        {
          command.ErrorMessage = string.Format(
                 CultureInfo.CurrentCulture,
                 Resources.StringResources.ScenarioWarningMissingSnapshot,
                 command.Arg2);
          return ScenarioEngineErrorsState.MissingFlowsheetSimulationObject;
        }

        return ValidateArg3Arg4Arg5AndArg6(command);
      }

      return error;
    }

    /// <summary>
    /// To validate the Scenario Name during Save command
    /// </summary>
    /// <param name="command">IScenarioCommand</param>
    /// <param name="error">ScenarioEngineErrorsState</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private ScenarioEngineErrorsState ValidateScenarioName(IScenarioCommand command, ScenarioEngineErrorsState error)
    {
      // The name is set while verifying the Name Rule when the command is created,
      // hence validating that name
      if (string.IsNullOrEmpty(command.Arg2))
      {
        return error;
      }

      try
      {
        RuleValidator.ValidateNameRule(this.simulation.SimManager.NamingRuleFactory.SimulationChildCollectionNamingRule(), command.Arg2);
      }
      catch (RulesValidationException ex)
      {
        error = ScenarioEngineErrorsState.InvalidCommandError;
        // The rule message is itself used as the format string, filled with 1 and the command
        // name.
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, ex.Message, 1, command.CommandName);
      }

      return error;
    }

    /// <summary>
    /// Updates the name of the snapshot.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns>Returns the snapshot</returns>
    private Engineering.Snapshots.Snapshot UpdateSnapshotNameAndObjectId(IScenarioCommand command)
    {
      long snapshotId = command.Arg2ObjectId;
      // The id is tried first, so a renamed snapshot still resolves. The name match is only a
      // fallback.
      Engineering.Snapshots.Snapshot snapshot = this.simulation.Snapshots.FirstOrDefault(s => s.ObjectId == snapshotId);

      if (snapshot != null)
      {
        // Arg2 is rewritten to the stored snapshot name, so later steps see the current spelling.
        if (!command.Arg2.Equals(snapshot.Name, StringComparison.OrdinalIgnoreCase))
        {
          command.Arg2 = snapshot.Name;
        }
      }
      else
      {
        // Name matching here ignores case, unlike the ordinal matching used for command keywords
        // and scenario names.
        snapshot = this.simulation.Snapshots.FirstOrDefault(s => s.Name.Equals(command.Arg2, StringComparison.OrdinalIgnoreCase));

        if (snapshot != null)
        {
          command.Arg2ObjectId = snapshot.ObjectId;
        }
      }

      return snapshot;
    }

    /// <summary>
    /// Validates the Argument
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <param name="arg">argument value</param>
    /// <param name="argNumber">argument number</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg(IScenarioCommand command, string arg, string argNumber)
    {
      command.ErrorMessage = string.Empty;
      ScenarioEngineErrorsState error = ScenarioEngineErrorsState.NoErrors;
      if (string.IsNullOrEmpty(arg))
      {
        error = ScenarioEngineErrorsState.InvalidCommandError;
        command.ErrorMessage = string.Format(
                  CultureInfo.CurrentCulture,
                  Resources.StringResources.ScenarioInvalidArgument,
                  argNumber,
                  command.CommandName);
        // The id is cleared along with the error, so a blank argument never keeps a resolved
        // object.
        command.Arg2ObjectId = 0;
      }

      return error;
    }

    /// <summary>
    /// validates the Run command
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private ScenarioEngineErrorsState ParserForRunCommand(IScenarioCommand command)
    {
      // STEADYSTATE takes no arguments beyond Arg1.
      if (command.Arg1.Equals("STEADYSTATE", StringComparison.Ordinal))
      {
        return ValidateArg2Arg3Arg4Arg5AndArg6(command);
      }

      if (string.IsNullOrEmpty(command.Arg2))
      {
        command.ErrorMessage = string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.StringResources.ScenarioInvalidArgument,
                   Argument2,
                   command.CommandName);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      // UNTIL with a non-numeric Arg2 is treated as a condition expression. A numeric Arg2, e.g.
      // "10", is kept as a plain value.
      bool isTestConditionTrim = IsScenarioTestConditionForUntil(command.Arg1, command.Arg2);
      if (isTestConditionTrim)
      {
        // An existing condition object is reused, and only its expression is replaced.
        if (command.ScenarioCondition == null)
        {
          command.ScenarioCondition = new ScenarioCondition(this.simulation);
        }

        ScenarioEngineErrorsState setExpressionError = command.ScenarioCondition.SetExpression(command.Arg2, command);
        if (setExpressionError != ScenarioEngineErrorsState.NoErrors)
        {
          return setExpressionError;
        }
      }
      else
      {
        // A stale condition is dropped, so a command edited away from the condition form does not
        // keep evaluating the old expression.
        command.ScenarioCondition = null;
      }

      // STEPS and condition forms must leave Arg3 empty. Other run forms allow Arg3 and reject
      // Arg4 to Arg6.
      if (command.Arg1.Equals("STEPS", StringComparison.Ordinal) || isTestConditionTrim)
      {
        return ValidateArg3Arg4Arg5AndArg6(command);
      }

      return ValidateArg4Arg5AndArg6(command);
    }

    /// <summary>
    /// Determines whether [is scenario test condition for until] [the specified argument1].
    /// </summary>
    /// <param name="arg1">The argument1.</param>
    /// <param name="arg2">The argument2.</param>
    /// <returns>
    ///   <c>true</c> if [is scenario test condition for until] [the specified argument1]; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsScenarioTestConditionForUntil(string arg1, string arg2)
    {
      double number;
      // Parsing uses the current culture, so "1,5" may count as a number under some cultures and
      // as an expression under others.
      return arg1.Equals("UNTIL", StringComparison.Ordinal) && !double.TryParse(arg2, out number);
    }

    /// <summary>
    /// validates the Arg 2, Arg3, Arg4, Arg 5, Arg6
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg2Arg3Arg4Arg5AndArg6(IScenarioCommand command)
    {
      if (!string.IsNullOrEmpty(command.Arg2))
      {
        command.ErrorMessage = string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                   Argument2);
        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ValidateArg3Arg4Arg5AndArg6(command);
    }

    /// <summary>
    /// validates the Arg 3, Arg4, Arg 5, Arg6
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg3Arg4Arg5AndArg6(IScenarioCommand command)
    {
      if (!string.IsNullOrEmpty(command.Arg3))
      {
        command.ErrorMessage = string.Format(
                 CultureInfo.CurrentCulture,
                 Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                 Argument3);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ValidateArg4Arg5AndArg6(command);
    }

    /// <summary>
    /// validates the Arg 4, Arg 5, Arg6
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg4Arg5AndArg6(IScenarioCommand command)
    {
      if (!string.IsNullOrEmpty(command.Arg4))
      {
        command.ErrorMessage = string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                   Argument4);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ValidateArg5AndArg6(command);
    }

    /// <summary>
    /// validates the Arg 5, Arg6
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg5AndArg6(IScenarioCommand command)
    {
      if (!string.IsNullOrEmpty(command.Arg5))
      {
        command.ErrorMessage = string.Format(
                   CultureInfo.CurrentCulture,
                   Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                   Argument5);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ValidateArg6(command);
    }

    /// <summary>
    /// Validates whether the Arg6 is proper or Not
    /// </summary>
    /// <param name="command">Scenario Command</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateArg6(IScenarioCommand command)
    {
      // Clearing the message here means every successful pass through the Arg2 to Arg6 chain ends
      // with an empty ErrorMessage.
      command.ErrorMessage = string.Empty;
      if (!string.IsNullOrEmpty(command.Arg6))
      {
        command.ErrorMessage = string.Format(
                 CultureInfo.CurrentCulture,
                 Resources.StringResources.ScenarioArgumentNotRequiredStatusMessage,
                 Argument6);
        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ScenarioEngineErrorsState.NoErrors;
    }

    /// <summary>
    /// Validates the Arg3 and Arg5 command
    /// </summary>
    /// <param name="command">IScenarioCommand</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateMissingArg3AndArg5(IScenarioCommand command)
    {
      if (string.IsNullOrEmpty(command.Arg3))
      {
        command.ErrorMessage = string.Format(
           CultureInfo.CurrentCulture,
           Resources.StringResources.ScenarioArgumentRequiredStatusMessage,
           Argument3);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ValidateMissingArg5(command);
    }

    /// <summary>
    /// Validates the Arg5 command
    /// </summary>
    /// <param name="command">IScenarioCommand</param>
    /// <returns>Returns ScenarioEngineErrorsState</returns>
    private static ScenarioEngineErrorsState ValidateMissingArg5(IScenarioCommand command)
    {
      // The message is cleared so a success leaves no text from an earlier check.
      command.ErrorMessage = string.Empty;
      if (string.IsNullOrEmpty(command.Arg5))
      {
        command.ErrorMessage = string.Format(
           CultureInfo.CurrentCulture,
           Resources.StringResources.ScenarioArgumentRequiredStatusMessage,
           Argument5);

        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      double stepValue;
      // Zero is allowed and only negative or non-numeric values fail. For example "0" passes, "-1"
      // fails and "abc" fails.
      if (!double.TryParse(command.Arg5, out stepValue) || stepValue < 0)
      {
        command.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.StringResources.ScenarioInvalidArgumentValue, Argument5);
        return ScenarioEngineErrorsState.InvalidCommandError;
      }

      return ScenarioEngineErrorsState.NoErrors;
    }

    /// <summary>
    /// Updates the scenarios commands when the user renames the model.
    /// </summary>
    /// <param name="scenarios">Scenarios collection.</param>
    /// <param name="oldName">The old model parameter name.</param>
    /// <param name="newName">The new model parameter name.</param>
    internal static void UpdateScenariosOnModelRename(Collection<Scenario> scenarios, string oldName, string newName)
    {
      // An empty old name would match nothing useful, so the scenarios are left untouched.
      if (string.IsNullOrEmpty(oldName))
      {
        return;
      }
      
      foreach (Scenario scenario in scenarios)
      {
        scenario.UpdateOnModelRename(oldName, newName);
      }
    }
  }
}
