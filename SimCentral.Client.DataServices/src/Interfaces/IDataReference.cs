using System.Collections.Generic;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataModel;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// This is what the Client really needs in order to let all data sources participate in our MVVM approach
    /// </summary>
    public interface IDataReference : IModelElement
    {
        /// <summary>
        /// The raw value last received from the server, kept as object because references may point
        /// at values of any type.
        /// </summary>
        object ServerValue { get; set; }
        
        string ReferencesType { get; set; }

        #region Not really needed

        /// <summary>
        /// The object being referenced.
        /// </summary>
        IReferenceObject ReferenceObject { get; set; }

        /// <summary>
        /// Stale, error and fixed flags are set independently, so a reference can be stale and in
        /// error at the same time.
        /// </summary>
        bool IsStale { get; set; }

        bool IsError { get; set; }

        bool ServerFixed { get; set; }

        BadgeColor BadgeColor { get; set; }

        /// <summary>
        /// Values are passed as four dictionaries split by type, matching how the server message
        /// carries them; the task result reports success.
        /// </summary>
        Task<bool> UpdateReferenceObject(IDictionary<string, string> strings, IDictionary<string, double> doubles, IDictionary<string, bool> bools, IDictionary<string, int> ints = null);

        string GetReferenceArrayElementName();
        #endregion
        
        /// <summary>
        /// Carries the solver's reason for the current state, separate from the IsError flag above.
        /// </summary>
        CommonConstants.SolvedStatusReason SolvedStatus { get; set; }
    }
}
