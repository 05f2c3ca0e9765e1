using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.SnapShots;

namespace SimCentral.Client.ViewModel.Helpers
{
    /// <summary>
    /// A public static SnapshotContextHelper class that provides the snapshot comparer context as a simulation extension.
    /// </summary>
    public static class SnapshotContextHelper
    {
        /// <summary>
        ///  Gets the snapshot comparer context for simulation.
        /// </summary>
        /// <param name="simulation">
        /// Current simulation object
        /// </param>
        /// <returns> the snapshot comparer context for current Simulation.</returns>
        public static ISnapshotComparerContext GetSnapshotCompareContext(this ISimulation simulation)
        {
            ISnapshotComparerContext context = simulation.GetExtension<ISnapshotComparerContext>();
            if (context == null)
            {
                context = new SnapshotComparerContext();
                simulation.AddExtension(context);
            }

            return context;
        }
    }
}
