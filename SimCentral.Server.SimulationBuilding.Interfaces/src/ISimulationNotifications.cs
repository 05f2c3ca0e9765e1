/*
 * Callback contract through which simulation events reach a listener, each as a void method
 * carrying the affected model, variable, snapshot details or new flag.
 */
using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ISimulationNotifications
    {
        void ActOnModelDeleted(IModelInstance modelInstance);

        void ActOnVariablesFavoriteStateChanged(IVariableInstance variableInstance, bool isFavorite);

        void ActOnSimulationModeChanged();

        void ActOnSnapshotTaken(string snapShotName, long snapShotId, bool autoSnap, bool includeHistory);

        void ActOnSnapshotReverted(long snapShotId);

        void ActOnDynamicsSpeedChanged(bool isFastRun);

    }
}
