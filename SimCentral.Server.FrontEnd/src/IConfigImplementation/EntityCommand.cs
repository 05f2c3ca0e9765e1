namespace SimCentral.Server.FrontEnd.IConfigImplementation
{
    using Ixvoto.Utilities.Utilities;
    using SimCentral.Server.FrontEnd.Commands;
    using SimCentral.Server.FrontEnd.Entities;
    using SimCentral.Server.IConfig.NuGet.ASB.Config.V1.Data;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Entity command is a wrapper of a Generic Entity command
    /// </summary>
    public class EntityCommand
    {
        /// <summary>
        /// Each factory method binds one of these actions as the delegate that the command runs.
        /// </summary>
        private readonly IEntityActions actions;
        /// <summary>
        /// Name passed to every command built here; it may be null, since only actions is checked.
        /// </summary>
        private readonly string name;

        /// <summary>
        /// Initializes a new instance of the <see cref="EntityCommand" /> class.
        /// </summary>
        /// <param name="actions">IEntity Actions.</param>
        /// <param name="name">Entity command name.</param>
        public EntityCommand(IEntityActions actions, string name)
        {
            // Checking here makes a missing actions object fail at construction, before any
            // command is built.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(actions, nameof(actions));

            // One EntityCommand builds duplicate, create and delete commands that share this name
            // and actions object.
            this.actions = actions;
            this.name = name;
        }

        /// <summary>
        /// Get duplicated command.
        /// </summary>
        /// <param name="sessionDetail">Session details.</param>
        /// <param name="entityData">Entity data.</param>
        /// <returns>instance of ICommand.</returns>
        public ICommand GetDuplicatedCommand(SessionDetail sessionDetail, DuplicateEntityDataCollection entityData) => new GenericEntityCommand<DuplicateEntityDataCollection>(this.name, entityData, sessionDetail, this.actions.DuplicateEntity);

        /// <summary>
        /// Get create command.
        /// </summary>
        /// <param name="sessionDetail">Session details.</param>
        /// <param name="entityData">Entity data.</param>
        /// <returns>instance of ICommand.</returns>
        public ICommand GetCreateCommand(SessionDetail sessionDetail, CreateEntityDataCollection entityData) => new GenericEntityCommand<CreateEntityDataCollection>(this.name, entityData, sessionDetail, this.actions.CreateEntity);

        /// <summary>
        /// Get delete command.
        /// </summary>
        /// <param name="sessionDetail">Session details.</param>
        /// <param name="entityData">Entity data.</param>
        /// <returns>instance of ICommand.</returns>
        public ICommand GetDeleteCommand(SessionDetail sessionDetail, DeleteEntityDataCollection entityData) => new GenericEntityCommand<DeleteEntityDataCollection>(this.name, entityData, sessionDetail, this.actions.DeleteEntity);
    }
}
