/*
 * Integer-valued parameter whose conditions test only the first element's value against int,
 * double or string operands. A double operand is compared after the int is widened, so 3 equals
 * 3.0 but not 3.5.
 */
namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// A parameter holding whole numbers: array sizes, iterator bounds and the indices equations and
    /// connections are expanded over.
    /// </summary>
    public class IntegerParameter : BaseParameter<int>
    {
        public IntegerParameter(Simulation s, ModelKernel m, IParameter parameterType) : base(s, m, parameterType)
        {
        }

        public override bool CompareArrayElementValue(AbstractParameter p, int i)
        {
            // Returns true when the two parameters' elements at i differ, the same sense as the
            // other parameter types' overrides.
            return ((IntegerParameter)p).Arr.Element[i].Item1 != this.Arr.Element[i].Item1;
        }

        /// <summary>
        /// Puts a value back as it was (undoing a change that could not be applied), without the
        /// propagation and solve flags a set goes through.
        /// </summary>
        public void RawUpdateInstanceValue(int value, int arrayIndex = 0)
        {
            // Only the value slot of the stored tuple is replaced. The other two items of the
            // element are carried over unchanged.
            var element = this.Arr.Element[arrayIndex];
            this.Arr.Element[arrayIndex] = (value, element.Item2, element.Item3);
        }

        /// <summary>
        /// Gives the first element unchanged, with no conversion.
        /// </summary>
        public override int GetIntValue() => this.GetValue(0);

        public override bool TestEqual(string expression, int obj) => this.GetValue(0) == obj;

        /// <summary>
        /// Widening an int to double is exact, so no rounding enters. A value of 2 against an
        /// operand of 2.5 gives false.
        /// </summary>
        public override bool TestEqual(string expression, double obj) => this.GetValue(0) == obj;

        /// <summary>
        /// A string that is not a whole number, such as "3.0" or an empty string, fails to parse.
        /// This returns false, and so TestNotEqual returns true.
        /// </summary>
        public override bool TestEqual(string expression, string obj) => int.TryParse(obj, out int value) && this.GetValue(0) == value;

        public override bool TestNotEqual(string expression, int obj) => this.GetValue(0) != obj;

        public override bool TestNotEqual(string expression, double obj) => this.GetValue(0) != obj;

        public override bool TestNotEqual(string expression, string obj) => !this.TestEqual(expression, obj);

        public override bool TestGreaterThan(string expression, int obj) => this.GetValue(0) > obj;

        public override bool TestGreaterThan(string expression, double obj) => this.GetValue(0) > obj;

        public override bool TestGreaterThanOrEqual(string expression, int obj) => this.GetValue(0) >= obj;

        public override bool TestGreaterThanOrEqual(string expression, double obj) => this.GetValue(0) >= obj;

        public override bool TestLessThan(string expression, int obj) => this.GetValue(0) < obj;

        public override bool TestLessThan(string expression, double obj) => this.GetValue(0) < obj;

        public override bool TestLessThanOrEqual(string expression, int obj) => this.GetValue(0) <= obj;

        public override bool TestLessThanOrEqual(string expression, double obj) => this.GetValue(0) <= obj;
    }
}
