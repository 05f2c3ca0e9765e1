/*
 * Describes one axis of a trend that raises property-change notifications: auto scaling, min and
 * max, flipping, name and title, plus a read-only interval.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using System.Collections.Generic;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface ITrendAxis : System.ComponentModel.INotifyPropertyChanged
    {

        bool Auto { get; set; }

        string AxisName { get; set; }

        bool Flipped { get; set; }

        /// <summary>
        /// This has only a getter, and no Update method sets it.
        /// </summary>
        double Interval { get; }

        double Max { get; set; }

        double Min { get; set; }

        string AxisTitle { get; set; }

        void UpdateAuto(bool autoOptionStatus);

        void UpdateMinValue(double minValue);

        void UpdateMaxValue(double maxValue);

        void UpdateFlipped(bool flipped);

        /// <summary>
        /// Takes an EntityParser from the browsing wrapper.
        /// </summary>
        void ProcessEntity(IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entity);
    }
}
