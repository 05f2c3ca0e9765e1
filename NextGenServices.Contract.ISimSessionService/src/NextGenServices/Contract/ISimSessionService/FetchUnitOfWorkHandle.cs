using System.Runtime.Serialization;

namespace NextGenServices.Contract.ISimSessionService
{
    /// <summary>
    ///     Encapsulates the identification of a particular UOW handle taking
    ///     the space and all of its containers into account.
    /// </summary>
    [DataContract]
    public class FetchUnitOfWorkHandle
    {
        /// <summary>
        ///     The name of the solver space.
        /// </summary>
        [DataMember]
        public string Space { get; set; }

        /// <summary>
        ///     The identifier of the top object.
        /// </summary>
        [DataMember]
        public long TopObjectId { get; set; }

        /// <summary>
        ///     The identifier of a particular object in the SolverSpace or
        ///     below it via containment.  If ObjectId == TopObjectId or
        ///     ObjectId == 0 then TopObject's handle is used instead.
        /// </summary>
        [DataMember]
        public long ObjectId { get; set; }
    }
}
