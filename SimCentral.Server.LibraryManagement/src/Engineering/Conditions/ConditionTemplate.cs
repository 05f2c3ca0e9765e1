using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using Ixvoto.Utilities.Resources;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using static SimCentral.Server.Shared.SimObject;

namespace SimCentral.Server.LibraryManagement.Engineering.Conditions
{
    /// <summary>
    /// Parsed boolean expression over the owning model's parameters, variables, ports and
    /// conditions. The owner is cast to LmModelBase or ILmModelBase in several places, so a
    /// template only works when owned by a model.
    /// </summary>
    public class ConditionTemplate : AbstractCondition, IConditionTemplate, ISimObjectInConditionExpressions
    {

        #region private data members
        /// <summary>
        /// Null whenever the last assigned expression failed to parse, failed lookup or threw
        /// during the trial invocation; set only once every check passes.
        /// </summary>
        private Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> function;
        private string expression;
        private string parserErrorMessage;
        private bool parserErrorStatus;

        /// <summary>
        /// Rebuilt on each Expression assignment, so it lists only conditions named by the current
        /// expression.
        /// </summary>
        private readonly List<IAbstractCondition> referredConditions = new List<IAbstractCondition>();
        private bool hasSystemModeParameterExpression;

        /// <summary>
        /// Unique List of symbol names (and types) used by this expression
        /// </summary>
        public List<(string symbol, ArgumentType argumentType, short index)> ArgumentList
        {
            get => argumentList;
            set => argumentList = value;
        }
        /// <summary>
        /// Unique List of symbol indices (and types) used by this expression
        /// Used for references
        /// </summary>
        protected List<(string symbol, ArgumentType argumentType, short index)> argumentList = new List<(string, ArgumentType, short)>();
        /// <summary>
        /// Keyed by referencer ObjectId, so adding the same referencer twice keeps one entry
        /// holding the latest type.
        /// </summary>
        private readonly Dictionary<long, ReferenceByType> referenceByDictionary = new Dictionary<long, ReferenceByType>();

        
        /// <summary>
        /// Exposes the internal child referenced by list.
        /// </summary>
        public override IReadOnlyDictionary<long, ReferenceByType> ReferencedByList
        {
            get { return referenceByDictionary; }
        }

        /// <summary>
        /// Add a new child to referenced by.
        /// </summary>
        public override void AddReferencedBy(long objectId, ReferenceByType type)
        {
            referenceByDictionary[objectId] = type;
        }

        /// <summary>
        /// Removes a referencer from the internal dictionary that tracks it.
        /// </summary>
        public override void RemoveReferencedBy(long objectId)
        {
            referenceByDictionary.Remove(objectId);
        }

        #endregion

        #region constructor

        /// <summary>
        /// Assigning through the property parses and validates immediately, so a bad expression
        /// leaves the template in error rather than throwing.
        /// </summary>
        internal ConditionTemplate(ISimObject owner, string name, string expression): 
            base(owner, name, ItemTypes.ConditionTemplate)
        {
            Expression = expression;
        }

        internal ConditionTemplate(ISimObject owner, string name, ConditionTemplate source)
            : base(owner, name, source, ItemTypes.ConditionTemplate)
        {
            // Copies the text and reparses it against the new owner, so references are resolved
            // afresh instead of shared with the source.
            Expression = source.Expression;
        }

        /// <summary>
        /// This constructor allows the loading Phases to create empty condition templates to init the database sync in the XmlFileLoader.
        /// ConditionTemplate data loading happens after the db sync.
        /// </summary>
        public ConditionTemplate(ISimObject owner, string name, ItemTypes itemType) : base(owner, name, itemType)
        {
        }

        #endregion

        #region public_interface

        /// <summary>
        /// Required to propagate the deletion of a ConditionTemplate to the LmModelBase
        /// </summary>
        public override void PreDelete()
        {
            // Throws InvalidCastException if the owner is not a model.
            var parentModel = (ILmModelBase)Owner;
            // Recompiling before the reference update lets the model drop references held through
            // this template's ObjectId.
            if(parentModel.NeedPropagation)
            {
                parentModel.CompileAndValidateForTypePropagation();
                parentModel.UpdateReference(SimulationReferenceSupport.PropagationReason.Compile,
                    SimulationReferenceSupport.PropagationTarget.ConditionTemplateDictionary, ObjectId);
            }
        }

        /// <summary>
        /// Returns whether there is an error with the expression
        /// </summary>
        public bool Error => parserErrorStatus;

        /// <summary>
        /// This value is always True. Value is not directly applicable to a ConditionTemplate.
        /// </summary>
        public override bool Value => true;

        /// <summary>
        ///Exposes the expression function.
        /// </summary>
        public Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> Function => function;

        /// <summary>
        /// Indicates whether or not the expression references any parameter that is decorated with the IsSystemModeParameter attribute.
        /// </summary>
        public override bool HasSystemModeParameterExpression => hasSystemModeParameterExpression;

        /// <summary>
        /// Indicates whether or not this model has template error
        /// </summary>
        public override bool HasTemplateError => Error;

        /// <summary>
        /// Parameter names this ConditionTemplate references.
        /// </summary>
        public ReadOnlyCollection<string> ParameterNames { get; private set; }

        /// <summary>
        /// Enumeration of conditions the expression references.
        /// </summary>
        public IReadOnlyList<IAbstractCondition> ReferredConditions => referredConditions;

        /// <summary>
        /// Indicates whether or not this condition template has circular dependency.
        /// </summary>
        public bool HasCircularDependency { get; set; }

        /// <summary>
        /// Add custom message from an external source.
        /// </summary>
        public void SetDependencyError(string message)
        {
            // Null or empty messages are ignored, so they never flip the template into error.
            if (!string.IsNullOrEmpty(message))
            {
                // Appends rather than replaces, so several dependency messages can accumulate,
                // with no separator, after a parse message.
                parserErrorMessage += message;
                parserErrorStatus = true;
            }
        }

        /// <summary>
        /// Computes and returns an error message for references not found in the parameter vector.
        /// </summary>
        public virtual string GetMissingSimObjectsErrorMessage(IReadOnlyCollection<string> vectorParameters, ISimObject condition)
        {
            // The owner of the given condition is used, not this template's owner; the two match
            // when called from the Expression setter.
            var parentModel = (LmModelBase)condition.Owner;
            // Old back-references must be removed before the validator overwrites argumentList;
            // afterwards the old indices are lost.
            InitOldReferencedBy(condition, parentModel);
            // The out argument replaces argumentList with the symbols and indices found for the
            // new expression.
            var returnValue = ConditionExpressionValidator.GetMissingSimObjectsErrorMessage(vectorParameters, this, false, out argumentList);

            // Have to setup the new references for this to record the correct indexes
            SetupOldReferencedBy(condition, parentModel);
            return returnValue;
        }

        /// <summary>
        /// Registers the condition as an expression referencer on every object the current
        /// argumentList points to.
        /// </summary>
        private void SetupOldReferencedBy(ISimObject condition, LmModelBase parentModel)
        {
            foreach (var argument in argumentList)
            {
                var referencedObjectType = argument.Item2;
                switch (referencedObjectType)
                {
                    case ArgumentType.Parameter:
                        // A negative index marks a parameter that was not resolved, so it is
                        // skipped.
                        if (argument.Item3 >= 0)
                        {
                            parentModel.ParameterDictionary[argument.Item3].AddReferencedBy(condition.ObjectId, ReferenceByType.Expression);
                        }
                        break;
                    case ArgumentType.Variable:
                        // One index can map to several variables; each of them gets the reference.
                        foreach (var variable in parentModel.VariableDictionary[argument.Item3])
                        {
                            variable.AddReferencedBy(condition.ObjectId, ReferenceByType.Expression);
                        }
                        break;
                    case ArgumentType.Port:
                        parentModel.PortTemplateDictionary[argument.Item3].AddReferencedBy(condition.ObjectId, ReferenceByType.Expression);
                        break;
                    case ArgumentType.Condition:
                        parentModel.ConditionDictionary[argument.Item3].AddReferencedBy(condition.ObjectId, ReferenceByType.Expression);
                        break;
                }
            }
        }

        /// <summary>
        /// Undoes SetupOldReferencedBy for the previous argumentList. Parameters are looked up by
        /// name, the other kinds by index. The count checks skip kinds whose dictionaries are
        /// empty.
        /// </summary>
        private void InitOldReferencedBy(ISimObject condition, LmModelBase parentModel)
        {

            foreach (var argument in argumentList)
            {
                switch (argument.argumentType)
                {
                    case ArgumentType.Parameter:
                        if (argument.index >= 0 && parentModel.ParameterDictionary.Count > 0 && parentModel.TryGetChildByName(argument.symbol, out var parameter))
                        {
                            ((IParameter)parameter).RemoveReferencedBy(condition.ObjectId);
                        }
                        break;
                    case ArgumentType.Variable:
                        if (parentModel.VariableDictionary.Any())
                        {
                            foreach (var variable in parentModel.VariableDictionary[argument.index])
                            {
                                variable.RemoveReferencedBy(condition.ObjectId);
                            }
                        }
                        break;
                    case ArgumentType.Condition:
                        if (parentModel.ConditionDictionary.Count > 0)
                        {
                            parentModel.ConditionDictionary[argument.index].RemoveReferencedBy(condition.ObjectId);
                        }
                        break;
                    case ArgumentType.Port:
                        if(parentModel.PortTemplateDictionary.Count > 0)
                        {
                            parentModel.PortTemplateDictionary[argument.index].RemoveReferencedBy(condition.ObjectId);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// When assigned, the expression string sets the function and compiles the expression.
        /// </summary>
        public virtual string Expression
        {
            get => expression;
            set
            {
                // The new text is stored before validation, so the getter returns it even when it
                // fails to parse.
                expression = value;

                // MODE is not always uppercase, but MODE is the only uppercase variable
                hasSystemModeParameterExpression = !string.IsNullOrEmpty(expression) &&
                                                 expression.ToUpperInvariant().Contains("MODE".ToUpperInvariant());

                // Pessimistic defaults: any early return or exception leaves the template in error
                // with no function and no referred conditions.
                parserErrorMessage = "Unknown Error";
                parserErrorStatus = true;
                function = null;
                referredConditions.Clear();
                try
                {
                    if (string.IsNullOrEmpty(expression))
                    {
                        // Return inside try skips compilation; status stays true from the defaults
                        // above.
                        parserErrorMessage = "Empty or null input string.";
                        return;
                    }
                    var tokens = new ExpressionLexer(expression);
                    var parser = new ExpressionParser(tokens);
                    Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, bool>> functionTemp = parser.BuildConditionExpression();
                    //collects parameter names
                    var visitor = new ParameterNamesVisitor();
                    visitor.Visit(functionTemp);

                    // Runs before lookup validation, so referredConditions is filled even when
                    // other names are missing.
                    SetReferredConditions(visitor.VectorParameters);
                    // An empty result means every name resolved; any non-empty text blocks
                    // compilation.
                    parserErrorMessage = GetMissingSimObjectsErrorMessage(visitor.VectorParameters, this);

                    if (string.IsNullOrEmpty(parserErrorMessage))
                    {
                        //compile
                        function = functionTemp.CompileEx();
                        //Invoke to verify syntax
                        function(ConditionExpressionValidator.CreateParameterDictionary(Owner,
                            hasSystemModeParameterExpression, this is ICustomMessageType));
                        // Reached only after compile and trial invocation succeed.
                        parserErrorStatus = false;

                        // UpdateCollectionOfParametersRequiringRecompile in case this is being called outside of a compile - 
                        // might be overkill to check if we need to update references in this case.
                        // This is to handle the scenario where a condition template is saved with an error but no other expression
                        // was saved before it - then once the error is fixed, no other object reference gets set up.  But the
                        // LmModel might have CaptureData parameters so they would be stale parameter lists - in that case we do this
                        // to force an update for the LmModel when this case is fixed.
                        if (Owner is LmModelBase parentModel)
                        {
                            // Receives the previous ParameterNames before they are replaced, so
                            // the model can compare old and new lists. ParameterNames stays null
                            // until the first successful compile.
                            parentModel.UpdateCollectionOfParametersRequiringRecompile(visitor.VectorParameters, ParameterNames);
                            ParameterNames = visitor.VectorParameters;
                        }
                    }
                }
                catch (ArgumentException ex)
                {
                    // Covers the ArgumentExceptions thrown by the TestX methods below when an
                    // unsupported comparison is used.
                    parserErrorMessage = ex.Message;
                }
                catch (Ixvoto.Math.Parser.ParserException ex)
                {
                    parserErrorMessage = ex.ToSummaryString();
                }
                catch (KeyNotFoundException)
                {
                    // Raised when a dictionary lookup during invocation finds no matching name.
                    parserErrorMessage = "Parameter or Port or Condition was not found";
                }
                catch (Exception)    // other error messages
                {
                    parserErrorMessage = StringResources.SyntaxError;
                }
            }
        }

        /// <summary>
        /// Names not found among the owner's conditions are skipped; they are parameters, variables
        /// or ports.
        /// </summary>
        private void SetReferredConditions(IEnumerable<string> simObjectNames)
        {
            foreach (var simObjectName in simObjectNames)
            {
                if (((LmModelBase) Owner).ConditionDictionary.TryGetSimObject(simObjectName, out var condition))
                {
                    referredConditions.Add(condition);
                }
            }
        }

        /// <summary>
        /// Exposes the error message to tooltip UI.
        /// </summary>
        public string ToolTip => parserErrorMessage;

        /// <summary>
        /// Creates a copy of this ConditionTemplate.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Goes through the copy constructor, so the expression is reparsed under the new
            // parent.
            return new ConditionTemplate(parent, newName, this);
        }

        /// <summary>
        /// Applies a Visitor to this object
        /// </summary>
        /// <param name="visitor"> The visitor. </param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ILmSimObjectVisitor)?.VisitCondition(this);
        }

        #endregion

        #region protected and private methods

        /// <summary>
        /// Sets a new error.
        /// </summary>
        /// <param name="errorMessage">The new error message.</param>
        protected void SetError(string errorMessage)
        {
            parserErrorMessage = errorMessage;
            // An empty or null message clears the error; any other text sets it.
            parserErrorStatus = !String.IsNullOrEmpty(errorMessage);
        }
        #endregion

        #region interface for the parser
        /// <summary>
        /// Tests whether this integer value is equal to all or part of the text.
        /// </summary>
        public bool TestEqual(string expression, string obj)
        {
            // A template has no comparable value, so every comparison except against a bool
            // throws; the setter reports the message as a parse error.
            throw new ArgumentException($@"Can't compare ""{obj}"" and {Name}");
        }

        /// <summary>
        /// Tests whether this integer value is equal to the double value.
        /// </summary>
        public bool TestEqual(string expression, double obj)
        {
            throw new ArgumentException($@"Can't compare {obj} and {Name}");
        }

        /// <summary>
        /// Tests whether this integer is equal.
        /// </summary>
        public bool TestEqual(string expression, int obj)
        {
            throw new ArgumentException($@"Can't compare {obj} and {Name}");
        }

        /// <summary>
        /// Tests whether this integer is equal.
        /// </summary>
        public bool TestEqual(string expression, bool obj)
        {
            // Value is always true here, so this returns obj.
            return Value == obj;
        }

        /// <summary>
        /// Tests whether this text is greater than all or part of the text.
        /// </summary>
        public bool TestGreaterThan(string expression, string obj)
        {
            throw new ArgumentException($@"Can't use greater than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is greater than a double value.
        /// </summary>
        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException($@"Can't use greater than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is greater than an integer.
        /// </summary>
        public bool TestGreaterThan(string expression, int obj)
        {
            throw new ArgumentException($@"Can't use greater than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this text is greater than or equal to all or part of the text.
        /// </summary>
        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new ArgumentException($@"Can't use greater than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is greater than or equal to a double value.
        /// </summary>
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException($@"Can't use greater than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is greater than or equal to an integer.
        /// </summary>
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException($@"Can't use greater than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this text is less than to all or part of the text.
        /// </summary>
        public bool TestLessThan(string expression, string obj)
        {
            throw new ArgumentException($@"Can't use less than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is less than a double value.
        /// </summary>
        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException($@"Can't use less than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is less than an integer.
        /// </summary>
        public bool TestLessThan(string expression, int obj)
        {
            throw new ArgumentException($@"Can't use less than comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is less than or equal to all or part of the text.
        /// </summary>
        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new ArgumentException($@"Can't use less than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is less than or equal to a double value.
        /// </summary>
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException($@"Can't use less than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this integer is less than or equal to an integer.
        /// </summary>
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException($@"Can't use less than or equal comparison with {Name}");
        }

        /// <summary>
        /// Tests whether this text is not equal all or part of the text.
        /// </summary>
        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException(@"Can't use not equal comparison between " + Name + @" and """ + obj + @"""");
        }

        /// <summary>
        /// Tests whether this integer is not equal to a double value.
        /// </summary>
        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException(@"Can't use not equal comparison between " + Name + @" and " + obj);
        }

        /// <summary>
        /// Tests whether this integer is not equal to an integer.
        /// </summary>
        public bool TestNotEqual(string expression, int obj)
        {
            throw new ArgumentException(@"Can't use not equal comparison between " + Name + @" and " + obj);
        }

        /// <summary>
        /// Tests whether this integer is not equal to an integer.
        /// </summary>
        public bool TestNotEqual(string expression, bool obj)
        {
            // Value is always true here, so this returns !obj.
            return Value != obj;
        }

        /// <summary>
        /// Tests whether this text is a valid boolean.
        /// </summary>
        public bool TestBoolean(string expression)
        {
            return Value;
        }

        /// <summary>
        /// Returns 1 if the condition is true and 0 if the condition is false
        /// </summary>
        public int GetIntValue()
        {
            // Always 1, since Value is always true.
            return Value ? 1 : 0;
        }
        #endregion

        #region IAbstractCondition explicit members

        string IAbstractCondition.ErrorHistory => ErrorHistory;

        void IAbstractCondition.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired,
            bool validateFlowsheetEquationsRequired)
        {
            SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IAbstractCondition.AddErrorMessage(string message)
        {
            AddErrorMessage(message);
        }

        /// <summary>
        /// Returns whether we are currently integrating.
        /// </summary>
        bool IAbstractCondition.StopIntegratingTopObject() => StopIntegratingTopObject();

        T IAbstractCondition.GetDescendent<T>(string path) => GetDescendent<T>(path);

        #endregion IAbstractCondition explicit members

        // A condition is not a value an equation may use; its expression's errors are the parser's.
        public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

        public string GetValidationErrorMessage() => parserErrorMessage ?? string.Empty;
    }
}
