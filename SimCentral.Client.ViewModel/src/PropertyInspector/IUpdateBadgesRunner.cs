namespace SimCentral.Client.ViewModel.PropertyInspector
{
    using System;
    using System.Threading.Tasks;

    /// <summary>Runs the refresh of the inspector's badges (off the UI thread by default).</summary>
    public interface IUpdateBadgesRunner
    {
        Task RunAsync(Action action);
    }
}
