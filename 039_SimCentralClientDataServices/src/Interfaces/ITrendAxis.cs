using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using System.Collections.Generic;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrendAxis
    {

        bool Auto { get; set; }

        string AxisName { get; set; }

        bool Flipped { get; set; }

        double Interval { get; }

        double Max { get; set; }

        double Min { get; set; }

        void ProcessEntity(IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entity);
    }
}
