/*
 * Buffers byte-array values for a runtime data subscription, one queue per monitored item. Each
 * incoming variant is read as a byte array, queued on the item's RuntimeData and handed at once to
 * the item's object reference. When the subscription stops, the items are handed over again.
 * ClearCachedData drains every queue without handing anything on.
 */
using System;
using System.Text;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using VariantReader = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common.VariantReader;

namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    public class DataPointSubscriptionManager<T> : SubscriptionManager<T>
    {
        public DataPointSubscriptionManager(IDataClientV2 dataClientV2) : base(dataClientV2)
        {
        }

        public override void ClearCachedData()
        {
            foreach(var data in MonitoredItemValues)
            {
                T trash;
                // Dequeues until empty and discards each value, leaving the queues in place for
                // later updates.
                while(data.Values.TryDequeue(out trash))
                {
                }
            }
        }

        public override void PublishDataOnSubscriptionStop()
        {
            foreach (var data in MonitoredItemValues)
            {
                var byteData = data as RuntimeData<byte[]>;
                // The loop ends at the first item that isn't RuntimeData<byte[]>, so no later
                // items are handed over.
                if(byteData == null)
                {
                    return;
                }

                data.ObjectReference.ProcessIDataUpdate(byteData);
            }
        }

        protected override void SetValue(RuntimeData<T> monitoredItemValue, VariantReader reader, DataType dataType)
        {
            var data = (T)(object)reader.GetAsByteArray();
            // A null array is neither queued nor forwarded.
            if(data != null)
            {
                monitoredItemValue.Values.Enqueue(data);
                // The item's object takes the queued values (a trend its pens' points).
                monitoredItemValue.ObjectReference?.ProcessIDataUpdate((RuntimeData<byte[]>)(object)monitoredItemValue);
            }
        }

        protected override void SetSubscriptionParameter()
        {
            // Length 8 matches the eight bytes BitConverter produces for the long -999.
            var newValue = new Variant
            {
                Type = EnumFactory.DataTypeToInt(DataType.VariantTime),
                Length = 8,
                Payload = BitConverter.GetBytes(-999L)
            };

            DataClientV2.SetSubscriptionState(SubscriptionId, newValue, 4);
        }
    }
}
