using System.Windows;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// This interface exposes the properties of PropertyInspector view.
    /// </summary>
    public interface IPropertyInspectorView : IPaneLayoutView
    {
        /// <summary>
        /// Gets and sets the visibility of all the model specific views that is directly present in propertyinspectorview.xaml
        /// </summary>
        Visibility ModelViewVisibility { get; set; }
    }
}
