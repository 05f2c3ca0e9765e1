/*
 * Holds the case studies of one simulation and asks the server to create new ones. It is a MEF
 * export created fresh for each import (NonShared), gets its data access through the constructor
 * and its simulation through With. With must be called before CreateCaseStudy, because that call
 * goes through the stored simulation.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    [Export(typeof(ISimulationCaseStudies))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimulationCaseStudies : NotificationObject, ISimulationCaseStudies
    {
        private readonly IClientDataAccess clientDataAccess;

        private ISimulation simulation;

        [ImportingConstructor]
        public SimulationCaseStudies(IClientDataAccess clientDataAccess)
        {
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            this.clientDataAccess = clientDataAccess;
        }

        public SimObjectCollection<ICaseStudy> CaseStudies { get; } = new SimObjectCollection<ICaseStudy>();

        /// <summary>
        /// True when at least one case study reports the Running state; an empty collection gives
        /// false.
        /// </summary>
        public bool IsAnyCaseStudyRunning => CaseStudies.Any(a => a.RunState == CaseStudyRunState.Running);

        public Task<bool> CreateCaseStudy() => simulation.RequestCreateChildEntity(clientDataAccess, "CaseStudy");

        #region export extended methods
        public ISimulationCaseStudies With(ISimulation context)
        {
            simulation = context;

            return this;
        }
        #endregion export extended methods
    }
}
