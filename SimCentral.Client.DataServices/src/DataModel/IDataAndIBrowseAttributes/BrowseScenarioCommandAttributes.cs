using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Browse scenario command attributes.
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IScenario))]
    [PartCreationPolicy(CreationPolicy.Shared)] // Fix for DYN-31192 so that we are not creating one of these per simulation
    public class BrowseScenarioCommandAttributes : SingleTypeIBrowseCollectionAttributes<IScenario>, IBrowseScenarioCommandAttributes
    {
        /// <summary>
        /// The list of new scenario commands being added that need to be processed after all browses are complete.
        /// Specifically, this prevents aggregate lists within a collection from being read prior to their addition.
        /// </summary>
        private readonly List<IScenarioCommand> newCommands;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseScenarioCommandAttributes"/> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseScenarioCommandAttributes()
            : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseScenarioCommandAttributes"/> class.
        /// </summary>
        /// <param name="queueManager">The queue manager.</param>
        public BrowseScenarioCommandAttributes(IBrowseItemQueueManager queueManager)
            : base(queueManager)
        {
            // The part is shared, so this cache is shared by all scenarios; CommitAdd must follow
            // each batch of adds, or the commands would be committed to the wrong scenario.
            this.newCommands = new List<IScenarioCommand>();
        }

        /// <summary>
        /// Adds a scenario command object to the specified scenario.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="entityParser">The Entity Parser.</param>
        public override void AddObject(IScenario scenario, EntityParser entityParser)
        {
            var commandName = GetScenarioCommandName(entityParser);

            var command = new ScenarioCommand(scenario, commandName);
            entityParser.Populate(command);
            var objectId = command.ObjectId;

            // Because iBrowse can sometimes issue multiple Add messages if iBrowse order processing gets out of order
            // we need to check for, and not readd, duplicate commands
            // newCommands caches new commands until the end,
            // so that the duplicate command can be identified
            var isDuplicateCommand = this.IsDuplicateCommand(scenario, objectId);
            if (!isDuplicateCommand)
            {
                this.newCommands.Add(command);
            }
        }

        /// <summary>
        /// Commits the cached scenario commands to the scenario.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        public override void CommitAdd(IScenario scenario)
        {
            // All cached commands are added in one call after the browse completes, then the cache
            // is cleared for the next batch.
            scenario.ScenarioCommands.AddRange(this.newCommands);
            this.newCommands.Clear();
        }
        
        /// <summary>
        /// Updates the scenario command within the scenario.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="entityParser">The Entity Parser.</param>
        public override void UpdateObject(IScenario scenario, EntityParser entityParser)
        {
            var scenarioCommand = GetScenarioCommand(scenario, entityParser);
            entityParser.Populate(scenarioCommand);
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="entityParser">The Entity Parser.</param>
        public override void RemoveObject(IScenario scenario, EntityParser entityParser)
        {
            var scenarioCommand = GetScenarioCommand(scenario, entityParser);
            // The result of Remove is ignored, because GetScenarioCommand has already thrown if no
            // command matched.
            _ = scenario.ScenarioCommands.Remove(scenarioCommand);
        }

        /// <summary>
        /// Determines whether a command with the given object id already exists in the scenario or among the cached new commands.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <returns><c>true</c> if the command is a duplicate; otherwise <c>false</c>.</returns>
        private bool IsDuplicateCommand(IScenario scenario, long objectId)
        {
            // A command counts as a duplicate when its object key appears either in the scenario
            // or in the pending cache.
            return !scenario.ScenarioCommands.All(a => a.ObjectId != objectId) || !this.newCommands.All(a => a.ObjectId != objectId);
        }

        /// <summary>
        /// Gets the name of the scenario command.
        /// </summary>
        /// <param name="entityParser">The entity Parser.</param>
        /// <returns>the scenario command name</returns>
        private static string GetScenarioCommandName(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<string>("Name");
        }

        /// <summary>
        /// Gets the scenario command.
        /// </summary>
        /// <param name="scenario">The scenario.</param>
        /// <param name="entityParser">The parser.</param>
        /// <returns>the scenario command</returns>
        private static IScenarioCommand GetScenarioCommand(IScenario scenario, EntityParser entityParser)
        {
            var scenarioCommandName = GetScenarioCommandName(entityParser);
            // First throws if no command has this name, so an update or remove for an unknown
            // command fails instead of being ignored.
            var scenarioCommand = scenario.ScenarioCommands.First(c => c.Name == scenarioCommandName);
            return scenarioCommand;
        }
    }
}
