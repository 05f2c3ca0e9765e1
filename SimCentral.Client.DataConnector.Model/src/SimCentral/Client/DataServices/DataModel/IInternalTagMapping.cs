/*
 * Extends the public tag mapping contract with a settable ErrorMessage and Status, so code holding
 * this interface can record a mapping's error and its status.
 */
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
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.DataModel
{
    public interface IInternalTagMapping : Interfaces.ITagMapping
    {

        /// <summary>
        /// Hides ITagMapping's read-only ErrorMessage with a settable one; a single public get/set
        /// property in a class satisfies both declarations.
        /// </summary>
        string ErrorMessage { get; set; }

        /// <summary>
        /// Restates ITagMapping's Status with the same type and the same accessors.
        /// </summary>
        TagMappingStatus Status { get; set; }
    }
}
