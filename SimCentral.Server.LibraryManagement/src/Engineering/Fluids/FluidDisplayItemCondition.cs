using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    /// Defines a single condition expression and the resulting data changes that result from it. 
    /// </summary>
    public class FluidDisplayItemCondition
    {
        /// <summary>
        /// Built lazily on first use of Function and then cached.
        /// </summary>
        private System.Func<IDictionary<string, ISimObjectInConditionExpressions>, bool> function;
        private bool functionCompiled;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="condition">Expression that must evaluate to either a True or False value to trigger the next action</param>
        public FluidDisplayItemCondition(string condition)
        {
            // A null or empty condition marks this entry as the unconditional else entry; see
            // HasCondition.
            Condition = condition;
            functionCompiled = false;

            WhenClause = null;

            Visibility = FluidDisplayItemConditionVisibilityType.Visible;

            // Combo lists stay null unless ComboChanges is set, and ProcessCondition reads them
            // only in that case.
            ComboChanges = false;
            ComboOptions = null;
            ComboKeys = null;
            ComboValues = null;
        }


        /// <summary>
        /// Expression that is the source of this condition
        /// </summary>
        public string Condition { get; private set; }

        /// <summary>
        /// Expression that is displayed when a mandatory selection is required.
        /// </summary>
        public string WhenClause { get; set; }

        /// <summary>
        /// Visibility state for the associated FluidDisplayItem option
        /// </summary>
        public FluidDisplayItemConditionVisibilityType Visibility { get; set; }

        /// <summary>
        /// Indicates if this condition requires a change to the ComboOptions
        /// </summary>
        public bool ComboChanges { get; set; }

        /// <summary>
        /// List of options to place in the combo-box if this condition is true
        /// </summary>
        public List<string> ComboOptions { get; set; }

        /// <summary>
        /// Value that rides along with the associated display option
        /// </summary>
        public List<string> ComboKeys { get; set; }

        /// <summary>
        /// Value that same place as ComboKeys (each entry parallel but an underlying number value) 
        /// </summary>
        public List<double?> ComboValues { get; set; }
        
        /// <summary>
        /// Set to true if an error message should be displayed (a badge on the UI) to represent
        /// the absence of assigned values.
        /// </summary>
        public bool BadgeNeeded { get; set; }

        /// <summary>
        /// Lamda expression defining the condition that must be true to apply this change.
        /// </summary>
        public System.Func<ParameterDictionary, bool> Function
        {
            // Parsed and compiled once, on first access; later calls reuse the cached delegate.
            // Parse errors show up here and go to the caller, which for EvaluateFunction logs them
            // and treats the entry as false.
            get
            {
                if(!functionCompiled)
                {
                    // Apply light wrapper to the expression lambda function to make it a function for the parameter dictionary
                    var lexer = new ExpressionLexer(Condition);
                    var reader = new ExpressionParser(lexer);
                    var expr = reader.BuildConditionExpression();
                    // The compiled delegate takes an IDictionary, so returning it as a
                    // ParameterDictionary function relies on ParameterDictionary implementing that
                    // interface.
                    function = Ixvoto.Utilities.Utilities.Extensions.CompileEx(expr);
                    // Set only after a successful compile, so a failed parse is tried again on
                    // every access.
                    functionCompiled = true;
                }

                return function;
            }
        }

        /// <summary>
        /// True if this item has an ASSIGNIF condition
        /// </summary>
        public bool HasCondition { get => !string.IsNullOrEmpty(Condition); }

        public bool HasWhenClause { get => !string.IsNullOrEmpty(WhenClause); }
    }
}
