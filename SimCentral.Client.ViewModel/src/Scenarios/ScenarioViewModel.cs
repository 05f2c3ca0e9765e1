namespace SimCentral.Client.ViewModel.Scenarios
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using Ixvoto.Utilities.NotificationObjects;

    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Entity;

    using ScenarioRunState = SimCentral.Client.DataServices.Interfaces.ScenarioRunState;

    /// <summary>Definition of the ScenarioViewModel Class.</summary>
    public class ScenarioViewModel : EntityViewModel<IScenario>
    {
        #region Fields
        /// <summary>
        /// Built once per type from the attributes on this class, such as DependsOn, and shared by
        /// all instances.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ScenarioViewModel>();
        private static readonly IReadOnlyDictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ScenarioViewModel>();
        #endregion

        #region Constructors
        /// <summary>Initializes a new instance of the <see cref="ScenarioViewModel"/> class.</summary>
        /// <param name="scenario">The scenario entity.</param>
        /// <param name="clientDataAccess">The client data access instance to use.</param>
        /// <param name="monitoringService">The monitoring service used to retrieve meta data.</param>
        public ScenarioViewModel(IScenario scenario, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(scenario, clientDataAccess, monitoringService)
        {
        }

        #endregion

        #region Properties

        /// <summary>Gets a value indicating whether allow edit.</summary>
        [DependsOn(nameof(IScenario.RunState))]
        public bool AllowEdit
        {
            get
            {
                // A scenario running as input cannot be edited.
                return this.Entity.RunState != ScenarioRunState.RunningAsInput;
            }
        }

        /// <summary>
        /// Gets a value indicating whether capability to delete scenario
        /// </summary>
        [DependsOn(nameof(IScenario.RunState))]
        public bool AllowDelete
        {
            get
            {
                // Delete needs editing to be allowed and a run not yet complete, so completed
                // results are kept.
                return this.AllowEdit && this.Entity.RunState != ScenarioRunState.RunComplete;
            }
        }

        /// <summary>Gets a value indicating the status of a scenario.</summary>
        /// <value>The scenario status</value>
        public string Status
        {
            get
            {
                // Parser errors take precedence; stale errors only give a warning when there is no
                // parser error.
                if (this.Entity.IsParserError)
                {
                    return StringResources.StatusError;
                }
                else if (!this.Entity.IsStaleError)
                {
                    return StringResources.StatusNoError;
                }
                else
                {
                    return StringResources.StatusWarning;
                }
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// The base handling runs first, then dependent properties are raised and mapped methods
        /// invoked for the same name.
        /// </summary>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            this.MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
            this.MappedMethodInvoke(MethodsMapping, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
