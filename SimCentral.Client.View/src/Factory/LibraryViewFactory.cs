using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Client.Shared.ExtensibilityPoints;
using SimCentral.Client.View.FluidEditor;
using SimCentral.Client.View.FluidEditor.PureComponentData;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.PureComponentData;
using SimCentral.Client.ViewModel.ModelLibrary;
using Syncfusion.Windows.Diagram;

namespace SimCentral.Client.View.Factory
{
    /// <summary>
    /// The views the library manager and the fluid editor ask for (051's <see cref="ILibraryViewFactory"/>, which the
    /// main layout's view model imports): a library's tab and the fluid editor's method, thermo and pure-component
    /// data tabs.
    /// </summary>
    [Export(typeof(ILibraryViewFactory))]
    public class LibraryViewFactory : ILibraryViewFactory
    {
        /// <summary>The parts exported as library view extensions, whose "Library" commands join each library's menu.</summary>
        [ImportMany(LibraryViewExtensionAttribute.ContractName)]
        public IEnumerable<object> LibraryViewExtensions { get; set; }

        public ILibraryView CreateLibraryView(string headerText, SymbolPalette symbolPalette, LibraryViewModel libraryViewModel = null) =>
            new LibraryView(headerText, symbolPalette, libraryViewModel, LibraryViewExtensions);

        public IMethodDataTabView CreateMethodDataTabView(string headerText, IMethodDataTabViewModel methodDataTabViewModel) =>
            new MethodDataTabView(headerText, methodDataTabViewModel);

        public IMethodDataTabView CreateThermoDataTabView(string headerText, IMethodDataTabViewModel methodDataTabViewModel) =>
            new ThermoDataTabView(headerText, methodDataTabViewModel);

        public IMethodDataTabView CreatePureComponentDataTabView(IPureComponentDataTabViewModel pureComponentDataTabViewModel) =>
            new PureComponentDataTabView(pureComponentDataTabViewModel);
    }
}
