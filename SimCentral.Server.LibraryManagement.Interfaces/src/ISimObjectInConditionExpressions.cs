namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// An object a condition or dimension expression names (a parameter state, a condition, a
    /// port): the compiled expression tests it against a value, or reads its integer value.
    /// </summary>
    public interface ISimObjectInConditionExpressions
    {

        bool TestEqual(string expression, string obj);

        bool TestEqual(string expression, double obj);

        bool TestEqual(string expression, int obj);

        bool TestEqual(string expression, bool obj);

        bool TestGreaterThan(string expression, string obj);

        bool TestGreaterThan(string expression, double obj);

        bool TestGreaterThan(string expression, int obj);

        bool TestGreaterThanOrEqual(string expression, string obj);

        bool TestGreaterThanOrEqual(string expression, double obj);

        bool TestGreaterThanOrEqual(string expression, int obj);

        bool TestLessThan(string expression, string obj);

        bool TestLessThan(string expression, double obj);

        bool TestLessThan(string expression, int obj);

        bool TestLessThanOrEqual(string expression, string obj);

        bool TestLessThanOrEqual(string expression, double obj);

        bool TestLessThanOrEqual(string expression, int obj);

        bool TestNotEqual(string expression, string obj);

        bool TestNotEqual(string expression, double obj);

        bool TestNotEqual(string expression, int obj);

        bool TestNotEqual(string expression, bool obj);

        bool TestBoolean(string expression);

        int GetIntValue();
    }
}
