namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// An interface defining an object opting into providing details for <see cref="ISimulationEditorLevelOfDetail"/>
    /// </summary>
    public interface ISupportLevelOfDetail
    {
        /// <summary>
        /// Reduces the level of detail, for instance this will be called with true when a user wants to stop animation.
        /// </summary>
        /// <param name="reduceRequired">A boolean flag when true it specifics that level of detail should be reduced. When false level of detail should be restored to normal.</param>
        void ReduceDetails(bool reduceRequired);
    }
}
