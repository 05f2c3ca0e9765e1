namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    using System;
    using System.ComponentModel;
    using Syncfusion.UI.Xaml.Diagram;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The connector-end commands: while an end is dragged from its port, that port is the flowsheet's last active
    /// port and the ports of its model show as available; once the end is dropped, the connector's new ends go to the
    /// server and the ports show as before.
    /// </summary>
    public partial class ConnectionManager
    {
        internal void ConnectorSourceChanged(DragState dragState, object oldPort, IConnector connector)
        {
            this.ConnectorEndChanged(dragState, oldPort, connector, this.connectorUtilities.GetConnectorInfoForSourceChange, "SourceThumb");
        }

        internal void ConnectorTargetChanged(DragState dragState, object oldPort, IConnector connector)
        {
            this.ConnectorEndChanged(dragState, oldPort, connector, this.connectorUtilities.GetConnectorInfoForTargetChange, "TargetThumb");
        }

        private void ConnectorEndChanged(DragState dragState, object oldPort, IConnector connector,
            Func<IConnector, IConnectorInstance, GraphicalContainerInfo> getConnectorInfo, string thumbName)
        {
            if (dragState != DragState.Completed)
            {
                this.SetSelectedPortTypeValue(oldPort as IPort);
                this.SetPortAvailableForConnection(oldPort as INotifyPropertyChanged);
                return;
            }

            this.UpdateConnectorChanged(connector, getConnectorInfo, thumbName);
            this.ResetPortAvailability(oldPort as INotifyPropertyChanged);
        }
    }
}
