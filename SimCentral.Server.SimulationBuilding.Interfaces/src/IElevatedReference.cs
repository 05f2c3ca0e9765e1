namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using JetBrains.Annotations;
    using SimCentral.Server.Shared;

    /// <summary>
    /// A reference that can be grouped and that follows renames of models, submodel members and the
    /// simulation.
    /// </summary>
    public interface IElevatedReference : IReference, ISimObject, IGroupable
    {
        /// <summary>
        /// True when the group came from a submodel rather than being created directly.
        /// </summary>
        bool IsNewGroupFromSubmodel { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is scheduled to be cleared.
        /// </summary>
        /// <value><c>true</c> if this instance is marked for clear; otherwise, <c>false</c>.</value>
        bool IsMarkedForClear { get; }

        /// <summary>
        /// Name of the array submodel group this reference belongs to.
        /// </summary>
        string ArraySubmodelGroupName { get; }

        /// <summary>
        /// Both names must not be null. isConnector tells whether the renamed object is a connector
        /// rather than a model.
        /// </summary>
        void UpdateOnModelRename([NotNull] string oldName, [NotNull] string newName, bool isConnector);

        /// <summary>
        /// Both names must not be null. Called when a variable or parameter inside a submodel is
        /// renamed.
        /// </summary>
        void UpdateOnSubModelVariableParameterRename([NotNull] string oldName, [NotNull] string newName);

        /// <summary>
        /// The flowsheet must not be null. It is passed in so the reference can take the
        /// simulation's new name from it.
        /// </summary>
        void UpdateOnSimRename([NotNull] IFlowsheet flowsheet);

        /// <summary>
        /// Copies the group properties from the given groupable object onto this reference.
        /// </summary>
        void UpdateGroupProperties(IGroupable groupableSimObject);
    }
}
