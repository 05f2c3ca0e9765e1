/*
 * Counts flatten activity for a model, general calls and spec-change edits, each given the model.
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public interface IFlattenStatistic
    {
        void IncrementCallCounters(IAnalyzable flattenedModel);

        void IncrementFlattenSpecChange(IAnalyzable flattenedModel);
    }
}
