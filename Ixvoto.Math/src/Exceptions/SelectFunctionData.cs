namespace Ixvoto.Math.Exceptions
{
    /// <summary>
    /// Where a Select(x, yRight, yLeft, rampRange) call stood, as its ramp exceptions carry it.
    /// </summary>
    public class SelectFunctionData
    {
        public SelectFunctionData(double variableValue, double rampRange, double yValue, double yLeft, double yRight)
        {
            this.VariableValue = variableValue;
            this.RampRange = rampRange;
            this.YValue = yValue;
            this.YLeft = yLeft;
            this.YRight = yRight;
        }

        public double VariableValue { get; }

        public double RampRange { get; }

        public double YValue { get; }

        public double YLeft { get; }

        public double YRight { get; }

        /// <summary>
        /// How far y moves across the ramp.
        /// </summary>
        public double RampHeight => System.Math.Abs(this.YRight - this.YLeft);

        public bool IsStepFunction()
        {
            return this.RampRange == 0.0;
        }

        /// <summary>
        /// A zero ramp comes first, then a flat select (the same 1e-9 as Select uses), then
        /// whether x lies within the ramp, -rampRange..rampRange.
        /// </summary>
        public SelectClassification GetClassification()
        {
            if (this.IsStepFunction())
            {
                return SelectClassification.HasZeroRamp;
            }

            if (this.RampHeight <= 1e-9)
            {
                return SelectClassification.YLeftEqualsYRight;
            }

            return System.Math.Abs(this.VariableValue) <= this.RampRange ? SelectClassification.OnTheRamp : SelectClassification.NotOnTheRamp;
        }
    }

    public enum SelectClassification
    {
        OnTheRamp,
        NotOnTheRamp,
        HasZeroRamp,
        YLeftEqualsYRight
    }
}
