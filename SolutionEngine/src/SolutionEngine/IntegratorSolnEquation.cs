using System;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;

namespace SolutionEngine.SolutionEngine
{
	///<summary>
	/// Class for the integrator block equations
	///</summary>
	public class IntegratorSolnEquation : SolnEquation
	{
        ///<summary>
        /// Constructor for the integrator solution equation
        ///</summary>
		public IntegratorSolnEquation( string prefix, string name, string body)
			: base(prefix, name, body, false)
		{
		}
        /// <summary>
        /// Getter to build the formula for an integrator block
        /// </summary>
        public override string Formula
        {
            get
            {
                // A null base formula is treated as empty before the quotes around the model name
                // are removed.
                return StringUtilities.GetEquationFormulaWithoutQuotesAroundTheModelName(base.Formula ?? String.Empty);
            }

            protected set
            {
                // The setter stores the value unchanged; the quotes are removed only when the
                // formula is read.
                base.Formula = value;
            }
        }
    }
}
