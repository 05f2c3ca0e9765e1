/*
 * Describes a table row: an ITableItem that also carries the object's numeric id, its name and a
 * sequence number.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.ServiceModel;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITableModel : ITableItem
    {

        /// <summary>
        /// Numeric id of the object the row shows; it is settable, as are the other two members.
        /// </summary>
        long ObjectId { get; set; }

        string Name { get; set; }

        /// <summary>
        /// An integer sequence value kept apart from ObjectId; both are settable.
        /// </summary>
        int SequenceId { get; set; }
    }
}
