/*
 * Contract for a fluid method data tab that has an overview grid of component pairs and a binary
 * interaction parameter grid. Callers push data in through the Update methods and build each grid
 * into a WPF Grid with the Populate methods, passing the resources to use. They call the Refresh
 * methods when fluid components are added, removed, renamed, reordered or overridden, or when
 * Henry settings change; most of these take the method name so the right parameter set is
 * refreshed.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.Interfaces
{
    public interface IMethodDataTabViewModel : IOverviewGridTabViewModel
    {
        SimObjectCollection<IFluidComponent> ComponentDefinitions { get; }
        IList<PropertyColumnData> BipHeaders { get; }
        IDictionary<string, FluidTypeBipParameterData> BipData { get; }

        bool CanShowPropertyList { get; }

        IFluidType FluidType { get; set; }

        IDictionary<string, List<string>> EquationFormulas { get; }

        /// <summary>
        /// Returns a two-dimensional array of overview entries, the same shape that
        /// UpdateOverviewGridData takes back together with the component definitions.
        /// </summary>
        BinaryInteractionOverview[,] GetMethodOverviewData();

        /// <summary>
        /// Each result pairs a string array with a BinaryInteractionOverview, under the tuple names
        /// Entry and OverrideIcon.
        /// </summary>
        IEnumerable<(string[] Entry, BinaryInteractionOverview OverrideIcon)> GetOverviewDataSource(IEnumerable<string[]> components);

        void UpdateOverviewGridData(BinaryInteractionOverview[,] overviewData, SimObjectCollection<IFluidComponent> componentDefinitions);

        void UpdateBipGridData(IList<PropertyColumnData> headers, IDictionary<string, FluidTypeBipParameterData> binaryInteractionParameterData);

        void UpdatePropertyList();

        void UpdateAlphaData();

        void PopulateOverviewGrid(System.Windows.Controls.Grid sender, ResourceDictionary resources);

        void PopulateBipComponentsGrid(System.Windows.Controls.Grid sender, ResourceDictionary resources);

        /// <summary>
        /// Takes the collection change action together with the affected component, so a single
        /// method covers both adding and removing.
        /// </summary>
        void RefreshOverviewGridOnFluidComponentCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, IFluidComponent fluidComponent);

        void RefreshBipGridOnFluidComponentsCollectionChange(NotifyCollectionChangedAction fluidComponentOperation, string fluidComponentName, string methodName);

        void RefreshOverviewGridOnFluidComponentNameChange();

        void RefreshBipGridOnFluidComponentNameChange(string updatedComponentsName, long objectId, string methodName);

        void RefreshComponentPairBipGridOnFluidComponentOverrideChange(string methodName);

        void RefreshBipGridOnHSoluteChange(string methodName, string fluidComponentName);

        void RefreshBipGridOnUseHenryLawCheck(string methodName);

        void RefreshBipGrid(string methodName);

        void RefreshBipGridOnFluidComponentsReorder(string methodName);

        void RequestMethodDataMethods();

        void SetHenryFormulaAsPSat(bool isHenryFormulaUpdateRequired);
    }
}
