namespace SimCentral.Server.FrontEnd.Commands.Library
{
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Saving;
    using LibraryManagement.Managers;
    using LibraryManagement.Repository;
    using SimulationBuilding.Interfaces;
    using SimulationBuilding.Managers;

    /// <summary>
    /// Import library Facade
    /// </summary>
    public static class ImportLibraryFacade
    {
        /// <summary>
        /// Determines whether the library already exists or not.
        /// </summary>
        /// <param name="libraryName">name of the library to check.</param>
        /// <returns>True if Library already exists.</returns>
        public static bool IsValidLibraryExists(string libraryName)
        {
           return DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).HasSimulation(libraryName) || LibManager.ContainsName(libraryName);
        }

        /// <summary>
        /// Gets the name of the next library.
        /// </summary>
        public static string GetNextLibraryName()
        {
            return LibraryFile.FindNextName();
        }

        /// <summary>
        /// Adds the library to already open simulations
        /// </summary>
        /// <param name="libraryName">libraryName</param>
        [JetBrains.Annotations.MustUseReturnValue]
        public static Task<Saved> AddLibraryToOpenSimulations(string libraryName)
        {
            var task = Task.FromResult(Saved.Already);
            foreach (var simulationData in DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).Simulations)
            {
                // Simulations that already reference every library are skipped; all others get the
                // name added and re-associated, with each save chained into one task.
                if (!simulationData.Item1.IsAllLibraryReferenced)
                {
                    simulationData.Item1.AssociatedLibraryNames.Add(libraryName);
                    task = task.With(simulationData.Item1.AssociateLibraryNames());
                }
            }
                
            return task;
        }
    }
}
