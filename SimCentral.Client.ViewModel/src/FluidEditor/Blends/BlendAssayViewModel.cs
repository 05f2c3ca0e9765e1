using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.FluidEditor.Blends
{
    /// <summary>
    ///     Wrapper view model for IBlendAssay.  Gives ability for client code to modify properties through the server.
    /// </summary>
    public class BlendAssayViewModel : DataModelViewModelBase
    {
        /// <summary>
        ///     Class constructor.  Static initialization done here.
        /// </summary>
        static BlendAssayViewModel()
        {
            // The mappings are built once per type and shared by every instance, so DependsOn
            // attributes must be in place when the type first loads.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<BlendAssayViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<BlendAssayViewModel>();
        }

        /// <summary>
        ///     Constructor for BlendAssayViewModel.
        /// </summary>
        /// <param name="blendAssay">The underlying wrapped datamodel.</param>
        /// <param name="clientDataModel">Reference to the Client Data Model.</param>
        public BlendAssayViewModel(IBlendAssay blendAssay, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            // BlendAssay must be set before Initialize runs, because Initialize subscribes through
            // the property rather than the parameter.
            BlendAssay = blendAssay;
            // The command is created before Initialize so that AssayTypesMenu can hand it out as
            // soon as the first change notification fires.
            SetAssayTypeCommand = new DelegateCommand<string>(ExecuteSetAssay);
            // Any PropertyChanged raised by Initialize reaches only handlers already attached, so
            // the view normally reads the initial state when it binds.
            Initialize(blendAssay);
        }

        /// <summary>
        ///     Gets the last property update request.
        /// </summary>
        /// <value>
        ///     The last property update request.
        /// </value>
        public (string Name, string Guid)? LastPropertyUpdateRequest { get; private set; }

        #region Properties

        /// <summary>
        ///     Gets the raw block-assay from the server.
        /// </summary>
        /// <value>
        ///     The Block-Assay object to wrap.
        /// </value>
        public IBlendAssay BlendAssay { get; }

        /// <summary>
        ///     If there is a general data access error for the object sets tot true, false otherwise
        /// </summary>
        /// <value>
        ///     Set to True if data access error has occurred, otherwise False
        /// </value>
        [DependsOn(nameof(IBlendBaseItem.Status))]
        public bool IsError => !BlendAssay.Status;

        /// <summary>
        ///     Gets the AssayType enum for the Assay object.
        /// </summary>
        /// <example>Value, Temperaure, API, or Sulfur.</example>
        /// <value>
        ///     The type of the assay.
        /// </value>
        [DependsOn(nameof(IBlendAssay.AssayTypeStr))]
        public string AssayType => BlendAssay.AssayTypeStr;

        /// <summary>
        ///     Gets or sets the value.
        /// </summary>
        /// <value>
        ///     The value.
        /// </value>
        [DependsOn(nameof(IBlendAssay.BlendRatio))]
        public double? BlendRatio
        {
            get => BlendAssay.BlendRatio;
            set
            {
                // Only a real change goes to the server, so re-entering the same ratio neither
                // registers an error handler nor sends a request.
                if (BlendAssay.BlendRatio != value)
                {
                    // A cleared field is sent as 1.0, not null. For example, blanking the ratio
                    // stores 1.0 on the server.
                    var val = value == null ? 1.0 : value;
                    // Each ratio update gets a fresh request key; the server error for that key is
                    // shown on the BlendRatio field.
                    BlendAssay.UpdateValueOnServer(nameof(BlendRatio), val, RegisterErrorMessageHandler(nameof(BlendRatio)));
                }
            }
        }

        /// <summary>
        ///     Variable for passing flag into BlendRatio UI that indicates whether the radio button should be enabled.
        /// </summary>
        /// <value>
        ///     The flag for the radio box enable.
        /// </value>
        public bool CanEnableBlendRatio => BlendAssay.OwnerCollection.Count > 1;

        /// <summary>
        ///     Gets or sets the description text.
        /// </summary>
        /// <value>
        ///     Description.
        /// </value>
        [DependsOn(nameof(ISimObject.Description))]
        public string Description
        {
            get => BlendAssay.Description;
            // Description updates are sent without a request key, so server errors for them are
            // never routed back to this field.
            set => BlendAssay.UpdateValueOnServer(nameof(BlendAssay.Description), value);
        }

        /// <summary>
        ///     Gets the tool tip.
        /// </summary>
        /// <value>
        ///     The tool tip.
        /// </value>
        [DependsOn(nameof(IBlendBaseItem.StatusTooltip))]
        public string ToolTip => BlendAssay.StatusTooltip;

        /// <summary>
        ///     Gets the set assay type command.
        /// </summary>
        /// <value>
        ///     The set assay type command.
        /// </value>
        public System.Windows.Input.ICommand SetAssayTypeCommand { get; }

        /// <summary>
        ///     Gets the menu of blend assay types which are not currently used
        /// </summary>
        /// <value>
        ///     The set assay type menu.
        /// </value>
        public IEnumerable<MenuItemViewModel> AssayTypesMenu => AssayHelper.GetAssayTypesMenu(BlendAssay.Owner, ClientDataModel, SetAssayTypeCommand);

        #endregion

        #region Protected Methods

        /// <summary>
        ///     Datamodel sibling object for sequencing.
        /// </summary>
        /// <value>
        ///     Object that implements ISequencible.
        /// </value>
        public override ISequencible SequenceIdObject => BlendAssay;

        #endregion

        #region IDataErrorInfo Implementation

        /// <summary>
        ///     Gets the <see cref="System.String" /> with the specified column name.
        /// </summary>
        /// <example>
        ///     Validation rules can be applied to view model using this method.
        /// </example>
        /// <value>
        ///     The <see cref="System.String" />.
        /// </value>
        /// <param name="columnName">
        ///     Name of the column.
        /// </param>
        /// <returns>
        ///     Empty string if no error; error text otherwise.
        /// </returns>
        public override string this[string columnName] => columnName switch
        {
            nameof(BlendRatio) => Error,
            _ => null
        };

        #endregion

        #region Methods

        /// <summary>
        ///     Events handler for BlendAssayPropertyChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The property change event parameters.</param>
        private void BlendAssayPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forward data model notifications to the wrapper properties and methods whose
            // DependsOn attributes name the changed property.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        ///     Events handler for CollectionChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The collection changed event parameters.</param>
        private void BlendAssaysCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The ratio is editable only while the owner holds more than one assay, so every add
            // or remove must refresh this flag.
            OnPropertyChanged(nameof(CanEnableBlendRatio));
        }

        /// <summary>
        ///     Wires up all events to the data model.
        /// </summary>
        /// <param name="blendAssay">The block assay data model that is being wrapped.</param>
        private void Initialize(IBlendAssay blendAssay)
        {
            BlendAssay.PropertyChanged += BlendAssayPropertyChanged;
            BlendAssay.OwnerCollection.CollectionChanged += BlendAssaysCollectionChanged;
            // Raised once at startup so a view bound before any collection change still gets the
            // current enable state.
            OnPropertyChanged(nameof(CanEnableBlendRatio));
        }

        #endregion

        #region Command Logic

        /// <summary>
        ///     Executes the set assay.
        /// </summary>
        /// <param name="value">The value.</param>
        private void ExecuteSetAssay(string value)
        {
            // The assay type is changed on the server only; AssayType updates when the server
            // raises AssayTypeStr.
            BlendAssay.UpdateValueOnServer(nameof(BlendAssay.AssayTypeStr), value);
        }

        /// <summary>
        ///     Datas the access error message received.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="message">The error message of the data access.</param>
        protected void DataAccessErrorMessageReceived(string key, string message)
        {
            // Detach this from the datamodel.
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            // Only an error whose key matches the pending request is shown; errors for other
            // objects, or blank messages, are ignored.
            if (!string.IsNullOrWhiteSpace(message) && LastPropertyUpdateRequest != null && string.Equals(LastPropertyUpdateRequest.Value.Guid, key, StringComparison.OrdinalIgnoreCase))
            {
                // Error is set only for the duration of the notification below, so the indexer
                // reports it while the binding re-reads.
                Error = message;
                // Special Case BlendRatio.
                if (LastPropertyUpdateRequest.Value.Name == nameof(BlendRatio))
                {
                    // Raising BlendRatio makes the binding re-validate through the indexer, which
                    // returns Error for this field.
                    OnPropertyChanged(nameof(BlendRatio));
                }
            }

            // Error and the pending request are always cleared, so each error is reported once and
            // later errors with other keys are dropped.
            Error = null;
            LastPropertyUpdateRequest = null;
        }

        /// <summary>
        ///     Registers the error message handler.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns></returns>
        private string RegisterErrorMessageHandler(string propertyName)
        {
            // A new key per request means a late error for an earlier request no longer matches
            // and is ignored.
            LastPropertyUpdateRequest = new ValueTuple<string, string>(propertyName, Guid.NewGuid().ToString());
            // The handler unsubscribes itself on the first error message of any key, so only that
            // one message is checked against the request.
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived += DataAccessErrorMessageReceived;

            // Always non-null at this point, since the tuple was just assigned.
            return LastPropertyUpdateRequest?.Guid;
        }

        /// <summary>
        /// Unhooks from the data model and owner collection; without this the assay and collection
        /// keep this view model alive.
        /// </summary>
        public override void CleanUp()
        {
            BlendAssay.PropertyChanged -= BlendAssayPropertyChanged;
            BlendAssay.OwnerCollection.CollectionChanged -= BlendAssaysCollectionChanged;
            ClientDataModel.ClientDataAccess.ErrorMessageReceived -= DataAccessErrorMessageReceived;
            // Base clean-up runs last, after this type's own handlers are detached.
            base.CleanUp();
        }

        #endregion

        #region Variables

        #region Static Variables

        /// <summary>
        ///     Property Changed event mapping.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        /// <summary>
        ///     Method Invoked event mapping.
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        #endregion

        #endregion
    }
}
