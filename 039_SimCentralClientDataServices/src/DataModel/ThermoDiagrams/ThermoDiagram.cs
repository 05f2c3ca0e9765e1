namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
    using Interfaces;

    /// <summary>
    /// A thermodynamic diagram of a flowsheet (binary or ternary phase diagram).
    /// </summary>
    public abstract class ThermoDiagram : SimObject, IThermoDiagram
    {
        protected ThermoDiagram(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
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
