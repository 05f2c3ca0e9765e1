/*
 * Reads and writes runtime item values by name through an IDataClientV2. Each public method
 * registers the names to get handles, then reads or writes by those handles; the read paths also
 * unregister the handles before returning. Read values become scalars of the requested DataType
 * through VariantReader. Written values are first turned into invariant-culture strings and then
 * wrapped by VariantFactory.
 */
using System;
using System.Globalization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Exceptions;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using VariantFactory = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common.VariantFactory;
using VariantReader = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common.VariantReader;

namespace SimCentral.Client.Test.API
{
    public class IDataContext : IIDataContext
    {
        private readonly IDataClientV2 dataClient;

        public IDataContext(IDataClientV2 dataClient)
        {
            this.dataClient = dataClient;
        }

        /// <summary>
        /// Returns one slot per name, in the same order. A slot stays null when registration fails,
        /// when the read fails, or when that item's value is null.
        /// </summary>
        public object[] GetValues(string[] itemNames, DataType dataType)
        {
            ulong[] handles = new ulong[itemNames.Length];
            // The handles array is filled in place, index for index with itemNames.
            ArchestrAResult result = dataClient.RegisterItems(itemNames, ref handles);

            object[] results = new object[itemNames.Length];

            if (result.Success)
            {                
                // This is advanced for every read value, null or not, so the Nth value lands in
                // results[N], beside the Nth name.
                int index = 0;

                result = dataClient.ReadItems(handles, out RuntimeValueCollection runtimeValueCollection);
                if (result.Success)
                {                    
                    foreach (var v in runtimeValueCollection)
                    {
                        if (v.Value != null)
                        {
                            VariantReader variantReader = new VariantReader(v.Value);
                            results[index] = variantReader.GetScalarValue(dataType);
                        }
                        index++;
                    }
                }
            }
            // This runs after both successful and failed results, so the handles are released
            // before the array is returned.
            dataClient.UnregisterItems(handles);
            return results;
        }

        /// <summary>
        /// Single-item form of GetValues. It returns null when registration or the read fails, or
        /// when the value is null.
        /// </summary>
        public object GetValue(string objectQuery, DataType dataType)
        {
            var addressesToRead = new[] { objectQuery };
            ulong[] itemHandles = new ulong[addressesToRead.Length];

            ArchestrAResult result = dataClient.RegisterItems(addressesToRead, ref itemHandles);
            object objectValue = null;
            if (result.Success)
            {
                result = dataClient.ReadItems(itemHandles, out RuntimeValueCollection readValueList);

                if (result.Success && readValueList[0].Value != null)
                {
                    VariantReader variantReader = new VariantReader(readValueList[0].Value);
                    objectValue = variantReader.GetScalarValue(dataType);
                }
            }
            dataClient.UnregisterItems(itemHandles);
            return objectValue;
        }

        /// <summary>
        /// Returns true only when registration and the write both report success.
        /// </summary>
        public bool SetValue(string objectQuery, object value, DataType dataType)
        {
            var addressesToRead = new[] { objectQuery };
            ulong[] itemHandles = new ulong[addressesToRead.Length];

            ArchestrAResult result = dataClient.RegisterItems(addressesToRead, ref itemHandles);
            var writeList = new WriteValueCollection();

            uint writeHandle = GetWriteHandle();

            if (result.Success)
            {
                // Invariant culture keeps the text the same across machine locales; for example,
                // 1.5 becomes "1.5", not "1,5".
                var converted = Convert.ToString(value, CultureInfo.InvariantCulture);
                Variant variantValue = VariantFactory.MakeVariantValue(converted);

                writeList.Add(new WriteValue { Value = variantValue });

                ArchestrAResult status = dataClient.WriteItems(itemHandles, writeList, writeHandle);

                return status.Success;
            }

            return false;
        }

        /// <summary>
        /// value[i] is paired with itemNames[i] by position, because the write list is built in
        /// value's order with one entry per element.
        /// </summary>
        public bool SetValues(string[] itemNames, object[] value, DataType dataType)
        {
            var addressesToRead = itemNames;
            ulong[] itemHandles = new ulong[addressesToRead.Length];

            var result = dataClient.RegisterItems(addressesToRead, ref itemHandles);
            var writeList = new WriteValueCollection();

            var writeHandle = GetWriteHandle();

            if (result.Success)
            {
                foreach (var v in value)
                {
                    var converted = Convert.ToString(v, CultureInfo.InvariantCulture);
                    Variant variantValue = VariantFactory.MakeVariantValue(converted);

                    writeList.Add(new WriteValue { Value = variantValue });
                }

                ArchestrAResult status = dataClient.WriteItems(itemHandles, writeList, writeHandle);

                return status.Success;
            }

            return false;
        }

        /// <summary>
        /// Every write passes the same handle value, 1.
        /// </summary>
        private static uint GetWriteHandle()
        {
            return 1;
        }
    }
}
