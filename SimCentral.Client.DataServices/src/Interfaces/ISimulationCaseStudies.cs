namespace SimCentral.Client.DataServices.Interfaces
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The ISimulationCaseStudies interface.
    /// </summary>
    public interface ISimulationCaseStudies : ISetContext<ISimulationCaseStudies, ISimulation>, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the case studies.
        /// </summary>
        SimObjectCollection<ICaseStudy> CaseStudies { get; }

        /// <summary>
        /// Creates a case study.
        /// </summary>
        /// <returns>The asynchronous task with boolean flag true if the case study was successfully created on the server.</returns>
        Task<bool> CreateCaseStudy();

        /// <summary>
        /// Gets a value indicating whether any case study is running.
        /// </summary>
        bool IsAnyCaseStudyRunning { get; }
    }
}
