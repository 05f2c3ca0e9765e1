using System.Collections.Generic;
using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService
{
    /// <summary>
    ///     Defines a set of keys and object handle UOWs requested when
    ///     a unit of work is fetched.  Keys are defined by the model and
    ///     used as a more efficient manner for accessing UOWs.
    ///     Handles define locations of containers for the reporting of
    ///     bulk data.
    /// </summary>
    [DataContract]
    public class FetchUnitOfWorkRequest
    {
        /// <summary>
        ///     The collection of feedback keys
        /// </summary>
        [DataMember]
        public List<string> Keys { get; set; }
        /// <summary>
        ///     The collection of object handles
        /// </summary>
        [DataMember]
        public List<FetchUnitOfWorkHandle> Handles { get; set; }

    
    }
}
