/*
 * Builds library tab views and method data tab views from header text and view models, so view
 * models never construct the controls themselves.
 */
namespace SimCentral.Client.ViewModel.Factory
{
    using Base;
    using FluidEditor;
    using FluidEditor.Interfaces;
    using FluidEditor.PureComponentData;
    using ModelLibrary;
    using Syncfusion.Windows.Diagram;

    /// <summary>
    /// Used to create library views
    /// </summary>
    public interface ILibraryViewFactory
    {
        /// <summary>
        /// libraryViewModel is optional and is null when callers leave it out.
        /// </summary>
        ILibraryView CreateLibraryView(string headerText, SymbolPalette symbolPalette, LibraryViewModel libraryViewModel = null);

        IMethodDataTabView CreateMethodDataTabView(string headerText, IMethodDataTabViewModel methodDataTabViewModel);

        /// <summary>
        /// Takes the same arguments and returns the same view type as CreateMethodDataTabView.
        /// </summary>
        IMethodDataTabView CreateThermoDataTabView(string headerText, IMethodDataTabViewModel methodDataTabViewModel);

        IMethodDataTabView CreatePureComponentDataTabView(IPureComponentDataTabViewModel pureComponentDataTabViewModel);
    }
}
