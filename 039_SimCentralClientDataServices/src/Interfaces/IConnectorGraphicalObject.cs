using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectorGraphicalObject : IGraphicalObject
    {

        string FromReference { get; set; }

        double TargetPortLength { get; set; }

        string ToReference { get; set; }

        string DirectionArrow { get; set; }

        string Route { get; set; }
    }
}
