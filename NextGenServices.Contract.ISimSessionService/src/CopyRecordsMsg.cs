/*
 * Response message that carries a string-to-string map of copied data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;


namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "CopyRecordsMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/CopyRecordsMsg")]
    public class CopyRecordsMsg : ICopyRecordsMsg, IResponse
    {
        #region ICopyRecordsMsg Members

        /// <summary>
        /// The data member attribute is on the private field, so the field's own name is the wire
        /// name. CopiedData is only an accessor, and the map stays null until it is set.
        /// </summary>
        [DataMemberAttribute]
        private Dictionary<string, string> copiedData;

        public Dictionary<string, string> CopiedData
        {
            get { return copiedData; }
            set { copiedData = value; }

        }
        #endregion

    }
}
