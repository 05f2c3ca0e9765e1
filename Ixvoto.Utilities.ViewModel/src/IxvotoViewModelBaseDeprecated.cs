namespace Ixvoto.Utilities.ViewModel
{
    /// <summary>
    /// The name older view models derive from; it is the view-model base itself.
    /// </summary>
    public abstract class IxvotoViewModelBaseDeprecated : IxvotoViewModelBase
    {
    }
}
