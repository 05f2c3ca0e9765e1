using System.Dynamic;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// The arguments of a manager method's call, built by another manager method: Input is the one
    /// dynamic argument the managers read their parameters from.
    /// </summary>
    public class ApiMethodArgs
    {
        public dynamic Input { get; } = new ExpandoObject();
    }
}
