using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using Ixvoto.Utilities.ThermoData;

using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Helpers;
using Ixvoto.Utilities;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// Holds the information about how each individual Fluid Component
    /// Should be displayed on the screen and any Changed Information.
    /// This will probably change when Units of Measure comes online
    /// </summary>
    public interface IFluidType : IFluidComponentBase, IDataExtension, IThermoDiagramBase, IBasicErrorProvider, IBasicWarningProvider
    {
        /// <summary>Whether the object has an error (one member for the container and error provider views).</summary>
        new bool IsError { get; }

        string ThermoTypeChoices { get; set; }

        bool MethodDataVisibility { get; }
        string MethodDataSectionMethods { get; }

        string ToolTip { get; set; }
        SimObjectCollection<IFluidDisplayItem> FluidParameterDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidStartingValueDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidModelDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidMethodDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidEquilibriumMethodDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidPropertyMethodDisplayItems { get; }
        SimObjectCollection<IFluidDisplayItem> FluidTransportDisplayItems { get; }
        SimObjectCollection<IBlend> Blends { get; }


        bool HasBlendSectionWarning { get; }

        /// <summary>
        /// Clears the method data held on the client.
        /// </summary>
        void ClearMethodData();
        void ClearPureComponentData();

        /// <summary>
        /// SendFluidTypeUpdateRequest to the server
        /// This method is used to tell the server that some information in the FluidTypeUpdate object has changed
        /// that the server needs to be aware of
        /// </summary>
        /// <param name="fluidTypeTemplate">The Template that has the updated values in it</param>
        bool RequestServerValidation(IFluidType fluidTypeTemplate);

        /// <summary>
        /// Indicates whether there is valid method data
        /// </summary>
        /// <returns>True if the Data is valid, false if not</returns>
        bool MethodData { get; }

        /// <summary>
        /// Holds the Global Override data that is attached to the object
        /// </summary>
        OverriddenBipData OverriddenData { get; }

        /// <summary>
        /// Method and interaction data arrive as JSON and are turned into objects by the matching
        /// Setup methods.
        /// </summary>
        string FluidTypeMethodDataJson { get; }
        IFluidTypeMethodData FluidTypeMethodData { get; }
        IList<IAggregatePropertyData> AggregatedData { get; }
        /// <summary>
        /// Call this after FluidTypeMethodDataJson changes so that FluidTypeMethodData matches it.
        /// </summary>
        void SetupFluidTypeMethodData();
        void SetupFluidTypeTemperatureDependentAggregateData();

        IFluidTypeBipData FluidTypeBipData { get; }
        IFluidTypePropertyBipData FluidTypePropertyBipData { get; }
        string FluidTypeBipDataJson { get; }
        string TemperatureDependentProperty { get; }
        bool Reorder { get; }
        bool Rename { get; }
        bool IsTemperatureDependentPropertyOverridden { get; set; }

        void SetupFluidTypeBipData();
        /// <summary>
        /// This overload parses the given JSON rather than FluidTypeBipDataJson.
        /// </summary>
        void SetupFluidTypeBipData(string jsonString);
        Task<bool> CreateBlend();
        /// <summary>
        /// Removes the given blends on the server; local entries remain until the server reports
        /// the change.
        /// </summary>
        void DeleteBlendsOnServer(IEnumerable<IBlend> blends);

        bool HasSystemSectionError { get; }
        bool HasSystemSectionWarning { get; }
        bool HasEquilibriumSectionError { get; }
        bool HasEquilibriumSectionWarning { get; }
        bool HasPropertySectionError { get; }
        bool HasPropertySectionWarning { get; }
        bool HasModelsSectionError { get; }
        bool HasModelsSectionWarning { get; }
        bool HasParametersSectionError { get; }
        bool HasParametersSectionWarning { get; }

        JArray PlotData { get; set; }
    }
}
