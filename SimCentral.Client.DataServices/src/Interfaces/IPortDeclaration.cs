namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using DataModel;
    using Helpers;

    /// <summary>
    /// The IPortDeclaration interface.
    /// </summary>
    public interface IPortDeclaration : IPortGraphicalObject
    {
        /// <summary>
        /// Gets or sets the Left.
        /// </summary>
        double Left { get; set; }

        /// <summary>
        /// Gets or sets the Top.
        /// </summary>
        double Top { get; set; }

        /// <summary>
        /// Gets or sets the Direction.
        /// </summary>
        string Direction { get; set; }

        /// <summary>
        /// Gets or sets the Orientation.
        /// </summary>
        string Orientation { get; set; }

        /// <summary>
        /// Gets or sets the Connections.
        /// </summary>
        string PortDeclarationConnections { get; set; }

        /// <summary>
        /// Gets or sets the ConnectorLineColorText.
        /// </summary>
        string ConnectorLineColorText { get; set; }

        /// <summary>
        /// Gets or sets the ConnectorLineThicknessOptionIndex.
        /// </summary>
        int ConnectorLineThicknessOptionIndex { get; set; }

        /// <summary>
        /// Gets or sets the ConnectorLineBorderStyle.
        /// </summary>
        CommonConstants.BorderStyle? ConnectorLineBorderStyle { get; set; }

        /// <summary>
        /// Sets the State.
        /// </summary>
        /// <param name="newState">The newState<see cref="ModelUpdateState"/>.</param>
        void SetState(ModelUpdateState newState);

        /// <summary>
        /// Updates the icon coordinates as per modified port type.
        /// </summary>
        /// <param name="iconKey">Icon unique identifier.</param>
        /// <param name="portConnectionType">New port connection type.</param>
        /// <param name="graphicDoubles">Current graphic doubles of port declaration.</param>
        /// <returns>Returns true or false.</returns>
        bool UpdateIconCoordinatesWhenSwitchingPortType(
            string iconKey,
            string portConnectionType,
            Dictionary<string, double> graphicDoubles);
    }
}
