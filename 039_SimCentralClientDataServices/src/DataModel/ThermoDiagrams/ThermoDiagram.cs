namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using Interfaces;

    /// <summary>
    /// A thermodynamic diagram of a flowsheet (binary or ternary phase diagram).
    /// </summary>
    public abstract class ThermoDiagram : SimObject, IThermoDiagram
    {
        private Newtonsoft.Json.Linq.JArray plotData;

        protected ThermoDiagram(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// The diagram's plot (the diagrams' views redraw on its change). Nothing fills it yet: the path of a
        /// diagram's plot from the server is not in the tree.
        /// </summary>
        public Newtonsoft.Json.Linq.JArray PlotData
        {
            get { return plotData; }
            set { SetProperty(ref plotData, value); }
        }

        /// <summary>
        /// Subscribes the diagram's computed values.
        /// </summary>
        public virtual void SubscribeIDataPoints()
        {
            this.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(this.ObjectId, this, this.EngType, IDataAndIBrowse.Wrapper.Runtime.IDataKey.VALUE);
        }

        /// <summary>
        /// Ends the subscriptions of the diagram's values.
        /// </summary>
        public virtual void UnSubscribeIDataPoints()
        {
            this.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(this.ObjectId);
        }
    }
}
