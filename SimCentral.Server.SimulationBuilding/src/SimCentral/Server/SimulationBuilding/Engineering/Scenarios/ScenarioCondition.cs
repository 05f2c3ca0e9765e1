/*
 * Turns a scenario condition string into a compiled predicate over a map from variable name to
 * operand, and checks the variables it names. SetExpression lexes and parses the text, takes
 * identifier tokens as VariableNames and resolves each one in the main flowsheet into
 * VariablesMap. It then compiles the predicate and, if every variable resolved, runs it once to
 * catch unsupported argument use. Errors are written to command.ErrorMessage and reflected in the
 * returned state.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Scenarios
{
    using Ixvoto.Math.Parser;
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.LibraryManagement.Engineering.Parser;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Tag = Ixvoto.Math.Parser.Tag;

    public class ScenarioCondition : IScenarioCondition
    {
        private readonly ISimulation simulation;

        public ScenarioCondition(ISimulation simulation)
        {
            this.simulation = simulation;
            this.VariablesMap = new Dictionary<string, ISimObjectInConditionExpressions>();
        }

        public IReadOnlyCollection<string> VariableNames { get; private set; }

        public IDictionary<string, ISimObjectInConditionExpressions> VariablesMap { get; }

        public bool HasExpressionParserError { get; private set; }

        public Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> Function { get; private set; }

        /// <summary>
        /// Resets the message, Function and parser flag first, so a failed parse leaves no
        /// predicate from an earlier call. Only ParserException is caught here; any other exception
        /// propagates.
        /// </summary>
        public ScenarioEngineErrorsState SetExpression(string expression, IScenarioCommand command)
        {
            command.ErrorMessage = string.Empty;
            this.Function = null;
            HasExpressionParserError = false;

            ScenarioEngineErrorsState result;

            try
            {
                ExpressionLexer lexer = new ExpressionLexer(expression);
                ExpressionParser ep = new ExpressionParser(lexer);
                Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, bool>> lambdaExpression = ep.BuildConditionExpression();

                // VariableNames must be set before SetVariablesMapAndErrorMessage iterates them.
                // The map is cleared so entries from an earlier expression do not remain.
                this.SetVariableNames(lexer);
                this.VariablesMap.Clear();
                result = this.SetVariablesMapAndErrorMessage(command);

                // Compiled even when variable resolution failed, in which case that failing state
                // is returned without a trial evaluation.
                this.Function = lambdaExpression.CompileEx();
                if (result == ScenarioEngineErrorsState.NoError)
                {
                    return this.EvaluateConditionToSetError(command);
                }
            }
            catch (ParserException pe)
            {
                command.ErrorMessage = pe.ToSummaryString();
                HasExpressionParserError = true;
                result = ScenarioEngineErrorsState.Error;
            }

            return result;
        }

        /// <summary>
        /// Needs a non-null Function, so it only works after a parse has succeeded. The predicate's
        /// result is discarded; a NotImplementedException thrown during evaluation becomes an
        /// "Invalid Argument 2" error, and other exceptions propagate.
        /// </summary>
        public ScenarioEngineErrorsState EvaluateConditionToSetError(IScenarioCommand command)
        {
            try
            {
                this.Function(this.VariablesMap);
            }
            catch (NotImplementedException)
            {
                command.ErrorMessage = "Invalid Argument 2";
                return ScenarioEngineErrorsState.Error;
            }

            return ScenarioEngineErrorsState.NoError;
        }

        /// <summary>
        /// Stops at the first failing variable and leaves earlier ones in the map. For names "A"
        /// and "B" where B is a vector, A is mapped, then the message "Cannot use vector variable:
        /// B" is set and Error is returned. The vector check only runs when no error case label
        /// came back.
        /// </summary>
        public ScenarioEngineErrorsState SetVariablesMapAndErrorMessage(IScenarioCommand command)
        {
            command.ErrorMessage = string.Empty;
            foreach (string variableName in this.VariableNames)
            {
                (IVariableData variableData, string errorCaseLabel, string errorMessageTemplate) = ((ISimulationInternal)this.simulation).MainIFlowsheet.FindVariableData(variableName);

                if (!string.IsNullOrEmpty(errorMessageTemplate))
                {
                    command.ErrorMessage = errorMessageTemplate;
                    return ScenarioEngineErrorsState.VariableError;
                }

                if (string.IsNullOrEmpty(errorCaseLabel) && !this.simulation.MainFlowsheet.FindVariable(variableName).IsScalar)
                {
                    command.ErrorMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, "Cannot use vector variable: {0}", variableName);
                    return ScenarioEngineErrorsState.Error;
                }

                // VariablesMap uses the default comparer, so names are matched case-sensitively.
                this.VariablesMap[variableName] = (ISimObjectInConditionExpressions)variableData;
            }

            return ScenarioEngineErrorsState.NoError;
        }

        /// <summary>
        /// Keeps the key of each lexer word whose token tag is Identifier; other tokens are not
        /// variables.
        /// </summary>
        private void SetVariableNames(ExpressionLexer lex)
        {
            var variables = new List<string>();
            foreach (var item in lex.Words)
            {
                if (item.Value.TokenTag == (int)Tag.Identifier)
                {
                    variables.Add(item.Key);
                }
            }

            this.VariableNames = variables;
        }
    }
}
