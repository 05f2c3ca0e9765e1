namespace SimCentral.Client.IUIServices.Events
{
    /// <summary>
    /// This event is raised by the applicaiton when needing a layout to be set on the Main Layout of the
    /// application.
    /// </summary>
    public class LayoutRequestEvent
    {
        public enum RequestType
        {
            SimCentralDefaultLayoutRequest, //Request for the SimCentral DefaultLayout
            DefaultLayoutRequest,           //Request for the Application's DefaultLayout.
            SaveLayoutRequest,              //Request to save the layout.

            // The names the layout manager (047) and the layout ribbon group (048) give them.
            RestoreDefaultLayout = SimCentralDefaultLayoutRequest,
            Factory = SimCentralDefaultLayoutRequest,
            RestoreAutoSaveLayout = DefaultLayoutRequest,
            Restore = DefaultLayoutRequest,
            PersistPreferences = SaveLayoutRequest,
            Save = SaveLayoutRequest,
        }

        /// <summary>
        /// Subscribers act according to Request.
        /// </summary>
        public LayoutRequestEvent(RequestType request)
        {
            this.Request = request;
        }

        public RequestType Request { get; private set; }
    }
}
