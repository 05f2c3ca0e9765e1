using IDataFramework.Implementation;
using IDataFramework.Interfaces;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace IDataFramework.Common
{
    /// <summary>
    /// Class that will be used to represent a VTQ value to publish
    /// </summary>
    public class PublishItemValue
    {
        /// <summary>
        /// The source where this item originates from
        /// </summary>
        private IDataSourceV2 dataSourceField;

        /// <summary>
        /// The handle associated with the data source.  This value will be
        /// given to the data source at Registration time and can be used to identify items within the data source.
        /// </summary>
        private ulong dataSourceHandleField;

        /// <summary>
        /// The variable that will hold the actual value that is being published
        /// </summary>
        private RuntimeValue vtqField;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public PublishItemValue()
        {
            // A default-built value starts with the invalid handle and no data source, so
            // consumers can tell it apart from a value produced by a registered item.
            this.dataSourceHandleField = RegisteredItemV2.InvalidDataSourceHandle;
            // A fresh RuntimeValue is created so VtqField is never null on this path.
            this.vtqField = new RuntimeValue();
        }

        /// <summary>
        /// This overload stores the arguments as given; a null source or null value is not rejected
        /// here.
        /// </summary>
        public PublishItemValue(IDataSourceV2 dataSource, ulong dataSourceHandle, RuntimeValue vtqF)
        {
            this.dataSourceField = dataSource;
            this.dataSourceHandleField = dataSourceHandle;
            this.vtqField = vtqF;
        }

        // Gets and Sets <see cref="dataSourceField"/>
        public IDataSourceV2 DataSource { get => dataSourceField; set => dataSourceField = value; }

        // Gets and Sets <see cref="dataSourceHandleField"/>
        public ulong DataSourceHandle { get => dataSourceHandleField; set => dataSourceHandleField = value; }

        // Gets and Sets <see cref="vtqField"/>
        public RuntimeValue VtqField { get => vtqField; set => vtqField = value; }
    }
}
