/*
 * A blend sim object that holds its blend assays, string views of its cut set type, prefix and
 * basis, and asynchronous requests to create and process assays.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IBlend : ISimObject, IBlendBaseItem
    {

        SimObjectCollection<IBlendAssay> BlendAssays { get; }

        string CutSetTypeStr { get; }

        string Prefix { get; }

        string BlendBasis { get; }

        /// <summary>
        /// Both requests return their outcome as a task of bool, so callers must await them to
        /// learn the result.
        /// </summary>
        System.Threading.Tasks.Task<bool> CreateBlendAssay();

        System.Threading.Tasks.Task<bool> ProcessBlendAssays();
    }
}
