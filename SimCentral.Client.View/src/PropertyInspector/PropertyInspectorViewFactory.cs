using System.ComponentModel.Composition;
using SimCentral.Client.IUIServices;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.Shared.Utilities;

namespace SimCentral.Client.View.PropertyInspector
{
    /// <summary>
    /// This is this modules particular property inspector view
    /// and should be the only thing MEF imports
    /// </summary>
    [Export(typeof(IPropertyInspectorViewFactory))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PropertyInspectorViewFactory : IPropertyInspectorViewFactory
    {
        /// <summary>
        /// Creates a PropertyInspectorLayoutView.
        /// </summary>
        /// <param name="defaultSplitPanePrefix">The default prefix to use for the SplitPane name if argument primaryKey is null.</param>
        /// <param name="defaultPanePrefix">The default prefix to use for the ContentPane, SplitPaneItem or FloatingWindow name if argument primaryKey is null.</param>
        /// <param name="primaryKey">A string that will be used to create the name of the pane.</param>
        /// <returns>IModelPropertyInspectorView.</returns>
        public IPropertyInspectorView CreateView(string defaultSplitPanePrefix, string defaultPanePrefix, string primaryKey)
        {
            // The split pane and its inner content pane get names built from the same primary key
            // so the pair can be found together.
            var view = new ModelPropertyInspectorLayoutView()
            {
                Name = PaneManagerUtilities.GetSplitPaneName(defaultSplitPanePrefix, primaryKey)
            };
            view.PropertyInspector.Name = PaneManagerUtilities.GetContentPaneName(defaultPanePrefix, primaryKey);
            return view;
        }
    }
}
