/*
 * Exposes only a view's DataContext, so a model can be attached without the concrete control.
 */
namespace SimCentral.Client.IUIServices
{
    public interface IKeywordView
    {
        object DataContext { get; set; }
    }
}
