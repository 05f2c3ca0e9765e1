/*
 * Library model type that holds an integer-valued dimension expression alongside the parameters
 * and ports it inherits. Setting Dimension resets all derived state, parses the text with
 * ExpressionLexer and ExpressionParser, wraps the result for deferred compilation, and walks it
 * with ParameterNamesVisitor. That walk checks each referenced name against the owning ModelType's
 * parameters and port templates, fills dimensionError, FluidParamDimension and the name list, and
 * registers this model as referencing those names. DimensionChoices and DimensionedOnStreamList
 * read the same owner collections to offer and classify dimensions.
 */
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Ixvoto.Math.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    /// <summary>
    /// The model type acts as a Library Model type container to store parameters and ports. It is also responsible
    /// for managing validation of the model types as well as the activation of the logic inside the model type.
    /// </summary>
    [DebuggerDisplay("{Name} ModelType")]
    public class ModelType : LmModelBase, IModelType, IGraphicalContainer
    {
        private string dimension;

        /// <summary>
        /// Empty when the last processing found no problem; otherwise holds the parser message or
        /// the first name error.
        /// </summary>
        private string dimensionError;
        private ConditionExpression dimensionExpressionCompiledCode;

        /// <summary>
        /// The parsed expression computes an int from a map of names to objects. It is null when
        /// the dimension is empty or failed to parse.
        /// </summary>
        private Expression<System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> dimensionExpression;

        /// <summary>
        /// Set only when a dimension parses; an empty or unparsable dimension leaves the previous
        /// list in place.
        /// </summary>
        private List<string> parameterNames;

        public ModelType(ISimObject owner, string name)
            : base(owner, name, LmModelImplementationType.Classic, null)
        {
            // Each constructor starts LastConnectionType as an empty string rather than null.
            LastConnectionType = string.Empty;
        }

        public ModelType(ISimObject owner, string name, NameKey nameKey)
            : base(owner, name, LmModelImplementationType.Classic, nameKey)
        {
            LastConnectionType = string.Empty;
        }

        /// <summary>
        /// This is a copy constructor
        /// </summary>
        public ModelType(ISimObject owner, string name, LmModelBase source, bool instantiate) :
            base(owner, name, source, LmModelImplementationType.Classic, instantiate)
        {
            // Dimension is copied through its setter, so the expression is parsed and its names
            // are checked against the new owner, not the source's owner.
            var modelType = source as ModelType;

            if (modelType != null)
            {
                Dimension = modelType.Dimension;
            }

            LastConnectionType = string.Empty;
        }

        public string LastConnectionType { get; set; }

        public string Dimension
        {
            get { return dimension; }
            set
            {
                // Assigning the current value is a no-op, so re-checking after the owner's
                // parameters change goes through DimensionError instead.
                if (dimension != value)
                {
                    ProcessDimensionString(value);
                }
            }
        }

        /// <inheritdoc cref="ParmCollectionBase.AllowDuplicates"/>
        public override bool AllowDuplicates
        {
            get { return true; }
        }

        public System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode
        {
            // Only usable after a dimension has parsed, because the field is null for an empty or
            // invalid dimension.
            get { return dimensionExpressionCompiledCode.Func; }
        }

        /// <summary>
        /// Returns an empty string when the owner is not a ModelType. Example: integer parameters N
        /// and M plus a multiple-connection port Feed give N,M,Feed.StreamList, followed by any
        /// fluid names. The current Dimension is appended only if it is not already a
        /// case-insensitive substring, so a dimension of n counts as present in N,M.
        /// </summary>
        public string DimensionChoices
        {
            get
            {
                var choices = string.Empty;
                var owner = Owner as ModelType;
                if (owner != null)
                {
                    var intNames = GetIntegerParameterNames(owner);
                    if (intNames.Count > 0)
                    {
                        choices = string.Join(",", intNames);
                    }

                    // Only port templates that accept multiple connections offer a StreamList
                    // choice, named from the template's original submodel last name.
                    foreach (LmModelBase uc in owner.PortTemplateDictionary)
                    {
                        if (uc.PortDeclarationConnections == PortDeclarationConnectionsType.Multiple)
                        {
                            var item = uc.OriginalSubmodelLastName + ".StreamList";
                            if (string.IsNullOrEmpty(choices))
                            {
                                choices = item;
                            }
                            else
                            {
                                choices = choices + "," + item;
                            }
                        }
                    }

                    var fluidNames = owner.GetFluidParametersForDimensionChoices();
                    if (fluidNames.Count > 0)
                    {
                        if (string.IsNullOrEmpty(choices))
                        {
                            // Fluid names are joined with no separator between them; only a comma
                            // goes before the group.
                            choices = string.Join(string.Empty, fluidNames);
                        }
                        else
                        {
                            choices = choices + "," + string.Join(string.Empty, fluidNames);
                        }
                    }

                    if (!string.IsNullOrEmpty(Dimension) &&
                        !choices.Contains(Dimension, StringComparison.OrdinalIgnoreCase))
                    {
                        choices = choices + "," + Dimension;
                    }
                }

                return choices;
            }
        } /// <summary>
          /// Returns true if the current User Model is dimensioned on a stream list
          /// by checking Dimension property.
          /// </summary>
        public bool DimensionedOnStreamList
        {
            get
            {
                if (string.IsNullOrEmpty(dimension))
                {
                    return false;
                }

                // The suffix must follow at least one character and also end the string. IndexOf
                // finds the first occurrence, so Feed.StreamList yields Feed, which must be a
                // multiple-connection port template on the owning ModelType.
                int index = dimension.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
                if (index <= 0 || !dimension.EndsWith(".StreamList", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }

                var sobjName = Dimension.Substring(0, index);
                LmModelBase portDeclaration;
                var owner = Owner as ModelType;
                return owner != null && owner.PortTemplateDictionary.TryGetSimObject(sobjName, out portDeclaration) &&
                       ((PortType)portDeclaration).PortDeclarationConnections ==
                       PortDeclarationConnectionsType.Multiple;
            }
        }

        /// <summary>
        /// The base visit runs first, then the visitor, taken as ILmSimObjectVisitor, receives the
        /// model-type callback.
        /// </summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            VisitModelType(visitor as ILmSimObjectVisitor);
        }

        public void VisitModelType(ILmSimObjectVisitor visitor)
        {
            visitor.VisitModelType(this);
        }

        public PortType AddPortDeclaration(string name, PrimaryKey type)
        {
            return Kernel.AddPortDeclaration(name, type);
        }

        #region Dimension Methods

        private static List<string> GetIntegerParameterNames(ILmModelBase model)
        {
            return model.ParameterDictionary
                .Where(p => p.ParameterDataType == LmParameterDataType.Integer)
                .Select(p => p.Name)
                .ToList();
        }

        /// <summary>
        /// Must run before dimension is overwritten, because it looks up the old dimension text as
        /// a whole parameter name and removes this model from that parameter's referenced-by list.
        /// </summary>
        private void InitOldReferencedBy()
        {
            if (dimension != null && ((LmModelBase)Owner).ParameterDictionary.TryGetSimObject(dimension, out var oldParm))
            {
                oldParm.RemoveReferencedBy(ObjectId);
            }
        }

        /// <summary>
        /// A parameter with the name takes precedence, and a port template is tried only if none
        /// exists. A name matching neither is left unregistered.
        /// </summary>
        private void SetupOldReferencedBy(string sourceName)
        {
            if (((LmModelBase)Owner).ParameterDictionary.TryGetSimObject(sourceName, out var newParm))
            {
                newParm.AddReferencedBy(ObjectId, ReferenceByType.FullReference);
            }
            else if (((LmModelBase)Owner).PortTemplateDictionary.TryGetSimObject(sourceName, out var newPort))
            {
                ((IPortType)newPort).AddReferencedBy(ObjectId, ReferenceByType.FullReference);
            }
        }

        /// <summary>
        /// Every derived field is reset before parsing, so an empty dimension ends with no
        /// expression, no error and no fluid dimension. A ParserException stores its summary and
        /// returns before the name checks, so an unparsable expression adds no referenced-by links.
        /// </summary>
        private void ProcessDimensionString(string value)
        {
            InitOldReferencedBy();
            FluidParamDimension = (null, null);
            dimension = value;
            dimensionError = string.Empty;
            dimensionExpression = null;
            dimensionExpressionCompiledCode = null;
            if (!string.IsNullOrEmpty(dimension))
            {
                var lexer = new ExpressionLexer(dimension);
                var parser = new ExpressionParser(lexer);
                try
                {
                    dimensionExpression = parser.BuildArithExpression();
                    dimensionExpressionCompiledCode = new ModelType.ConditionExpression(dimensionExpression);
                }
                catch (ParserException e)
                {
                    dimensionExpression = null;
                    dimensionExpressionCompiledCode = null;
                    dimensionError = "Dimension expression parser error:" + e.ToSummaryString();
                    return;
                }

                SetErrorMessageAndUpdateParameterList();
            }
        }

        public string DimensionError
        {
            get
            {
                // Each read reprocesses the current dimension, so the message reflects the owner's
                // present parameters and ports; this also redoes the referenced-by removal and
                // registration.
                ProcessDimensionString(dimension);
                return dimensionError;
            }
        }

        public List<string> ParameterNames
        {
            get { return parameterNames; }
            set { parameterNames = value; }
        }

        /// <summary>
        /// Holds the name of a fluid-string parameter used by the dimension and the dotted tail
        /// after it; both parts are null otherwise.
        /// </summary>
        public (string FluidParamName, string FluidParamProperty) FluidParamDimension { get; private set; }

        /// <summary>
        /// This class handles all the constraints and initialization logic for the dimension expression compile.
        /// </summary>
        public class ConditionExpression : DeferredCompile<System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>
        {
            public ConditionExpression(Expression<System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> expression)
                : base(expression)
            {
            }
        }

        private void SetErrorMessageAndUpdateParameterList()
        {
            var parameterNamesVisitor = new ParameterNamesVisitor();
            parameterNamesVisitor.Visit(dimensionExpression);

            parameterNames = new List<string>();
            parameterNames.AddRange(parameterNamesVisitor.VectorParameters);

            // Name checks need an owning ModelType; without one, only the parameter name list is
            // filled.
            if (Owner is ModelType owner)
            {
                if (owner.ParameterDictionary.Count == 0 && owner.PortTemplateDictionary.Count == 0 && parameterNamesVisitor.VectorParameters.Count > 0)
                {
                    // An error found for a particular name in the loop below replaces this
                    // message.
                    dimensionError = "Undefined parameter.";
                }

                // Processing stops at the first failing name, so only that error is reported and
                // later names get no referenced-by link.
                foreach (var varName in parameterNamesVisitor.VectorParameters)
                {
                    var tempVarName = varName;

                    // For Feed.StreamList, kk is 4, and the base name Feed must be a port template
                    // that allows multiple connections.
                    var kk = varName.IndexOf(".StreamList", StringComparison.OrdinalIgnoreCase);
                    if (kk > 0)
                    {
                        tempVarName = varName.Substring(0, kk);
                        if (!owner.PortTemplateDictionary.TryGetSimObject(tempVarName, out var portDeclaration) || !portDeclaration.IsMultiple)
                        {
                            dimensionError = string.Format(CultureInfo.InvariantCulture, "{0} is undefined", varName);
                            break;
                        }

                        SetupOldReferencedBy(tempVarName);
                        // A valid stream list is complete, so processing moves on to the next name.
                        continue;
                    }

                    if (tempVarName.Length > 0)
                    {
                        // The name is split at its first dot, so Fluid1.Components becomes
                        // parameter Fluid1 with tail .Components, while a plain N has an empty
                        // tail.
                        kk = tempVarName.IndexOf('.');
                        var tail = string.Empty;
                        if (kk > 0)
                        {
                            tail = tempVarName.Substring(kk);
                            tempVarName = tempVarName.Substring(0, kk);
                        }

                        if (owner.ParameterDictionary.TryGetSimObject(tempVarName, out var parameter))
                        {
                            // A fluid-string parameter records the fluid dimension, an integer is
                            // accepted as it is, and any other data type makes the expression
                            // malformed.
                            if (parameter.ParameterDataType == LmParameterDataType.FluidString)
                            {
                                FluidParamDimension = (parameter.Name, tail);
                            }
                            else if (parameter.ParameterDataType != LmParameterDataType.Integer)
                            {
                                dimensionError = "Dimension Expression is malformed";
                                break;
                            }
                        }
                        else
                        {
                            dimensionError = string.Format(CultureInfo.InvariantCulture, "{0} is undefined", varName);
                            break;
                        }

                        SetupOldReferencedBy(tempVarName);
                    }
                }

                // Runs even after an error, passing the names from this expression together with
                // the owner's own ParameterNames list.
                owner.UpdateCollectionOfParametersRequiringRecompile(parameterNamesVisitor.VectorParameters,
                    owner.ParameterNames);
            }
        }
        #endregion

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The copy uses instantiate false, and the copy constructor re-processes the dimension
            // against the new parent.
            return new ModelType(parent, newName, this, false);
        }
    }
}
