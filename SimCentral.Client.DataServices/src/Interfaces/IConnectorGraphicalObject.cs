/*
 * The drawing of a connector: the references it runs from and to, its start and end point
 * coordinates, the port lengths at source and target, its arrow, its routing and its container
 * info.
 */
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IConnectorGraphicalObject : IGraphicalObject
    {
        GraphicalContainerInfo GraphicalContainerInfo { get; set; }

        string FromReference { get; set; }

        double TargetPortLength { get; set; }

        string ToReference { get; set; }

        string DirectionArrow { get; set; }

        string Route { get; set; }

        double SourcePortLength { get; set; }

        /// <summary>
        /// Each of these four coordinates has a same-named key in RelDBConstants.
        /// </summary>
        double StartPointPositionX { get; set; }

        double StartPointPositionY { get; set; }

        double EndPointPositionX { get; set; }

        double EndPointPositionY { get; set; }

        GraphicalConnectorProperties ConnectorProperties { get; }

        void RemovePortLength(string key);
    }
}
