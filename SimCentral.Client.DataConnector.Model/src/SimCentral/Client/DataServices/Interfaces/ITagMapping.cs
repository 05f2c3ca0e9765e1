using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataConnector.Model.Resources;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITagMapping : ISimObjectEntity, IDataReference
    {

        TagMappingStatus Status { get; set; }

        string VariablePrimaryKey { get; }

        bool IsIncluded { get; }

        /// <summary>The unit the mapped variable's value is shown in (empty for the variable's own).</summary>
        string VarUOM { get; }

        /// <summary>The names of the owning collection's tags.</summary>
        IEnumerable<string> Tags { get; }

        string ErrorMessage { get; }

        double? TagScreenedValue { get; }

        double? TagLastGoodValue { get; }

        string TagIfBadQuality { get; }

        string TagMinOutOfRange { get; }

        string TagMaxOutOfRange { get; }

        double? TagMinimumValue { get; }

        double? TagMaximumValue { get; }

        /// <summary>The mapped tag's name.</summary>
        string TagName { get; }

        /// <summary>The property a value written to the mapping goes to.</summary>
        string Key { get; }

        /// <summary>The mapped variable's or parameter's value.</summary>
        object Value { get; }

        /// <summary>What the mapping references (a variable or a parameter).</summary>
        string Category { get; }

        /// <summary>The mapped tag's history as the historian holds it.</summary>
        TagMappingHistoryData HistoryData { get; }

        /// <summary>Writes a value to the mapped tag.</summary>
        Task<bool> SetValue(string value, IClientDataAccess clientDataAccess);

        ITag Tag { get; }

        // Edits of the mapping's tag side, each sent to the server as a change of the mapping.
        void UpdateTagFullName(string tagFullName);

        void UpdateQuality(Quality quality);

        void UpdateTagValue(string tagValue);

        void UpdateTagScreenedValue(double? screenedValue);

        void UpdateTagLastGoodValue(double? lastGoodValue);

        void UpdateTagMaximumValue(double? maximumValue);

        void UpdateTagMinimumValue(double? minimumValue);

        void UpdateTagIfBadQuality(string tagIfBadQualityValue);

        void UpdateTagMinOutOfRange(string tagMinOutOfRangeValue);

        void UpdateTagMaxOutOfRange(string tagMaxOutOfRangeValue);
    }
}
