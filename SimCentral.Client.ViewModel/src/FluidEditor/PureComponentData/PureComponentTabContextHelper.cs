using System.Linq;

namespace SimCentral.Client.ViewModel.FluidEditor.PureComponentData
{
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Contains the help methods to set the extension properties to thermo design 
    /// </summary>
    public static class PureComponentTabContextHelper
    {
        /// <summary>
        /// Gets the pure component context.
        /// </summary>
        /// <param name="fluidType">Type of the fluid.</param>
        public static IPureComponentTabState GetPureComponentContext(this IFluidType fluidType)
        {
            //// Gets the extension property
            IPureComponentTabState fluidPureComponentPropertiesContext = fluidType.GetExtension<IPureComponentTabState>();

            // Checks whether it is null or not
            if (fluidPureComponentPropertiesContext == null)
            {
                // Initializes the extension object and adds to fluidPropertiesContext
                fluidPureComponentPropertiesContext = new PureComponentTabState(fluidType);
                // The state is stored on the fluid, so later calls return this same instance until
                // the extension is removed.
                fluidType.AddExtension(fluidPureComponentPropertiesContext);
            }

            return fluidPureComponentPropertiesContext;
        }
    }

    /// <summary>
    /// PureComponentTabState
    /// </summary>
    public class PureComponentTabState : IPureComponentTabState
    {
        private readonly IFluidType fluidType;
        public PureComponentTabState(IFluidType fluidType)
        {
            this.fluidType = fluidType;
            // Picks the first group that has any properties, or null when every group is empty.
            this.PureComponentGroup = fluidType.AggregatedData.FirstOrDefault(a => a.PropertyList.Count > 0)?.Group;
        }

        /// <summary>
        /// gets the pure component data group name.
        /// </summary>
        public string PureComponentGroup { get; private set; }

        /// <summary>
        /// Refreshes this instance.
        /// </summary>
        public void Refresh()
        {
            // Group membership may have changed since construction, so the same rule is applied
            // again.
            this.PureComponentGroup = this.fluidType.AggregatedData.FirstOrDefault(a => a.PropertyList.Count > 0)?.Group;
        }
    }
}
