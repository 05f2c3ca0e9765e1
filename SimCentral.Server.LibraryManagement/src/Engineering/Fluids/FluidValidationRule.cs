/*
 * Describes one validation rule for a fluid parameter as public fields: the condition text, an
 * optional when clause, a default value, and valid and invalid lists, with Has* properties
 * reporting which of them are set. Function turns Condition into a predicate over a
 * ParameterDictionary on first use and caches it.
 */
using System;
using System.Collections.Generic;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    public class FluidValidationRule
    {
        public bool Needed = false;
        public string Condition = "";
        public string WhenClause = "";
        public string DefaultValue = "";
        public List<string> Valid = new List<string>();
        public List<string> Invalid = new List<string>();

        public Func<ParameterDictionary, bool> Function
        {
            get
            {
                // Compiles only once, because functionCompiled stays true afterward, so editing
                // Condition later does not change the returned delegate.
                if (!functionCompiled)
                {
                    var lexer = new ExpressionLexer(Condition);
                    var parser = new ExpressionParser(lexer);
                    var expression = parser.BuildConditionExpression();
                    function = expression.CompileEx();
                    functionCompiled = true;
                }

                return function;
            }
        }

        public bool HasCondition
        {
            get { return !string.IsNullOrEmpty(Condition); }
        }

        public bool HasWhenClause
        {
            get { return !string.IsNullOrEmpty(WhenClause); }
        }

        public bool HasDefaultValue
        {
            get { return !string.IsNullOrEmpty(DefaultValue); }
        }

        public bool HasValidList
        {
            get { return Valid.Count > 0; }
        }

        public bool HasInvalidList
        {
            get { return Invalid.Count > 0; }
        }

        /// <summary>
        /// Cache for the compiled condition, meaningful only once functionCompiled is set.
        /// </summary>
        private Func<ParameterDictionary, bool> function;
        private bool functionCompiled;
    }
}
