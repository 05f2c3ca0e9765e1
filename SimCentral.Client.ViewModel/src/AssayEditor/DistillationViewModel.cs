namespace SimCentral.Client.ViewModel.AssayEditor
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Base;

    /// <summary>
    /// Represents the ModelView used to display a single distillation
    /// </summary>
    public class DistillationViewModel : DataModelViewModelBase
    {
        /// <summary>
        /// Built once per type in the static constructor and shared by all instances; maps a
        /// changed distillation property name to the view-model properties to re-raise.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Same keying as PropertiesMapping, but to methods invoked when the named distillation
        /// property changes.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// The assay type card inside which this assay card is displayed
        /// </summary>
        protected readonly IAssayType assayType;

        /// <summary>
        /// Property update request being sent.
        /// </summary>
        public ValueTuple<string, string>? LastPropertyUpdateRequest { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DistillationViewModel"/> class.
        /// </summary>
        /// <param name="distillation">The distillation backing this distillation ViewModel</param>
        /// <param name="clientDataModel">The client data model.</param>
        public DistillationViewModel(IDistillation distillation, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            AssertUtilities.IsNotNull(distillation);

            this.Distillation = distillation;
            // This subscription keeps the view model reachable from the distillation until CleanUp
            // removes it.
            this.Distillation.PropertyChanged += DistillationPropertyChanged;

            // Owner is reached through ISimObject; the cast to IAssayType throws if the
            // distillation's owner is some other kind of object.
            ISimObject ownerObject = distillation;
            this.assayType = (IAssayType)ownerObject.Owner;
        }

        /// <summary>
        /// Initializes static members of the <see cref="DistillationViewModel"/> class.
        /// </summary>
        static DistillationViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<DistillationViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<DistillationViewModel>();
        }

        /// <summary>
        /// Gets or sets the percent distilled represented by this distillation
        /// </summary>
        [DependsOn("PercentDistilled")]
        public double? PercentDistilled
        {
            get
            {
                // A NaN stored on the distillation is shown as empty, mirroring the setter, which
                // sends NaN to mean cleared.
                return Distillation.PercentDistilled.HasValue && !double.IsNaN((double)Distillation.PercentDistilled) ? Distillation.PercentDistilled : null;
            }

            set
            {
                // Compares against the displayed value, so setting null while the model holds NaN
                // sends nothing.
                if (this.PercentDistilled != value)
                {
                    // Clearing the field is sent to the server as NaN, since the update carries a
                    // plain double.
                    var doubleVal = value ?? double.NaN;
                    this.Distillation.UpdateValueOnServer("PercentDistilled", doubleVal, this.RegisterErrorMessageHandler("PercentDistilled"));
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the engine has marked this assay in error
        /// </summary>
        [DependsOn("IsError")]
        public bool IsError
        {
            get { return this.Distillation.IsError; }
        }

        /// <summary>
        /// Gets the SequenceID of this assay
        /// </summary>
        [DependsOn("SequenceId")]
        public override int SequenceId
        {
            get { return this.Distillation.SequenceId; }
        }

        /// <summary>
        /// Gets the distillation backing this ViewModel
        /// </summary>
        public IDistillation Distillation { get; }
        /// <summary>
        /// Register the action to take when we receive response from server.
        /// </summary>
        /// <param name="propertyName">Name of property.</param>
        /// <returns>Unique Id.</returns>
        public string RegisterErrorMessageHandler(string propertyName)
        {
            // The key is a fresh GUID string, later compared case-insensitively with the key in
            // the server's error message.
            this.LastPropertyUpdateRequest = (propertyName, Guid.NewGuid().ToString());
            // Subscribes once per request; the handler unsubscribes on its first callback,
            // whatever key that callback carries.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
            return this.LastPropertyUpdateRequest?.Item2;
        }
        /// <summary>
        /// This method converts the input value 'valueToBeConverted' which is in the input 'fromUnit' into the UOM designated by the string contained in the input 'toUnit'
        /// </summary>
        /// <param name="fromUnit">Get the input unit which will be coverted to another UOM represented by 'toUnit'</param>
        /// <param name="toUnit">Takes as input the UOM String that the provided input value will be converted into</param>
        /// <param name="valueToBeConverted">Input value that needs to be converted into value represented by the UOM denoted by the 'toUnit' string value</param>
        /// <param name="variableType">String identifier that identifies the data type</param>
        /// <returns>Converted value</returns>
        protected double GetUOMConvertedValue(string fromUnit, string toUnit, double valueToBeConverted, string variableType)
        {
            // The arguments are passed in the order toUnit, fromUnit, which differs from this
            // method's own parameter order.
            return this.assayType.UomConverter().Convert(toUnit, fromUnit, variableType, valueToBeConverted);
        }

        /// <summary>
        /// Process the eventArgs when server provides a response.
        /// </summary>
        /// <param name="key">Key used as event identifier.</param>
        /// <param name="message">Message or Response received as event from the server.</param>
        protected void DataAccessErrorMessageReceived(string key, string message)
        {
            // Unsubscribes before filtering, so a message for another key still ends this
            // request's listening.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            // Only a non-blank message whose key matches the latest request is shown; for
            // instance, a message carrying a key from an earlier, overwritten request is ignored.
            if (!string.IsNullOrWhiteSpace(message) && this.LastPropertyUpdateRequest != null
                && string.Equals(this.LastPropertyUpdateRequest?.Item2, key, StringComparison.OrdinalIgnoreCase))
            {
                // The error is set before the property-changed event so bindings that validate
                // during that notification can see it.
                this.Error = message;
                // Raising the change makes the view re-read the value from the distillation,
                // restoring the server's value in place of the rejected input.
                switch (this.LastPropertyUpdateRequest?.Item1)
                {
                    case "PercentDistilled":
                        this.OnPropertyChanged(nameof(this.PercentDistilled));
                        break;
                    case "Temperature":
                        this.OnPropertyChanged("Temperature");
                        break;
                    case "Gravity":
                        this.OnPropertyChanged("Gravity");
                        break;
                    case "MolecularWeight":
                        this.OnPropertyChanged("MolecularWeight");
                        break;
                    default:
                        break;
                }
            }

            // The error is cleared, and the pending request forgotten, on every callback once
            // notification has run.
            this.Error = null;
            this.LastPropertyUpdateRequest = null;
        }

        private void DistillationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards model changes as view-model notifications using the static maps built from
            // this type's attributes.
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Remove the event registration
        /// </summary>
        public override void CleanUp()
        {
            // The distillation handler and any error-message subscription still pending from
            // RegisterErrorMessageHandler are removed.
            this.Distillation.PropertyChanged -= this.DistillationPropertyChanged;
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;
            this.LastPropertyUpdateRequest = null;
        }
    }
}
