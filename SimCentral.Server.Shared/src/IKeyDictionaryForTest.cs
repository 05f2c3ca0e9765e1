using System.Collections.Generic;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// The inner handle table of a <see cref="KeyDictionary"/>, for tests.
    /// </summary>
    public interface IKeyDictionaryForTest
    {
        Dictionary<long, ISimObject> HandleDictionary { get; }
    }
}
