namespace SimCentral.Server.LibraryManagement.Engineering.Variables
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.RuleEngine;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A Variable Template object built from the Library_Management C++ code
    /// </summary>
    public class VariableTemplate : Variable, IVariableTemplate
    {
        /// <summary>
        /// Pseudo-properties that VarTypeStatusToolTip property supports
        /// </summary>
        private enum PseudoProperty
        {
            /// <summary>
            /// For pseudo-property "Specified"
            /// </summary>
            Specified,

            /// <summary>
            /// For pseudo-property "Calculated"
            /// </summary>
            Calculated,

            /// <summary>
            /// For pseudo-property "VarType"
            /// </summary>
            VarType,

            /// <summary>
            /// For no pseudo-property
            /// </summary>
            None
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTemplate" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name provided by the caller.</param>
        /// <param name="variableType">The variable type.</param>
        public VariableTemplate(ILmModelBase owner, string name, string variableType)
            : base(owner, name, variableType)
        {
            // Every template holds exactly one data entry, at index 0, which the copy constructor
            // reads back as source[0].
            LmVariableData data = new LmVariableData(this);
            this.VariableDataList.Add(data);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTemplate" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        public VariableTemplate(ILmModelBase owner, string name) 
            : this(owner, name, (string)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTemplate" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="name">The name.</param>
        /// <param name="source">The source variable.</param>
        public VariableTemplate(ILmModelBase owner, string name, VariableTemplate source)
            : base(owner, name, source)
        {
            // These three properties are copied here on top of what the base copy constructor
            // sets, and the data entry is copied as well.
            this.UsingValue = source.UsingValue;
            this.DefaultValue = source.DefaultValue;
            this.SequenceId = source.SequenceId;

            ILmVariableData sourceData = source[0];
            this.VariableDataList.Add(new LmVariableData(this, 0, sourceData));
        }

        /// <summary>
        /// Gets the implementation.
        /// </summary>
        /// <value>
        /// The implementation.
        /// </value>
        public override VariableImplementationType Implementation { get { return VariableImplementationType.VariableTemplate; } }

        /// <summary>
        /// Gets a value indicating whether this instance is overridable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is overridable; otherwise, <c>false</c>.
        /// </value>
        public override bool AllowDuplicates
        {
            // Templates allow duplicates.
            get { return true; }
        }

        /// <summary>
        /// Creates from XML.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="element">The element.</param>
        /// <returns>The template variable</returns>
        public static IVariable CreateFromXml(ILmModelBase owner, XElement element)
        {
            // Name and Type are read as child elements in this namespace. If either one is
            // missing, the cast gives null.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            string xmlName = (string)element.Element(ns + "Name");
            string xmlType = (string)element.Element(ns + "Type");
            string varType = string.Empty;
            // When the type display name is missing or unknown, the variable type is left as an
            // empty string.
            if (xmlType != null)
            {
                VariableType vt = SystemVariableTypes.GetVariableTypeObjectByDisplayName(xmlType);
                if (vt != null)
                {
                    varType = vt.VarType;
                }
            }

            var mod = owner as LmModelBase;

            // Without an LmModelBase owner, a free-standing template is created. With one, the
            // variable is added to the model, and a unique name may be generated for it.
            IVariable var = mod == null ? new VariableTemplate(owner, xmlName, varType) : AddNewVariable(xmlName, mod, varType);

            if (var != null)
            {
                // The variable's name is settled before it loads the rest of its state from the
                // same element.
                var.LoadFrom(element);
            }

            return var;
        }

        /// <summary>
        /// Adds a new variable to the owner model, and programatically generates uniquename for the variable name 
        /// when xmlName is not valid.
        /// </summary>
        /// <param name="xmlName">Name of the XML.</param>
        /// <param name="mod">The mod.</param>
        /// <param name="varType">Type of the variable as defined in system variable types.</param>
        /// <returns>IVarialbe assigned to the model.</returns>
        private static IVariable AddNewVariable(string xmlName, ILmModelBase mod, string varType)
        {
            // A name can be replaced in three cases: when it is missing, when it fails the naming
            // rules, or when AddVariable rejects it with an ArgumentException. Each case falls
            // back to a generated "Var" name.
            xmlName = string.IsNullOrEmpty(xmlName) ? mod.UniqueName("Var") : xmlName;

            var key = ModelKernel.TypeId.GetKeyType(typeof(VariableTemplate));
            try
            {
                LmModelBase.ValidateNameRuleByType(xmlName, key, null);
            }
            catch (RulesValidationException)
            {
                xmlName = mod.UniqueName("Var");
            }

            IVariable var;
            try
            {
                var = ((LmModelBase)mod).AddVariable(xmlName, varType);
            }
            catch (ArgumentException)
            {
                xmlName = mod.UniqueName("Var");
                // This second attempt is not guarded, so an ArgumentException raised with the
                // generated name reaches the caller.
                var = ((LmModelBase)mod).AddVariable(xmlName, varType);
            }

            return var;
        }

        /// <summary>
        /// This API will be called when a LmModel object tries to make a copy of itself.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="newName">The new name.</param>
        /// <returns>
        /// The copied Object.
        /// </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The parent must be an ILmModelBase, otherwise the cast throws.
            return new VariableTemplate((ILmModelBase)parent, newName, this);
        }

        /// <summary>
        /// Accepts the specified visitor.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The base visit runs first. After that the visitor is asked to visit this as a
            // template; a visitor that is not an ILmSimObjectVisitor skips this step.
            if (visitor is ILmSimObjectVisitor lmVisitor)
            {
                this.VisitVariableTemplate(lmVisitor);
            }
        }

        /// <summary>
        /// Visits the Variable.  Saves or Restores Variable or Variable Template and sets up the appropriate item in the immediate and loaded windows.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        public void VisitVariableTemplate(ILmSimObjectVisitor visitor)
        {
            visitor.VisitVariableTemplate(this);
        }

        /// <summary>
        /// Determines whether a specification of a variable is valid string in a condition expression
        /// Optional pseudo-properties are acceptable, if any.
        /// If not, it does not just simply return false but throw an exception
        /// because calling it means code error fundamentaly.
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <returns>
        /// True if a string parameter is valid
        /// </returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        private bool IsValidVariableSpecification(string expression)
        {
            // Boolean checks are accepted only on a scalar (no Dimension) combined with the
            // Specified or Calculated pseudo-property. Every other case throws rather than
            // returning false.
            if (string.IsNullOrEmpty(this.Dimension))
            {
                // Possible pseudo-properties are Specified or Calculated
                PseudoProperty eap = ExtractPseudoProperty(expression);

                if (eap == PseudoProperty.Specified || eap == PseudoProperty.Calculated)
                {
                    return true;
                }
            }

            throw new ArgumentException(Ixvoto.Utilities.Resources.StringResources.SyntaxError);
        }

        /// <summary>
        /// Extracts the pseudo-property that follows the first '.' of a variable specification
        /// used in a condition expression.
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <returns>
        /// The pseudo-property, or <c>None</c> if there is none or it is not recognized
        /// </returns>
        private static VariableTemplate.PseudoProperty ExtractPseudoProperty(string expression)
        {
            // The pseudo-property is only the part between the first and second '.'. For example,
            // "T.Specified.x" gives Specified, and "T" gives None.
            if (!expression.Contains('.'))
            {
                return VariableTemplate.PseudoProperty.None;
            }

            string pseudoProperty = expression.Split('.')[1];

            // The match ignores case, so "t.SPECIFIED" counts as Specified.
            if (pseudoProperty.Equals("Specified", StringComparison.OrdinalIgnoreCase))
            {
                return PseudoProperty.Specified;
            }
            else if (pseudoProperty.Equals("Calculated", StringComparison.OrdinalIgnoreCase))
            {
                return PseudoProperty.Calculated;
            }
            else if (pseudoProperty.Equals("VarType", StringComparison.OrdinalIgnoreCase))
            {
                return PseudoProperty.VarType;
            }
            else
            {
                return PseudoProperty.None;
            }
        }

        /// <summary>
        /// Equals comparison of an expression and boolean type obejct
        /// </summary>
        /// <param name="expression">
        /// A string that represents a variable specification used in a condition expressio
        /// </param>
        /// <param name="obj">boolean object</param>
        /// <returns>True if a string parameter is same with a boolean type object</returns>
        public bool TestEqual(string expression, string obj)
        {
            return IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Determines whether expression can be valid on comparison of variable name
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="anotherVariableOrTypeName">A string that represents another variable or type name to compare</param>
        /// <returns>True of false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        private bool IsValidVariableNameComparison(string expression, string anotherVariableOrTypeName)
        {
            // Possible pseudo-properties are Specified, Calculated, and VarType
            PseudoProperty pseudoProperty = ExtractPseudoProperty(expression);
            // The string form of the expression must first pass, meaning it has no pseudo-property
            // or has VarType. Then the other operand must meet one of three conditions: it is a
            // scalar variable of the owner (only when the expression is not .VarType), it is a
            // system variable type, or both sides are .VarType and name a scalar variable.
            if (IsValidStringExpression(expression) &&
                                     ((pseudoProperty != VariableTemplate.PseudoProperty.VarType &&
                                     ((LmModelBase)this.Owner).HaveScalarVariable(anotherVariableOrTypeName)) ||
                                     SystemVariableTypes.IsValidSystemVariable(anotherVariableOrTypeName) ||
                                     this.VerifyVarTypeInExpressionAndValue(pseudoProperty, anotherVariableOrTypeName)))
            {
                return true;
            }

            // Failing validation throws rather than returning false, so a rule condition with a
            // bad operand surfaces as a syntax error.
            throw new ArgumentException(Ixvoto.Utilities.Resources.StringResources.SyntaxError);
        }

        /// <summary>
        /// Verifies the expression.
        /// </summary>
        /// <param name="expressionPseudoAttribute">The expression pseudo attribute.</param>
        /// <param name="value">The value.</param>
        /// <returns>The expression is valid or not.</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        private bool VerifyVarTypeInExpressionAndValue(VariableTemplate.PseudoProperty expressionPseudoAttribute, string value)
        {
            PseudoProperty psValue = PseudoProperty.None;
            psValue = VariableTemplate.ExtractPseudoProperty(value);

            // This path is taken only when both sides use .VarType. For example, "A.VarType"
            // compared with "B.VarType" checks that B is a scalar variable of the owner model.
            if (expressionPseudoAttribute == VariableTemplate.PseudoProperty.VarType &&
                  psValue == VariableTemplate.PseudoProperty.VarType)
            {
                string vtName = value.Split('.')[0];
                var ownerMdl = (LmModelBase)this.Owner;
                if (ownerMdl.HaveScalarVariable(vtName))
                {
                    return true;
                }
                else
                {
                    throw new ArgumentException(
                      StringUtilities.FormatWith(
                      Ixvoto.Utilities.Resources.StringResources.InvalidCustomMessageExpression,
                      vtName));
                }
            }
            
            // Returning false lets the caller's other alternatives decide.
            return false;
        }

        /// <summary>
        /// Determines whether expression can be valid or not
        /// This is only for string type variable types. See following order of precedence of types.
        /// String    - most general
        /// Time      - more general than double but more specific than string
        /// Integer   - more general than short but more specific than time
        /// Boolean   - most specific
        /// List
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <returns>True or false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        private static bool IsValidStringExpression(string expression)
        {
            // Possible pseudo-properties are None or VarType
            PseudoProperty eap = ExtractPseudoProperty(expression);
            // This accepts bare names and .VarType, and throws for Specified and Calculated.
            if (eap == PseudoProperty.None || eap == PseudoProperty.VarType)
            {
                return true;
            }

            throw new ArgumentException(Ixvoto.Utilities.Resources.StringResources.SyntaxError);
        }

        /// <summary> 
        /// Determines whether expression can be valid or not 
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <returns>True or false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        private static bool IsValidExpression(string expression)
        {
            PseudoProperty eap = ExtractPseudoProperty(expression);
            // Numeric comparisons accept only a bare name. Anything with a recognised
            // pseudo-property throws, while an unrecognised one counts as None.
            if (eap == PseudoProperty.None)
            {
                return true;
            }

            throw new ArgumentException(Ixvoto.Utilities.Resources.StringResources.SyntaxError);
        }

        /// <summary>
        ///  FOR ISIMOBUJECT_IN_CONDITION_EXPRESSIONS
        ///  Returns the variable/property's current value for use in condition expression as double type
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">A double value to compare</param>
        /// <returns>True of false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        public bool TestEqual(string expression, double obj)
        {
            // The numeric tests compare against DefaultValue, not Value. Their tolerance is
            // double.Epsilon, which in practice requires exact equality.
            return IsValidExpression(expression) && Math.Abs(this.DefaultValue - obj) < double.Epsilon;
        }

        /// <summary>
        /// Returns the variable/property's current value for use in condition expression as integer type
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">An integer value to compare</param>
        /// <returns>True of false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        public bool TestEqual(string expression, int obj)
        {
            return IsValidExpression(expression) && Math.Abs(this.DefaultValue - obj) < double.Epsilon;
        }

        /// <summary>
        /// Returns the variable/property's current value for use in condition expression as boolean type
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">A boolean value to compare</param>
        /// <returns>True of false</returns>
        /// <exception cref="System.ArgumentException">throws an exception when the expression is not supported</exception>
        public bool TestEqual(string expression, bool obj)
        {
            // The boolean operand is ignored. This only checks that the expression is a valid
            // boolean specification.
            return this.IsValidVariableSpecification(expression);
        }

        /// <summary>
        /// Greater than comparison of an expression and string type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">string object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThan(string expression, string obj)
        {
            // An expression with a pseudo-property fails the first check and throws, so the name
            // comparison only ever sees bare names here.
            return IsValidExpression(expression) && IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Greater than comparison of an expression and doubel type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">double object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThan(string expression, double obj)
        {
            return IsValidExpression(expression) && this.DefaultValue > obj;
        }

        /// <summary>
        /// Greater than comparison of an expression and integer type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">integer object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThan(string expression, int obj)
        {
            return IsValidExpression(expression) && this.DefaultValue > obj;
        }

        /// <summary>
        /// Greater than equal comparison of an expression and string type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">string object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            return IsValidExpression(expression) && IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Greater than equal comparison of an expression and double type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">double object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return IsValidExpression(expression) && this.DefaultValue >= obj;
        }

        /// <summary>
        /// Greater than equal comparison of an expression and integer type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">integer object</param>
        /// <returns>True on comparison</returns>
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return IsValidExpression(expression) && this.DefaultValue >= obj;
        }

        /// <summary>
        /// Less than comparison of an expression and string type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">string object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThan(string expression, string obj)
        {
            return IsValidExpression(expression) && IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Less than comparison of an expression and double type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">double object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThan(string expression, double obj)
        {
            return IsValidExpression(expression) && this.DefaultValue < obj;
        }

        /// <summary>
        /// Less than comparison of an expression and integer type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">Integer object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThan(string expression, int obj)
        {
            return IsValidExpression(expression) && this.DefaultValue < obj;
        }

        /// <summary>
        /// Less than equal comparison of an expression and string type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">string object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThanOrEqual(string expression, string obj)
        {
            return IsValidExpression(expression) && IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Less than equal comparison of an expression and double type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">double object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return IsValidExpression(expression) && this.DefaultValue <= obj;
        }

        /// <summary>
        /// Less than equal comparison of an expression and integer type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">integer object</param>
        /// <returns>True on comparison</returns>
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return IsValidExpression(expression) && this.DefaultValue <= obj;
        }

        /// <summary>
        /// Not equal comparison of an expression and string type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression</param>
        /// <param name="obj">string object</param>
        /// <returns>True or false</returns>
        public bool TestNotEqual(string expression, string obj)
        {
            // Unlike TestEqual(string, string), this one uses the same check, so equal and
            // not-equal both validate and return true.
            return IsValidVariableNameComparison(expression, obj);
        }

        /// <summary>
        /// Not equal comparison of an expression and double type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression.
        /// </param>
        /// <param name="obj">double object</param>
        /// <returns>True or false</returns>
        public bool TestNotEqual(string expression, double obj)
        {
            return IsValidExpression(expression) && Math.Abs(this.DefaultValue - obj) > double.Epsilon;
        }

        /// <summary>
        /// Not equal comparison of an expression and integer type obejct
        /// </summary>
        /// <param name="expression">A string that represents a variable specification used in a condition expression.
        /// </param>
        /// <param name="obj">integer object</param>
        /// <returns>True or false</returns>
        public bool TestNotEqual(string expression, int obj)
        {
            return IsValidExpression(expression) && Math.Abs(this.DefaultValue - obj) > double.Epsilon;
        }

        /// <summary>
        /// Not equal comparison of an expression and boolean type obejct
        /// </summary>
        /// <param name="expression">
        /// A string that represents a variable specification used in a condition expression
        /// </param>
        /// <param name="obj">boolean object</param>
        /// <returns>True or false</returns>
        public bool TestNotEqual(string expression, bool obj)
        {
            return this.IsValidVariableSpecification(expression);
        }

        /// <summary>
        /// Test if a boolean value.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <returns>
        /// True or false
        /// </returns>
        public bool TestBoolean(string expression)
        {
            return this.IsValidVariableSpecification(expression);
        }
    }
}
