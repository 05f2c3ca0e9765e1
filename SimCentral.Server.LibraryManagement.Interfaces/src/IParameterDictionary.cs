using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// The objects a condition expression names, by name (case-insensitive).
    /// </summary>
    public interface IParameterDictionary : IDictionary<string, ISimObjectInConditionExpressions>
    {
    }
}
