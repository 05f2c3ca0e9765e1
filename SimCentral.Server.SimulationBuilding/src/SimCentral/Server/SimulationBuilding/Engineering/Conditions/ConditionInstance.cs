/*
 * Represents a condition on a model that evaluates a boolean delegate copied from its
 * ConditionTemplate against an argument dictionary.
 * ConditionExpressionValidator.CreateParameterDictionary builds that dictionary from the owner's
 * parameters, variables, ports and conditions on every evaluation. Value re-evaluates on each
 * read, while LastEvaluatedValue evaluates only until one evaluation succeeds and then returns the
 * stored result. Every failed evaluation leaves the result false: no function, an unresolved
 * argument, a KeyNotFoundException or an InvalidOperationException. The Test methods let this
 * instance appear as an argument inside another condition's expression, where only boolean
 * comparisons are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Ixvoto.RuleEngine;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Conditions
{
    public class ConditionInstance : AbstractCondition, NewCode.IConditionInstance, ISimObjectInConditionExpressions
    {
        /// <summary>
        /// This function is called by solver code, so within a model context, it is the same as the template function except for the master model
        /// parameter set.
        /// </summary>
        private Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> function;
        /// <summary>
        /// Source of the delegate, the expression text, the description and the circular-dependency
        /// flag; only the constructor and UpdateTemplateIfDifferent assign it.
        /// </summary>
        private ConditionTemplate template;
        /// <summary>
        /// Set once an evaluation reports success so LastEvaluatedValue stops re-evaluating;
        /// nothing in this class clears it, so later template or expression changes do not refresh
        /// that cached path.
        /// </summary>
        private bool valueInitialized;


        /// <summary>
        /// We are not using an expression dictionary here and coping the first rule from the template. the reason
        /// is that the condition has a pair of source (at least once) and the expression. if we use 
        /// an expression dictionary, then we have to first verify that the source is assigned (which should anyway) 
        /// and verify that the pair exist in the dictionary (which is repetition of the work done for the condition 
        /// template).
        /// </summary>
        string? expression;

        /// <summary>
        /// Result of the most recent evaluation, whether triggered by Value or by
        /// LastEvaluatedValue; false after any failed evaluation.
        /// </summary>
        private bool evaluatedValue;

        internal ConditionInstance(ISimObject owner,  string name, ConditionTemplate template)
            : base(owner, name, template, SimObject.ItemTypes.ConditionInstance)
        {
            this.template = template;
            this.expression = template.Expression;

            // copy the rule code to rule (corresponding) to the expression.
            if (template.Function != null)
            {
                // When the template has no function the field stays null and every evaluation
                // yields false without error.
                this.function = template.Function;
            }
        }

        public override bool HasSystemModeParameterExpression => this.template.HasSystemModeParameterExpression;

        /// <summary>
        /// Assignments are discarded; the description is always read from the current template.
        /// </summary>
        public override string Description { get => this.template.Description; set { } }

        /// <summary>
        /// This is to be used by the solver. Only IsPathEnabled conditions usually are updated prior to the solver.
        /// </summary>
        public bool LastEvaluatedValue 
        { 
            get 
            {

                if (!this.valueInitialized)
                {
                    // Only a successful evaluation marks the value initialized, so a failure such
                    // as a missing port is retried on the next read, while a missing function
                    // counts as success and fixes the result at false.
                    this.valueInitialized = EvaluateCondition();
                }
                return this.evaluatedValue; 
            } 
        }


        /// <summary>
        /// Evaluate the condition at this time.
        /// </summary>
        public override bool Value
        {
            get
            {
                // The success flag is ignored here; a failed evaluation still returns false.
                EvaluateCondition();
                return this.evaluatedValue;
            }
        }


        public IConditionTemplate Type
        {
            get
            {
                return this.template;
            }
        }


        /// <summary>
        /// This function does not throw any exception anymore.
        /// </summary>
        private bool EvaluateCondition()
        {
            // A missing delegate is treated as a settled result: the value is false and true is
            // returned so LastEvaluatedValue does not keep retrying.
            if (function == null)
            {
                this.evaluatedValue = false;
                return true;
            }

            // Create the parameter dictionay to be used for evaluating this condition
            var parameterDictionary = ConditionExpressionValidator.CreateParameterDictionary(Owner, this.template);
            // Null means an argument could not be resolved, for example when the owner has no
            // source model type or a port instance is absent, so this is reported as a failure.
            if (parameterDictionary == null)
            {
                this.evaluatedValue = false;
                return false;
            }
            try
            {
                // Exceptions other than the two caught below propagate to the caller of Value or
                // LastEvaluatedValue.
                this.evaluatedValue = this.function(parameterDictionary);
            }
            catch (KeyNotFoundException)
            {
                this.evaluatedValue = false;
                return false;
            }
            catch (InvalidOperationException )
            {
                // CircularDependencyException derives from InvalidOperationException, so a
                // circular reference met inside a nested condition also ends here and gives false.
                this.evaluatedValue = false;
                return false;
            }

            return true;
        }


        public string Expression
        {

            set
            {
                // The new value is applied only when it differs from the stored expression.
                if (this.expression != value)
                {
                    this.expression = value;
                    // The delegate is refreshed from the template rather than built from the new
                    // string, and stays unchanged when the template has no function.
                    if (this.template.Function != null)
                    {
                        this.function = this.template.Function;
                    }
                }
            }

            get
            {
                return this.expression;
            }
        }


        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The copy takes the template's expression, not any expression assigned to this
            // instance, and starts with no cached value.
            ConditionInstance conditionInstance = new(parent, newName, this.template);
            return conditionInstance;
        }


        /// <summary>
        /// This variant of the method will be called during parameter propagation.
        /// </summary>
        /// <param name="conditionTemplate"></param>
        public void UpdateTemplateIfDifferent(ConditionTemplate conditionTemplate)
        {
            // Reference comparison: an equal but distinct template object is still adopted.
            if (ReferenceEquals(this.template, conditionTemplate))
            {
                return;
            }

            // Setup the template and the rule information.
            this.template = conditionTemplate;
            // Any expression set earlier through the Expression property is overwritten by the new
            // template's text.
            this.expression = this.template.Expression;

            // YES, copy the rule code to rule (corresponding) to the expression.
            if (this.template.Function != null)
            {
                // If the new template has no function, the previous delegate is kept.
                this.function = this.template.Function;
            }
        }

        public void UpdateValueAndReference(IModelBase owner, NewCode.Simulation sim, bool isRenameOrDeleteParameterPropagation = false)
        {
            throw new NotImplementedException("NewCode implementation, not needed in old code");
        }

        bool NewCode.IConditionInstance.LastEvaluatedValue(IModelBase owner, Engineering.Simulations.ISimulation sim)
        {
            throw new NotImplementedException("NewCode implementation, not needed in old code");
        }

        public void UpdateReference(IModelBase owner, NewCode.Simulation sim)
        {
            throw new NotImplementedException("NewCode implementation, not needed in old code");
        }

        /// <summary>
        /// Comparisons used when this condition is an argument inside another condition's
        /// expression; only equality and inequality against a bool are accepted, and every other
        /// overload throws InvalidOperationException, which the outer EvaluateCondition turns into
        /// false.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " string in the condition instance expression");
        }

        public bool TestEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use " + obj.ToString() + " double in the condition instance expression");
        }

        public bool TestEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use " + obj.ToString() + " integer in the condition instance expression");
        }

        public bool TestEqual(string expression, bool obj)
        {
            // Checked before reading Value so that a flagged template throws instead of
            // evaluating; if condition A's expression uses flagged condition B, B throws here and
            // A's EvaluateCondition catches it, leaving A false.
            if (this.template.HasCircularDependency)
            {
                throw new CircularDependencyException("Can't instantiate condition that has circular dependency reference");
            }
            // Value re-evaluates this condition on every call, building a fresh argument
            // dictionary.
            return this.Value == obj;
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use greater than comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use greater than or equal comparison with condition instance");
        }

        public bool TestLessThan(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThan(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThan(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use less than comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use less than or equal comparison with condition instance");
        }

        public bool TestNotEqual(string expression, string obj)
        {
            throw new InvalidOperationException("Can't use " + obj + " string in the condition instance expression");
        }

        public bool TestNotEqual(string expression, double obj)
        {
            throw new InvalidOperationException("Can't use " + obj.ToString() + " double in the condition instance expression");
        }

        public bool TestNotEqual(string expression, int obj)
        {
            throw new InvalidOperationException("Can't use " + obj.ToString() + " int in the condition instance expression");
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            if (this.template.HasCircularDependency)
            {
                throw new CircularDependencyException();
            }
            // True only when the freshly evaluated value differs from obj, e.g. false when both
            // are true.
            return this.Value != obj;
        }

        public bool TestBoolean(string expression)
        {
            if (this.template.HasCircularDependency)
            {
                throw new CircularDependencyException();
            }
            return this.Value;
        }

        public int GetIntValue()
        {
            // Unlike the Test methods, a circular dependency yields 0 instead of throwing;
            // otherwise true maps to 1 and false to 0.
            if (this.template.HasCircularDependency)
            {
                return 0;
            }
            return this.Value ? 1 : 0;
        }

        public void EvaluateCondition(IModelBase modelInstance, Engineering.Simulations.ISimulation sim)
        {
            // The model and simulation arguments are ignored; evaluation always uses Owner and the
            // stored template.
            EvaluateCondition();
        }

        /// <summary>
        /// Deriving from InvalidOperationException lets the existing catch block in
        /// EvaluateCondition handle it.
        /// </summary>
        internal class CircularDependencyException : InvalidOperationException
        {
            public CircularDependencyException(string message) : base(message)
            {
            }

            public CircularDependencyException(string message, Exception innerException) : base(message, innerException)
            {
            }

            public CircularDependencyException()
            {
            }
        }
    }
}
