/*
 * Real-valued parameter whose conditions test only the first element against double, int or string
 * operands. An int operand is widened to double before comparing.
 */
namespace NewCode
{
    using System;
    using System.Globalization;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// A parameter holding real numbers (one per array element); conditions compare them as numbers.
    /// </summary>
    public class RealParameter : BaseParameter<double>
    {
        public RealParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType)
        {
        }

        public override bool CompareArrayElementValue(AbstractParameter p, int i)
        {
            // double.Equals treats two NaN values as equal, unlike ==, so two NaN elements count
            // as unchanged. The result is true when the elements differ.
            return !((RealParameter)p).Arr.Element[i].Item1.Equals(this.Arr.Element[i].Item1);
        }

        /// <summary>
        /// Halves are rounded away from zero before the cast to int: 2.5 gives 3, -2.5 gives -3 and
        /// 2.4 gives 2.
        /// </summary>
        public override int GetIntValue() => (int)Math.Round(this.GetValue(0), MidpointRounding.AwayFromZero);

        /// <summary>
        /// Equality is exact, so a stored 0.1 + 0.2 does not equal an operand of 0.3.
        /// </summary>
        public override bool TestEqual(string expression, double obj) => this.GetValue(0) == obj;

        public override bool TestEqual(string expression, int obj) => this.GetValue(0) == obj;

        public override bool TestEqual(string expression, string obj) => TryParse(obj, out double value) && this.GetValue(0) == value;

        public override bool TestNotEqual(string expression, double obj) => this.GetValue(0) != obj;

        public override bool TestNotEqual(string expression, int obj) => this.GetValue(0) != obj;

        public override bool TestNotEqual(string expression, string obj) => !this.TestEqual(expression, obj);

        public override bool TestGreaterThan(string expression, double obj) => this.GetValue(0) > obj;

        public override bool TestGreaterThan(string expression, int obj) => this.GetValue(0) > obj;

        public override bool TestGreaterThanOrEqual(string expression, double obj) => this.GetValue(0) >= obj;

        public override bool TestGreaterThanOrEqual(string expression, int obj) => this.GetValue(0) >= obj;

        public override bool TestLessThan(string expression, double obj) => this.GetValue(0) < obj;

        public override bool TestLessThan(string expression, int obj) => this.GetValue(0) < obj;

        public override bool TestLessThanOrEqual(string expression, double obj) => this.GetValue(0) <= obj;

        public override bool TestLessThanOrEqual(string expression, int obj) => this.GetValue(0) <= obj;

        private static bool TryParse(string text, out double value)
        {
            // Uses the invariant culture with NumberStyles.Float, so "1.5e3" reads as 1500
            // whatever the server's culture. "1,5" fails to parse, which makes TestEqual false.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}
