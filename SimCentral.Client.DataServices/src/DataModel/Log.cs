namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// One log of a simulation, as the server's log entities report it (filled by
    /// <c>EntityParser.Populate</c>, so its properties carry the entity's names).
    /// </summary>
    public class Log : SimObject, ILog
    {
        private string logDetails;

        public Log(ISimObject owner, string name)
            : base(owner, name, "Log")
        {
        }

        public string LogDetails
        {
            get => this.logDetails;
            set => this.SetProperty(ref this.logDetails, value);
        }
    }
}
