/*
 * Choices for which variables a history snapshot writes; the last two names are aliases of
 * TrendedVariables.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public enum HistorySnapshotVariablesOption
    {
        TrendedVariables,
        TrendedAndFavoriteVariables,
        DoNotWriteVariables,
        HistorySnapshotOnlyVisibleVariables,
        OnlyTrendedVariables = TrendedVariables,
        OnlyIfInTrend = TrendedVariables
    }
}
