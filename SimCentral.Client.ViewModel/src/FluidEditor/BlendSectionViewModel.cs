namespace SimCentral.Client.ViewModel.FluidEditor
{
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// The fluid editor's blend section: the blends of the edited fluid type.
    /// </summary>
    public class BlendSectionViewModel
    {
        public BlendSectionViewModel(IFluidType fluidType, IClientDataModel clientDataModel, IDispatcherInvoke dispatcher)
        {
            this.FluidType = fluidType;
            this.ClientDataModel = clientDataModel;
            this.Dispatcher = dispatcher;
        }

        public IFluidType FluidType { get; }

        public IClientDataModel ClientDataModel { get; }

        public IDispatcherInvoke Dispatcher { get; }

        /// <summary>The fluid type's blends (none when no fluid type is edited).</summary>
        public SimObjectCollection<IBlend> Blends => this.FluidType?.Blends;
    }
}
