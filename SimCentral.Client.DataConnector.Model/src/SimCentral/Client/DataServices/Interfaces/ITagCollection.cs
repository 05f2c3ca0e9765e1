using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataConnector.Model.DataAccess;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITagCollection : ISimObjectEntity
    {

        string AFRoot { get; set; }

        AFRootStatus AFRootStatus { get; set; }

        ObservableCollection<ExternalHistorianProviders> AvailableSystems { get; }

        string ErrorMessage { get; set; }

        bool IsDataRead { get; set; }

        ExternalHistorianProviders Provider { get; set; }

        string Server { get; }

        /// <summary>Whether every tag mapping is included (null when some are and some are not).</summary>
        bool? AllTagMappingsIncluded { get; }

        /// <summary>The text the editor's tag search looks for; kept on the client only.</summary>
        string TagSearchString { get; set; }

        HistorianQueryStatus Status { get; set; }

        TagMappingStatus TagCollectionCheckStatus { get; set; }

        ObservableCollection<ITagMapping> TagMappings { get; }

        ObservableRangeCollection<ITag> Tags { get; }

        /// <summary>
        /// AlwaysUseCurrentDateTime; setting it sends the change to the server.
        /// </summary>
        bool InsertCurrentDateTime { get; set; }

        TimeSelection TimeSelection { get; }

        Task ScreenTags(IClientDataAccess clientDataAccess);

        void SetTags(IClientDataAccess clientDataAccess);

        void UpdateLastGoodTags(IClientDataAccess clientDataAccess);

        Task SearchTags(IDispatcherInvoke dispatcher, string contains);

        /// <summary>Asks the server for the historian systems the collection can use (AvailableSystems).</summary>
        Task GetSystems(IDispatcherInvoke dispatcher);

        Task CheckTags(IDispatcherInvoke dispatcher);

        Task ReadTags(IDispatcherInvoke dispatcher);

        Task GetTags(IDispatcherInvoke dispatcher);

        void WriteTags(IDispatcherInvoke dispatcher);

        Task<bool> CreateTagMapping();

        Task<bool> CreateTagMapping(string tagFullName);

        /// <summary>
        /// Deletes the collection's tag mappings on the server.
        /// </summary>
        Task<bool> Clear();
    }
}
