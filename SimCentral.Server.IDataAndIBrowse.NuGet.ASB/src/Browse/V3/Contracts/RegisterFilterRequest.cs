using System;
using System.Xml;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts
{
    public partial class RegisterFilterRequest
    {
        /// <summary>
        /// The suggested poll interval as a time span; the message carries it as an xs:duration.
        /// </summary>
        public TimeSpan SuggestedPollIntervalTimeSpan
        {
            get { return string.IsNullOrEmpty(this.SuggestedPollInterval) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(this.SuggestedPollInterval); }
            set { this.SuggestedPollInterval = XmlConvert.ToString(value); }
        }
    }
}
