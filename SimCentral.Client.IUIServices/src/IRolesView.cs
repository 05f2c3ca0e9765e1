/*
 * Exposes only a view's DataContext so a model can be attached.
 */
namespace SimCentral.Client.IUIServices
{
    public interface IRolesView
    { 
        object DataContext { get; set; }
    }
}
