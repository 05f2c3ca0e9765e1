using System.Collections.Generic;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    /// <summary>
    /// The records a copy command returns, keyed by record name.
    /// </summary>
    public interface ICopyRecordsMsg
    {
        Dictionary<string, string> CopiedData { get; set; }
    }
}
