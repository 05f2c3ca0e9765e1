using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.Test.API
{
    /// <summary>
    /// Reads and writes simulation items by their IData names; IDataContext is the implementation.
    /// </summary>
    public interface IIDataContext
    {
        object[] GetValues(string[] itemNames, DataType dataType);

        object GetValue(string objectQuery, DataType dataType);

        bool SetValue(string objectQuery, object value, DataType dataType);

        bool SetValues(string[] itemNames, object[] value, DataType dataType);
    }
}
