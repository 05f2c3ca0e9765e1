/*
 * Imports one simulation file into the client, with the base class comparing its name against
 * AllSims.
 */
using System;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.Transfer
{
    public class PreviousSimulationViewModel : PreviousTypeViewModel<ISimulation>
    {
        private readonly IClientDataModel clientDataModel;

        public PreviousSimulationViewModel(string simulationPath, IClientDataModel clientDataModel) : base(simulationPath, clientDataModel.AllSims)
        {
            this.clientDataModel = clientDataModel;
        }

        public override void Import()
        {
            if (ToImport)
            {
                // The stream is disposed once ImportSim returns; the simulation is stored under
                // the file name without extension and the current Windows user name, and the flags
                // change only if no exception is thrown.
                using (var stream = SimulationUtilities.GetImportStream(FilePath))
                {
                    clientDataModel.ClientDataAccess.ImportSim(Name, Environment.UserName, stream); 
                    Imported = true;
                    ToImport = false;
                }
            }
        }
    }
}
