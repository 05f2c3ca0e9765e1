/*
 * Gives each IFluidType lazily created editor state for the method-data and pure-component-data
 * sections, kept in the fluid's extension store. Each getter looks up an existing state object
 * and, when none is found, creates one and registers it so later lookups can find it.
 */
using SimCentral.Client.ViewModel.FluidEditor.PureComponentData;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor
{
    public class MethodDataSectionState
    {
        public GridRefresh IsRefreshGrid { get; set; }
        public string ActiveTabHeaderName { get; set; }
    }

    public static class GridRefreshHelper
    {
        public static MethodDataSectionState GetMethodDataState(this IFluidType @this)
        {
            MethodDataSectionState state = @this.GetExtension<MethodDataSectionState>();
            if (state == null)
            {
                // The new state is added only when the lookup returned null.
                @this.AddExtension(state = new MethodDataSectionState());
            }
            return state;
        }
        public static IPureComponentDataSectionState GetPureComponentDataState(this IFluidType @this)
        {
            IPureComponentDataSectionState state = @this.GetExtension<IPureComponentDataSectionState>();
            if (state == null)
            {
                // The lookup asks for the interface type, but the registered object is the
                // concrete PureComponentDataSectionState.
                @this.AddExtension(state = new PureComponentDataSectionState());
            }
            return state;
        }
    }
}
