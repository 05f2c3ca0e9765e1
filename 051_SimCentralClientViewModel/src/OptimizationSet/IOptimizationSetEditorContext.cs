namespace SimCentral.Client.ViewModel.OptimizationSet
{
    public interface IOptimizationSetEditorContext
    {
    }
}
