namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Provides an interface for an editor to manage the level of detail for <see cref="ISupportLevelOfDetail"/> types.
    /// <remarks>Often this is use to conserve resource usage by the client, such as starting and stopping real-time animation and processing.</remarks>
    /// </summary>
    public interface ISimulationEditorLevelOfDetail
    {
        /// <summary>
        /// Registers an <see cref="ISupportLevelOfDetail"/> type to participate in level of detail operations that can be performed.
        /// </summary>
        /// <param name="model">The <see cref="ISupportLevelOfDetail"/> type to register.</param>
        void RegisterLevelOfDetailObject(ISupportLevelOfDetail model);

        /// <summary>
        /// Unregisters an <see cref="ISupportLevelOfDetail"/> type to participate in level of detail operations that can be performed.
        /// </summary>
        /// <param name="model">The <see cref="ISupportLevelOfDetail"/> type to register.</param>
        void UnregisterLevelOfDetailObject(ISupportLevelOfDetail model);

        /// <summary>
        /// Indicates if details are reduced.
        /// </summary>
        bool AreDetailsReduce { get; }
    }
}
