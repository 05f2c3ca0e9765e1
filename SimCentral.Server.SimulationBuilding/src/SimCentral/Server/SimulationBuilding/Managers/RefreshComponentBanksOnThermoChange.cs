/*
 * Resets the library component bank repository each time thermo data changes. The simulation
 * manager argument is not used. One shared instance is composed by MEF and receives the repository
 * through its importing constructor.
 */
using System.ComponentModel.Composition;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids.Component;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    [Export(typeof(IThermoChangeHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RefreshComponentBanksOnThermoChange : IThermoChangeHandler
    {
        private readonly ILibraryComponentBankRepository libraryComponentBankRepository;

        [ImportingConstructor]
        public RefreshComponentBanksOnThermoChange([NotNull] ILibraryComponentBankRepository libraryComponentBankRepository)
        {
            this.libraryComponentBankRepository = libraryComponentBankRepository;
        }

        public void RefreshOnThermoDataChange(ISimulationManager simulationManager)
        {
            libraryComponentBankRepository.Reset();
        }
    }
}
