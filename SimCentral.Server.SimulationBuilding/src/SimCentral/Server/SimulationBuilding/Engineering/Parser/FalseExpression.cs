/*
 * An operand for condition expressions that answers false to every comparison and boolean test and
 * returns 0 as its integer value, whatever the arguments. ParameterDictionary's interface indexer
 * returns a shared instance of it for names it does not hold, so expressions built to read
 * operands through that indexer do not throw on unknown names.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Parser
{
    using SimCentral.Server.LibraryManagement.Interfaces;

    internal class FalseExpression : ISimObjectInConditionExpressions
    {
        public bool TestEqual(string expression, string obj)
        {
            return false;
        }

        public bool TestEqual(string expression, double obj)
        {
            return false;
        }

        public bool TestEqual(string expression, int obj)
        {
            return false;
        }

        public bool TestEqual(string expression, bool obj)
        {
            return false;
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            return false;
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            return false;
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return false;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            return false;
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return false;
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return false;
        }

        public bool TestLessThan(string expression, string obj)
        {
            return false;
        }

        public bool TestLessThan(string expression, double obj)
        {
            return false;
        }

        public bool TestLessThan(string expression, int obj)
        {
            return false;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            return false;
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return false;
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return false;
        }

        /// <summary>
        /// Because TestNotEqual is false as well, "x == v" and "x != v" are both false for this
        /// operand.
        /// </summary>
        public bool TestNotEqual(string expression, string obj)
        {
            return false;
        }

        public bool TestNotEqual(string expression, double obj)
        {
            return false;
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return false;
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            return false;
        }

        public bool TestBoolean(string expression)
        {
            return false;
        }

        /// <summary>
        /// Integer reads of an unknown operand yield 0.
        /// </summary>
        public int GetIntValue()
        {
            return 0;
        }
    }
}
