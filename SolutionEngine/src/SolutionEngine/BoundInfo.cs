/*
 * Holds one variable's active bound (its type, value, step and Delta) and formats it three ways: a
 * short iteration line, a fixed-column report row that lines up with Header, or a diagnostic line.
 * Values are printed with invariant culture at G4 precision, or G3 for the step percentage.
 */
namespace SolutionEngine.SolutionEngine
{
    using System.Globalization;
    using Ixvoto.Math;
    using Ixvoto.Utilities;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// A summary of a bound.
    /// </summary>
    public class BoundInfo : IBoundInfo
    {
        /// <summary>
        ///  the value of this variable
        /// </summary>
        private double variableValue;

        /// <summary>
        /// A format string used to build string reports.
        /// </summary>
        private const string Format1 = "{0,-5}  {1,-5}  {2,-10}  {3,-6}  {4,-6}  {5}";

        public BoundType BoundType { get; }
        public string VariableName { get; }
        public int VariableIndex { get; }
        public double BoundValue { get; }
        /// <summary>
        /// Delta is the only settable property. BoundInfoCollection orders its entries by the
        /// absolute value of Delta, largest first.
        /// </summary>
        public double Delta { get; set; }
        public double BoundStep { get; }

        public BoundInfo(BoundType boundType, int variableIndex, string variableName, double boundValue, double boundStep, double variableValue, double delta)
        {
            BoundType = boundType;
            VariableName = variableName;
            VariableIndex = variableIndex;
            BoundValue = boundValue;
            this.variableValue = variableValue;
            Delta = delta;
            BoundStep = boundStep;
        }

        public override string ToString()
        {
            // Gives the same text as ShortMessage.
            return this.ShortMessage();
        }

        public string ShortMessage()
        {
            var boundStepString = GetBoundStepString(BoundStep);
            var result = StringUtilities.FormatWith(
                "{0,-5} = {1,-6}  Delta = {2,-10}  {3}",
                BoundType,
                BoundValue.ToString("G4", CultureInfo.InvariantCulture),
                Delta.ToString("G4", CultureInfo.InvariantCulture),
                this.VariableName);

            // The BoundStep% suffix appears only when the step string is non-empty, that is, when
            // BoundStep is below 1.
            if (boundStepString.Length > 0)
            {
                result += StringUtilities.FormatWith("  BoundStep% = {0,-6}", boundStepString);
            }

            return result;
        }

        /// <summary>
        /// Turns a fractional step into a percentage, so 0.25 gives "25". A value of 1 or more
        /// gives an empty string, which leaves the Bound% column blank in Message.
        /// </summary>
        private static string GetBoundStepString(double boundStep)
        {
            if (boundStep < 1.0)
            {
                return (100.0 * boundStep).ToString("G3", CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        public string Message()
        {
            var boundStepString = GetBoundStepString(BoundStep);

            return StringUtilities.FormatWith(
                BoundInfo.Format1,
                this.BoundType,
                this.BoundValue.ToString("G4", CultureInfo.InvariantCulture),
                this.Delta.ToString("G4", CultureInfo.InvariantCulture),
                boundStepString,
                this.VariableIndex,
                this.VariableName);
        }

        /// <summary>
        /// Titles for the six Format1 columns, so rows from Message line up beneath them.
        /// </summary>
        public static string Header()
        {
            return StringUtilities.FormatWith(
                BoundInfo.Format1,
                "Bound",
                "Value",
                "Delta",
                "Bound%",
                "Index",
                "Variable");
        }

        public string DiagnosticMessage()
        {
            // Any BoundType other than Min is labelled Max.
            var max = this.BoundType == BoundType.Min ? "Min" : "Max";
            return StringUtilities.FormatWith("     {0}       {1}       {2}", this.VariableName, max, this.BoundValue);
        }
    }
}
