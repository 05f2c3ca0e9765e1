/*
 * Plain settings for a data subscription: buffer size, sample interval and polling period, each
 * with a separate trend counterpart.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    public class SubscriptionParameters
    {
        public int TransmissionBufferSize { get; set; }

        public ulong SampleInterval { get; set; }

        public double PollingPeriod { get; set; }

        public int TrendTransmissionBufferSize { get; set; }

        public ulong TrendSampleInterval { get; set; }

        public double TrendPollingPeriod { get; set; }
    }
}
