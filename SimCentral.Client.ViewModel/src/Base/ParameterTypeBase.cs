namespace SimCentral.Client.ViewModel.Base
{
    using System.Collections.ObjectModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// A parameter row whose value may name a fluid type, curve type or model type from the
    /// simulation's libraries (parameters and elevated references).
    /// </summary>
    public abstract class ParameterTypeBase : GroupableVariableAndParameterBase
    {
        protected ParameterTypeBase(IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
        }

        /// <summary>The libraries whose types the value may name.</summary>
        public abstract ObservableCollection<ILibrary> Libraries { get; }

        /// <summary>The model type the value names.</summary>
        public virtual string ModelType
        {
            get => this.GetParameterValue(out _);
            set => this.ExecuteSetFluidOrCurveTypeOrModelType(value);
        }

        /// <summary>The value as shown, with the full name of the type it names.</summary>
        public abstract string GetParameterValue(out string fullName);

        /// <summary>The full type name of the model that owns the row.</summary>
        public abstract string GetFullModelType();

        /// <summary>Sends the chosen type as the new value, when it is a valid one.</summary>
        public abstract void ExecuteSetFluidOrCurveTypeOrModelType(object value);
    }
}
