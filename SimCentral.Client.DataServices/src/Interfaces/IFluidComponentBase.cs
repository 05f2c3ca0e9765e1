using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Base interfaces that provides fluid specific functionality.
    /// e.g FluidType and Default Fluid
    /// </summary>
    public interface IFluidComponentBase : IGraphicalContainer, ITextProperties
    {
        bool ComponentVisibility { get; set; }
        bool CanEditModelLibrary { get; }
        bool HenrySoluteVisibility { get; }
        bool HenryActivityVisibility { get; }
        bool SolidVisibility { get; }
        bool UserAddedThermoFieldVisibility { get; }
        int ComponentCount { get; }

        /// <summary>
        /// Null when only some components are included, so a three state check box can show a mixed
        /// state.
        /// </summary>
        bool? AllComponentsIncluded { get; }

        bool KeyComponentVisibility { get; }
        bool EnthalpyRouteVisibility { get; }
        bool RefTVisibility { get; }
        bool RefHVisibility { get; }
        bool PhaseChangeTVisibility { get; }
        /// <summary>
        /// Sum of the component compositions, used to check that the total is complete.
        /// </summary>
        double ComponentSum { get; }
        string AllComponentsIncludedString { get; }
        // Important that this property remain named AllComponentsIncludedBool,
        // as it is used implicitly in a converter via a binding.
        bool AllComponentsIncludedBool { get; }
        string FluidClass { get; set; }
        string SelectedNBPUnit { get; set; }
        string SelectedSGUnit { get; set; }
        SimObjectCollection<IFluidComponent> FluidComponents { get; }

        /// <summary>
        /// Creates a component from its text and flag values; it runs asynchronously and reports no
        /// result.
        /// </summary>
        Task CreateFluidComponent(Dictionary<string, string> strings, Dictionary<string, bool> bools);
        bool HasComponentSectionError { get; }
        bool HasComponentSectionWarning { get; }
    }
}
