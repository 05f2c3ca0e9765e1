namespace SimCentral.Server.LibraryManagement.Engineering
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;

    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Parser;
    using SimCentral.Server.LibraryManagement.Engineering.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Resources;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Array support class
    /// </summary>
    public class LmArraySupport : ILmArraySupport, IArraySupportLocal
    {
        /// <summary>
        /// Composition string comparison value constant
        /// </summary>
        public const string CompositionString = "Composition";

        /// <summary>
        /// The .StreamList constant.
        /// </summary>
        public const string StreamListString = ".StreamList";

        /// <summary>
        /// User error message for invalid FluidTypeLink for default value
        /// </summary>
        public const string InvalidDefaultValue = "Invalid default variable type";

        /// <summary>
        /// User error message for invalid FluidTypeLink for default max value
        /// </summary>
        public const string InvalidDefaultMax = "Invalid default Max value";

        /// <summary>
        /// User error message for invalid FluidTypeLink for default min value
        /// </summary>
        public const string InvalidDefaultMin = "Invalid default Min value";

        /// <summary>
        /// Fluid Type link variable used to link to the fluid type.
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        private string fluidTypeLinkVariable;

        /// <summary>
        /// Fluid Type link variable Min used to link to the fluid type min.
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        private string fluidTypeLinkVariableMin;

        /// <summary>
        /// Fluid Type link variable Max used to link to the fluid type Max.
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        private string fluidTypeLinkVariableMax;

        /// <summary>
        /// The count compiled code
        /// </summary>
        private System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int> dimensionExpressionCompiledCode;

        /// <summary>
        /// The count expression
        /// </summary>
        private Expression<System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> dimensionExpression;

        /// <summary>
        /// Represents the owner of the array support object.
        /// </summary>
        private readonly ILmModelBase parent;

        /// <summary>
        /// Which fluid type link value is updated.
        /// </summary>
        public enum FluidTypeLink
        {
            /// <summary>
            /// The default value.
            /// </summary>
            DefaultValue = 0,

            /// <summary>
            /// The min value.
            /// </summary>
            MinValue = 1,

            /// <summary>
            /// The max value.
            /// </summary>
            MaxValue = 2,
        }

        /// <summary>
        /// Gets or sets the dimension error.
        /// </summary>
        public string DimensionError { get; set; }

        /// <summary>
        /// Gets or sets the fluid type error.
        /// </summary>
        public string FluidTypeError { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LmArraySupport" /> is scalar.
        /// </summary>
        /// <value><c>true</c> if scalar; otherwise, <c>false</c>.</value>
        public bool Scalar { get; set; }

        /// <summary>
        /// Gets or sets the array expansion type.
        /// </summary>
        /// <value>
        /// The array expansion type.
        /// </value>
        public ArraySupportExpansionType ArrayExpansionType { get; set; }

        /// <summary>
        /// Gets the count compiled code
        /// </summary>
        public System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode
        {
            get
            {
                return this.dimensionExpressionCompiledCode;
            }
        }

        /// <summary>
        /// The dimension
        /// </summary>
        private string dimension = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="LmArraySupport" /> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        public LmArraySupport(ILmModelBase parent)
        {
            this.Scalar = true;
            this.parent = parent;
        }

        /// <summary>
        /// Validates the dimension and set fluid type error.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="types">The types.</param>
        /// <param name="error">The error.</param>
        /// <param name="isDefaultValue">Indicates if the link is for default value</param>
        private void ValidateDimensionAndSetFluidTypeError(IEnumerable<IParameter> parameters, string[] types, string error, bool isDefaultValue = false)
        {
            // The part before the dot must name one of the owner's fluid parameters, compared
            // without case.
            bool hasInvalidFluidType = !parameters.Any(param => param.Name.Equals(types[0], StringComparison.OrdinalIgnoreCase));

            // Outside the default-value check this stays true, so the Composition rule applies
            // only to the default link.
            bool hasInvalidCompositionType = true;
            if (isDefaultValue)
            {
                if (this.ArrayExpansionType == ArraySupportExpansionType.ComponentSet)
                {
                    // For a component set array the default link must not point at Composition;
                    // for other arrays it must.
                    hasInvalidCompositionType = types[1].Equals(CompositionString, StringComparison.OrdinalIgnoreCase);
                }
                else
                {
                    hasInvalidCompositionType = !types[1].Equals(CompositionString, StringComparison.OrdinalIgnoreCase);
                }
            }

            // CompList and Config are rejected as link targets whatever the expansion type.
            bool hasInvalidTypes = types[1].Equals("CompList", StringComparison.OrdinalIgnoreCase) || types[1].Equals("Config", StringComparison.OrdinalIgnoreCase);

            if (hasInvalidFluidType || !hasInvalidCompositionType || hasInvalidTypes)
            {
                SetFluidTypeError(error);
            }
        }

        /// <summary>
        /// Sets the fluid type error.
        /// </summary>
        /// <param name="error">The error.</param>
        private void SetFluidTypeError(string error)
        {
            this.FluidTypeError = error;
        }

        /// <summary>
        /// Validates the fluid link variables.
        /// </summary>
        private void ValidateFluidLinkVariables()
        {
            // The error is cleared first, and each later check runs only while it is still empty,
            // so only the first failure (default, then min, then max) is reported.
            this.FluidTypeError = string.Empty;
            this.ValidateFluidLinkVariable(this.FluidTypeLinkVariable, LmArraySupport.InvalidDefaultValue, true);

            if (string.IsNullOrEmpty(this.FluidTypeError))
            {
                this.ValidateFluidLinkVariable(this.FluidTypeLinkVariableMin, LmArraySupport.InvalidDefaultMin);
            }

            if (string.IsNullOrEmpty(this.FluidTypeError))
            {
                this.ValidateFluidLinkVariable(this.FluidTypeLinkVariableMax, LmArraySupport.InvalidDefaultMax);
            }
        }

        /// <summary>
        /// Validates the fluid link variables.
        /// </summary>
        /// <param name="fluidLinkVariable">The fluid link variable.</param>
        private void ValidateFluidLinkVariable(string fluidLinkVariable, string error, bool isDefaultValue = false)
        {
            // An empty or null link is valid and leaves the error unchanged.
            if (!string.IsNullOrEmpty(fluidLinkVariable))
            {
                var parameters = this.parent.GetFluidParameters();

                // A non-empty link on an owner with no fluid parameters is always an error.
                if (parameters.Count == 0)
                {
                    this.SetFluidTypeError(error);
                    return;
                }

                // The link must have exactly two dot-separated parts, e.g. "FT.Composition"; "FT"
                // or "A.B.C" fails.
                string[] types = fluidLinkVariable.Split('.');

                if (types.Length != 2)
                {
                    this.SetFluidTypeError(error);
                    return;
                }

                this.ValidateDimensionAndSetFluidTypeError(parameters, types, error, isDefaultValue);
            }
        }

        /// <summary>
        /// Gets or sets the parameter names.
        /// </summary>
        /// <value>
        /// The parameter names.
        /// </value>
        public List<string> ParameterNames { get; set; }

        /// <summary>
        /// Validates the dimension.
        /// </summary>
        /// <param name="paramOrVarOwner">The param or variable owner.</param>
        /// <param name="owner">The owner.</param>
        private void ValidateDimension(ISimObject paramOrVarOwner, ILmModelBase owner)
        {
            LmModelBase parent = (LmModelBase)owner;
            List<string> dimensionChoices = parent.GetDimensionChoices();

            if (dimensionChoices.Count > 0)
            {
                // Choices are stored with a trailing comma, so the comma is appended before
                // lookup; a dimension already among the choices needs no expression check.
                if (!string.IsNullOrEmpty(this.Dimension) && !dimensionChoices.Contains(this.Dimension + ",", StringComparer.OrdinalIgnoreCase))
                {
                    this.ValidateDimensionAndSetError(paramOrVarOwner, parent);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(this.Dimension))
                {
                    this.ValidateDimensionAndSetError(paramOrVarOwner, parent);
                }
                else
                {
                    // With no choices and no dimension, any compiled expression left from an
                    // earlier value is dropped.
                    this.dimensionExpression = null;
                    this.dimensionExpressionCompiledCode = null;
                }
            }
        }

        /// <summary>
        /// Inits the old referenced by.
        /// </summary>
        /// <param name="paramOrVarOwner">The param or variable owner.</param>
        public void InitOldReferencedBy(ISimObject paramOrVarOwner)
        {
            // Removes the references recorded for the parameters named in the previous integer
            // expression, before the dimension changes.
            IParameter parameter;
            if (this.ParameterNames != null)
            {
                foreach (var paramName in this.ParameterNames)
                {
                    if (((LmModelBase)paramOrVarOwner.Owner).ParameterDictionary.TryGetSimObject(paramName, out parameter))
                    {
                        parameter.RemoveReferencedBy(paramOrVarOwner.ObjectId);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the reference in a FluidType Parameter or a multiport
        /// </summary>
        /// <param name="parameterOrVariable">The parameter or variable.</param>
        private void RemoveReferenceInFTParameterOrMultiPort(ISimObject parameterOrVariable)
        {
            // A component set dimension references its source parameter; otherwise a ".StreamList"
            // dimension references a multiport.
            var ftParameterName = ParseArrayIndexType(this.dimension);
            if (!string.IsNullOrEmpty(ftParameterName))
            {
                IParameter outPar;
                if (!string.IsNullOrEmpty(ftParameterName))
                {
                    if (((LmModelBase)parameterOrVariable.Owner).ParameterDictionary.TryGetSimObject(ftParameterName, out outPar) && !IsFluidTypeLinkStillNeeded(parameterOrVariable, ftParameterName))
                    {
                        // The reference is kept while a fluid type link on the same variable still
                        // points at this parameter.
                        outPar.RemoveReferencedBy(parameterOrVariable.ObjectId);
                    }
                }
            }
            else
            {
                var indexOfSuffix = this.dimension.IndexOf(StreamListString, StringComparison.OrdinalIgnoreCase);
                // The suffix must follow at least one character, so ".StreamList" alone names no
                // port.
                if (indexOfSuffix > 0)
                {
                    var multiPortName = this.dimension.Substring(0, indexOfSuffix);

                    var multiPort = (IPortType)((LmModelBase)parameterOrVariable.Owner).PortTemplateDictionary.FirstOrDefault(p => string.Equals(p.OriginalSubmodelLastName, multiPortName, StringComparison.OrdinalIgnoreCase));
                    multiPort?.RemoveReferencedBy(parameterOrVariable.ObjectId);
                }
            }
        }

        /// <summary>
        /// Only variables carry fluid type links here; for parameters this always returns false.
        /// </summary>
        private static bool IsFluidTypeLinkStillNeeded(ISimObject parameterOrVariable, string ftParameterName)
        {
            var isStillNeeded = false;

            if (parameterOrVariable is LibraryManagement.Engineering.Variables.Variable variable)
            {
                if (IsFluidTypeParameterReferenced(variable.FluidTypeLinkVariable, ftParameterName))
                {
                    isStillNeeded = true;
                }
                else if (IsFluidTypeParameterReferenced(variable.FluidTypeLinkVariableMin, ftParameterName))
                {
                    isStillNeeded = true;
                }
                else if (IsFluidTypeParameterReferenced(variable.FluidTypeLinkVariableMax, ftParameterName))
                {
                    isStillNeeded = true;
                }
            }

            return isStillNeeded;
        }

        private static bool IsFluidTypeParameterReferenced(string defaultMinMaxFtLink, string ftParameterName)
        {
            // Compares only the part before the first dot, e.g. "FT.Composition" matches parameter
            // "FT".
            return !string.IsNullOrEmpty(defaultMinMaxFtLink) && defaultMinMaxFtLink.Split('.')[0].Equals(ftParameterName, StringComparison.OrdinalIgnoreCase);
        }

        private static void SetupOldReferencedBy(ISimObject paramOrVarOwner, string sourceName)
        {
            IParameter parameter;
            // Add reference to the parameter if the dimension source parameter name is passed.
            if (((LmModelBase)paramOrVarOwner.Owner).ParameterDictionary.TryGetSimObject(sourceName, out parameter))
            {
                // A parameter owner records a Direct reference, a variable an Indirect one.
                parameter.AddReferencedBy(paramOrVarOwner.ObjectId, paramOrVarOwner is IParameter ? ReferenceByType.Direct : ReferenceByType.Indirect);
            }
            else
            {
                // Add reference to the multi port the dimension source parameter name is passed.
                var multiPort = (IPortType)((LmModelBase)paramOrVarOwner.Owner).PortTemplateDictionary.FirstOrDefault(p => string.Equals(p.OriginalSubmodelLastName, sourceName, StringComparison.OrdinalIgnoreCase));
                multiPort?.AddReferencedBy(paramOrVarOwner.ObjectId, paramOrVarOwner is IParameter ? ReferenceByType.Direct : ReferenceByType.Indirect);
            }
        }

        /// <summary>
        /// Sets the and validate dimension.
        /// </summary>
        /// <param name="paramOrVarOwner">The param or variable owner.</param>
        /// <param name="value">The value.</param>
        public void SetAndValidateDimension(ISimObject paramOrVarOwner, string value)
        {
            // An unchanged value returns at once, so references are not removed and re-added.
            if (this.dimension == value)
            {
                return;
            }

            // Old references must be removed before the dimension is overwritten, because they are
            // worked out from the current value.
            InitOldReferencedBy(paramOrVarOwner);

            if (!string.IsNullOrEmpty(this.dimension))
            {
                this.RemoveReferenceInFTParameterOrMultiPort(paramOrVarOwner);
            }

            this.dimension = value.Trim();
            this.Scalar = false;
            bool validatedDimension = true;
            this.dimension = value.Trim();
            // The checks run in order: component set, then stream list, then any other text as an
            // integer expression, then empty as scalar.
            string sourceName = ParseArrayIndexType(this.dimension);
            if (!string.IsNullOrEmpty(sourceName))
            {
                this.ArrayExpansionType = ArraySupportExpansionType.ComponentSet;
            }
            else
            {
                // The untrimmed value is searched here, so leading spaces shift the prefix taken
                // as the port name.
                int suffixLoc = value.IndexOf(StreamListString, StringComparison.OrdinalIgnoreCase);
                if (suffixLoc > 0)
                {
                    sourceName = value.Substring(0, suffixLoc);
                    this.ArrayExpansionType = ArraySupportExpansionType.StreamArrayList;
                }
                else if (value.Length > 0)
                {
                    this.ArrayExpansionType = ArraySupportExpansionType.IntegerExpression;
                    // Integer expressions set up their references only after parsing, inside
                    // ValidateDimension.
                    validatedDimension = false;
                }
                else //// NOTE: When the value is empty, need to set scalar flag to true.
                {
                    this.Scalar = true;
                    this.ArrayExpansionType = ArraySupportExpansionType.NotArray;
                }    
            }

            // sourceName is empty for the scalar case, so no reference is added then.
            if (validatedDimension && (sourceName.Length > 0))
            {
                SetupOldReferencedBy(paramOrVarOwner, sourceName);
            }

            this.ValidateDimension(paramOrVarOwner, this.parent);
        }

        /// <summary>
        /// Parse dimension array index and returns the source name if the dimension represents a component set array
        /// </summary>
        /// <param name="dimension">
        /// the dimension string
        /// </param>
        /// <returns>
        /// The source name, or an empty string if the dimension is not a component set array
        /// </returns>
        internal static string ParseArrayIndexType(string dimension)
        {
            // Only a set name found after position 0 counts; a dimension starting with the set
            // name gives an empty source name.
            string sourceName = string.Empty;            
            var arrayTypes = DimensionConstants.ComponentSets;
            for (int i = 0, total = arrayTypes.Length; i < total; i++)
            {
                int arrayloc = dimension.IndexOf(arrayTypes[i], StringComparison.OrdinalIgnoreCase);
                if (arrayloc > 0)
                {
                    sourceName = dimension.Substring(0, arrayloc);
                    break;
                }
            }

            return sourceName;
        }

        /// <summary>
        /// Validates the dimension and set error.
        /// </summary>
        /// <param name="parameterOrVariable">The parameter or variable.</param>
        /// <param name="owner">The owner.</param>
        private void ValidateDimensionAndSetError(ISimObject parameterOrVariable, LmModelBase owner)
        {
            bool isValidIntegerDimension = this.SetupAndValidateIntegerExpressionDimension(parameterOrVariable, owner);
            if (!isValidIntegerDimension)
            {
                // The error is set for any dimension that is not a valid integer expression,
                // including component set and stream list dimensions that reach this call.
                this.DimensionError = Ixvoto.Utilities.StringUtilities.FormatWith(StringResources.InvalidDimension, this.Dimension);
            }
        }

        /// <summary>
        /// Setups the expression dimension.
        /// </summary>
        /// <param name="parameterOrVariable">The parameter or variable.</param>
        /// <param name="owner">The owner.</param>
        private bool SetupAndValidateIntegerExpressionDimension(ISimObject parameterOrVariable, LmModelBase owner)
        {
            // Short-circuits, so only integer expression dimensions are parsed.
            return this.ArrayExpansionType == ArraySupportExpansionType.IntegerExpression
                        && this.SetUpAndValidateDimensionAsIntegerExpression(parameterOrVariable, owner);
        }

        /// <summary>
        /// Setups the expression dimension.
        /// </summary>
        /// <param name="parameterOrVariable">The parameter or variable.</param>
        /// <param name="owner">The owner.</param>
        private bool SetUpAndValidateDimensionAsIntegerExpression(ISimObject parameterOrVariable, LmModelBase owner)
        {
            // The cleared state stays on failure, so a bad expression never leaves stale compiled
            // code.
            this.dimensionExpression = null;
            this.dimensionExpressionCompiledCode = null;

            try
            {
                ExpressionParser parser = new ExpressionParser(new ExpressionLexer(this.Dimension));
                this.dimensionExpression = parser.BuildArithExpression();

                if (ModelValidationHelper.ValidateDimensionAsIntegerExpression(this.dimensionExpression, owner, this.Dimension))
                {
                    // Compiling happens only after validation against the owner.
                    this.dimensionExpressionCompiledCode = this.dimensionExpression.CompileEx<System.Func<IDictionary<string, ISimObjectInConditionExpressions>, int>>();

                    ParameterNamesVisitor visitor = new ParameterNamesVisitor();

                    visitor.Visit(this.dimensionExpression);

                    // The names are replaced rather than merged, so they match the latest
                    // expression and InitOldReferencedBy can undo them.
                    this.ParameterNames = new List<string>();
                    this.ParameterNames.AddRange(visitor.VectorParameters);

                    // A null owner object still gets the compiled code but records no references.
                    if (parameterOrVariable != null)
                    {
                        this.SetupReferenceForIntExpression(parameterOrVariable);
                    }
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                this.dimensionExpression = null;
                this.dimensionExpressionCompiledCode = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Setups the reference for the expression.
        /// </summary>
        /// <param name="parameterOrVariable">The parameter or variable.</param>
        private void SetupReferenceForIntExpression(ISimObject parameterOrVariable)
        {
            if (this.ParameterNames == null)
            {
                return;
            }

            foreach (var sourceName in this.ParameterNames)
            {
                SetupOldReferencedBy(parameterOrVariable, sourceName);
            }
        }

        /// <summary>
        /// Validates the and gets dimension choices.
        /// </summary>
        /// <param name="ownert">The ownert.</param>
        /// <param name="dimObject">The dim object.</param>
        /// <returns></returns>
        public string ValidateAndGetDimensionChoices(ILmModelBaseTransitional ownert, ISimObject dimObject)
        {
            LmModelBase owner = (LmModelBase)ownert;
            string result = string.Empty;
            this.DimensionError = string.Empty;

            // Fluid links are checked before the dimension, and that result is kept in
            // FluidTypeError separately from DimensionError.
            List<string> dimensionChoices = owner.GetDimensionChoices();
            this.ValidateFluidLinkVariables();

            if (dimensionChoices.Count > 0)
            {
                if (!string.IsNullOrEmpty(this.Dimension) && !dimensionChoices.Contains(this.Dimension + ",", StringComparer.OrdinalIgnoreCase))
                {
                    // An unknown dimension is added to the returned choices so the current value
                    // still shows up, even when it is invalid.
                    dimensionChoices.Add(this.Dimension + ",");
                    this.ValidateDimensionAndSetError(dimObject, owner);
                }

                result = string.Join(string.Empty, dimensionChoices);

                if (!string.IsNullOrEmpty(result))
                {
                    // Drops the trailing comma of the last choice, e.g. "A,B," becomes "A,B".
                    result = result.Remove(result.LastIndexOf(','));
                }
            }
            else if (!string.IsNullOrEmpty(this.Dimension))
            {
                result = this.Dimension;
                this.ValidateDimensionAndSetError(dimObject, owner);
            }

            return result;
        }

        /// <summary>
        ///  PLEASE NOTE SERIALIZE VARIABLES IS SPECIAL - DIMENSION, IS ARRAY ARE SET SEPARATELY IN ORDER
        /// </summary>
        public string Dimension
        {
            get
            {
                return this.dimension;
            }

            // Unlike SetAndValidateDimension, this setter only classifies the value; it sets up no
            // references and runs no validation.
            set
            {
                if (this.dimension == value)
                {
                    return;
                }

                this.dimension = value.Trim();
                this.Scalar = false;

                foreach (var dContraintString in DimensionConstants.ComponentSets)
                {
                    // The untrimmed value is tested, so surrounding spaces can change the match
                    // position.
                    if (value.IndexOf(dContraintString, StringComparison.OrdinalIgnoreCase) > 0)
                    {
                        this.ArrayExpansionType = ArraySupportExpansionType.ComponentSet;
                        return;
                    }
                }

                if (value.IndexOf(StreamListString, StringComparison.OrdinalIgnoreCase) > 0)
                {
                    this.ArrayExpansionType = ArraySupportExpansionType.StreamArrayList;
                    return;
                }

                if (value.Length > 0)
                {
                    // NOTE: Dimension is altered again later (see SetAndValidateDimension)
                    this.ArrayExpansionType = ArraySupportExpansionType.IntegerExpression;
                    return;
                }
                else
                {
                    this.Scalar = true;
                    // NOTE: When the value is empty, need to set scalar flag to true.
                    this.ArrayExpansionType = ArraySupportExpansionType.NotArray;
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the fluid type link variable. (FluidTypelink for default values)
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        public string FluidTypeLinkVariable
        {
            get
            {
                return this.fluidTypeLinkVariable;
            }
        }

        /// <summary>
        /// Gets the fluid type link variable Min. (FluidTypelink for Min values)
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        public string FluidTypeLinkVariableMin
        {
            get
            {
                return this.fluidTypeLinkVariableMin;
            }
        }

        /// <summary>
        /// Gets the fluid type link variable Max. (FluidTypelink for Max values)
        /// ( FluidTypeLink is only used when integer expression is used.)
        /// </summary>
        public string FluidTypeLinkVariableMax
        {
            get
            {
                return this.fluidTypeLinkVariableMax;
            }
        }

        #region Fluid Type Link

        /// <summary>
        /// Setups the fluid type link.
        /// </summary>
        /// <param name="fluidTypeLinkNew">The fluid type link new.</param>
        /// <param name="variableObjectId">The variable object id.</param>
        /// <param name="valueToBeUpdated">The value to be updated.</param>
        public void SetupFluidTypeLink(string fluidTypeLinkNew, long variableObjectId, FluidTypeLink valueToBeUpdated)
        {
            // Remove the parameter and variable reference which is stored in array support object.
            switch (valueToBeUpdated)
            {
                case FluidTypeLink.DefaultValue:
                    // The reference is updated while the old link is still in the field, so the
                    // old parameter can be released.
                    this.SetupFluidTypeLinkParamAndVarAsReference(fluidTypeLinkNew, this.fluidTypeLinkVariable, variableObjectId);
                    this.fluidTypeLinkVariable = fluidTypeLinkNew;
                    break;
                case FluidTypeLink.MinValue:
                    this.SetupFluidTypeLinkParamAndVarAsReference(fluidTypeLinkNew, this.fluidTypeLinkVariableMin, variableObjectId);
                    this.fluidTypeLinkVariableMin = fluidTypeLinkNew;
                    break;
                case FluidTypeLink.MaxValue:
                    this.SetupFluidTypeLinkParamAndVarAsReference(fluidTypeLinkNew, this.fluidTypeLinkVariableMax, variableObjectId);
                    this.fluidTypeLinkVariableMax = fluidTypeLinkNew;
                    break;
            }

            // Validate fluid link variables.
            this.ValidateFluidLinkVariables();
        }

        /// <summary>
        /// Setups the fluid type link parameter and variable as reference.
        /// </summary>
        /// <param name="fluidTypeLinkNewValue">The fluid type link new value.</param>
        /// <param name="fluidTypeLinkCurrentValue">The fluid type link current value.</param>
        /// <param name="variableObjectId">The variable object id.</param>
        private void SetupFluidTypeLinkParamAndVarAsReference(string fluidTypeLinkNewValue, string fluidTypeLinkCurrentValue, long variableObjectId)
        {
            // New empty removes the old reference; new non-empty replaces it; both empty do
            // nothing.
            if (!string.IsNullOrEmpty(fluidTypeLinkNewValue))
            {
                if (string.IsNullOrEmpty(fluidTypeLinkCurrentValue))
                {
                    this.AddVarReferenceInParamForFluidTypeLink(fluidTypeLinkNewValue, variableObjectId);
                }
                else
                {
                    this.RemoveVarReferenceInParamForFluidTypeLink(fluidTypeLinkCurrentValue, variableObjectId);
                    this.AddVarReferenceInParamForFluidTypeLink(fluidTypeLinkNewValue, variableObjectId);
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(fluidTypeLinkCurrentValue))
                {
                    this.RemoveVarReferenceInParamForFluidTypeLink(fluidTypeLinkCurrentValue, variableObjectId);
                }
            }
        }

        /// <summary>
        /// Removes the variable reference in parameter for fluid type link.
        /// </summary>
        /// <param name="ftLinkVariable">The fluid type link variable.</param>
        /// <param name="variableObjectId">The variable object id.</param>
        private void RemoveVarReferenceInParamForFluidTypeLink(string ftLinkVariable, long variableObjectId)
        {
            string[] parameterValues = ftLinkVariable.Split('.');
            IParameter parameter;
            // A reference stored as Indirect with this id comes from the dimension, so it is left
            // in place.
            if (parameterValues.Length == 2 && this.parent.ParameterDictionary.TryGetSimObject(parameterValues[0], out parameter) &&
                !parameter.ReferencedByList.Contains(new KeyValuePair<long, ReferenceByType>(variableObjectId, ReferenceByType.Indirect)))
            {
                parameter.RemoveReferencedBy(variableObjectId);
            }
        }

        /// <summary>
        /// Adds the variable reference in parameter for fluid type link.
        /// </summary>
        /// <param name="fluidTypeLinkNewValue">The fluid type link.</param>
        /// <param name="variableObjectId">The variable object id.</param>
        private void AddVarReferenceInParamForFluidTypeLink(string fluidTypeLinkNewValue, long variableObjectId)
        {
            string[] parameterValues = fluidTypeLinkNewValue.Split('.');
            IParameter parameter;
            // No FluidTypeLink reference is added where an Indirect one from the dimension already
            // exists.
            if (parameterValues.Length == 2 && this.parent.ParameterDictionary.TryGetSimObject(parameterValues[0], out parameter) &&
                !parameter.ReferencedByList.Contains(new KeyValuePair<long, ReferenceByType>(variableObjectId, ReferenceByType.Indirect)))
            {
                parameter.AddReferencedBy(variableObjectId, ReferenceByType.FluidTypeLink);
            }
        }

        #endregion

        /// <summary>
        /// The dimension choices of the model that holds the array, the array being checked itself.
        /// </summary>
        public string ValidateAndGetDimensionChoices() => ValidateAndGetDimensionChoices((ILmModelBaseTransitional)this.parent, this.parent);
    }
}
