using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.FluidEditor.Blends
{
    /// <summary>
    ///     Wrapper view model for IBlend.  Gives ability for client code to modify properties through the server and also
    ///     respond to server changes.
    /// </summary>
    public class BlendConfigurationViewModel : DataModelViewModelBase
    {
        /// <summary>
        ///     Static constructor for BlendViewModel.
        /// </summary>
        static BlendConfigurationViewModel()
        {
            // Built once per type from DependsOn attributes and shared by every instance.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<BlendConfigurationViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<BlendConfigurationViewModel>();
        }

        /// <summary>
        ///     Gets the underlying SimCentral IBlend.
        /// </summary>
        /// <value>
        ///     The Blend.
        /// </value>
        public IBlend Blend { get; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="BlendConfigurationViewModel" /> class.
        /// </summary>
        /// <param name="blend">Client-side Datamodel object.</param>
        /// <param name="clientDataModel">a reference to the master DataModel.</param>
        public BlendConfigurationViewModel(IBlend blend, IClientDataModel clientDataModel) : base(clientDataModel)
        {
            // Blend must be set before Initialize, which subscribes through it.
            Blend = blend;
            // Created before Initialize so CutSetTypesMenu can return it as soon as a notification
            // fires.
            SetCutSetTypeCommand = new DelegateCommand<string>(ExecuteSetCutSet);
            Initialize();
        }

        /// <summary>
        ///     Wires up all events to the data model.
        /// </summary>
        void Initialize()
        {
            Blend.PropertyChanged += BlendPropertyChanged;
            // Blend basis is editable only with more than one assay, so the flag is refreshed on
            // every collection change.
            Blend.BlendAssays.CollectionChanged += BlendAssaysCollectionChanged;
            // Raised once at startup so the initial enable state reaches the view.
            OnPropertyChanged(nameof(CanEnableBlendBasis));
        }

        /// <summary>
        ///     Events handler for CollectionChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The collection changed event parameters.</param>
        private void BlendAssaysCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged(nameof(CanEnableBlendBasis));
        }

        #region Properties

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        [DependsOn(nameof(IContainerObject.Name))]
        public string Name
        {
            get => Blend.Name;
            // Name is assigned directly on the data object rather than through UpdateValueOnServer
            // like the other editable fields.
            set => Blend.Name = value;
        }

        /// <summary>
        ///     If there is a general data access error for the object sets tot true, false otherwise
        /// </summary>
        /// <value>
        ///     Set to True if data access error has occurred, otherwise False
        /// </value>
        [DependsOn(nameof(IBlendBaseItem.Status))]
        public bool IsError => !Blend.Status;

        /// <summary>
        ///     Gets the cut set type.
        /// </summary>
        /// <value>
        ///     The type of the cut set.
        /// </value>
        [DependsOn(nameof(IBlend.CutSetTypeStr))]
        public string CutSetType => Blend.CutSetTypeStr;

        /// <summary>
        ///     Gets and sets the blend name-prefix.
        /// </summary>
        /// <value>
        ///     Set to true if blend has selected prefix and false if not.
        /// </value>
        [DependsOn(nameof(IBlend.Prefix))]
        public string Prefix => Blend.Prefix;

        /// <summary>
        ///     Gets or sets the blend basis.
        /// </summary>
        /// <value>
        ///     The blend basis.
        /// </value>
        [DependsOn(nameof(IBlend.BlendBasis))]
        public string BlendBasis
        {
            get => Blend.BlendBasis;
            // The basis is changed on the server only; the getter shows the new value once the
            // server raises BlendBasis.
            set => Blend.UpdateValueOnServer(nameof(Blend.BlendBasis), value);
        }

        /// <summary>
        ///     Variable for passing flag into BlendBasis UI that indicates whether the radio button should be enabled.
        /// </summary>
        /// <value>
        ///     The flag for the radio box enable.
        /// </value>
        public bool CanEnableBlendBasis => Blend.BlendAssays.Count > 1;

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        [DependsOn(nameof(ISimObject.Description))]
        public string Description
        {
            get => Blend.Description;
            // Sent without a request key, so server errors for it do not come back to this field.
            set => Blend.UpdateValueOnServer(nameof(Blend.Description), value);
        }

        /// <summary>
        ///     Sets the content of the ToolTip based upon the Status of the data object.
        /// </summary>
        [DependsOn(nameof(IBlendBaseItem.StatusTooltip))]
        public string ToolTip => Blend.StatusTooltip;

        /// <summary>
        ///     Gets menu items for all of the cut set types allowed by the parent fluid.
        /// </summary>
        /// <value>
        ///     The cut set types menu.
        /// </value>
        public IEnumerable<MenuItemViewModel> CutSetTypesMenu => CutSetHelper.GetCutSetTypesMenu(Blend.Owner, ClientDataModel, SetCutSetTypeCommand);

        /// <summary>
        ///     Gets the set cut set type command.
        /// </summary>
        /// <value>
        ///     The set cut set type command.
        /// </value>
        public System.Windows.Input.ICommand SetCutSetTypeCommand { get; }

        /// <summary>
        ///     Gets the basis options.
        /// </summary>
        /// <value>
        ///     The basis options.
        /// </value>
        public IEnumerable<string> BasisOptions => new[] { "Volume", "Weight" };

        #endregion

        #region Methods

        /// <summary>
        ///     Events handler for IBlend PropertyChanged.
        /// </summary>
        /// <param name="sender">Who is sending the event.</param>
        /// <param name="e">The property change event parameters.</param>
        private void BlendPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forward data model notifications to the properties and methods that name the changed
            // property in DependsOn.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        ///     Executes the set cut set.
        /// </summary>
        /// <param name="value">The value.</param>
        private void ExecuteSetCutSet(string value)
        {
            // The cut set type is changed on the server only; CutSetType updates when the server
            // raises CutSetTypeStr.
            Blend.UpdateValueOnServer(nameof(Blend.CutSetTypeStr), value);
        }

        /// <summary>
        /// Detaches both handlers so the blend and its assay collection no longer hold this view
        /// model.
        /// </summary>
        public override void CleanUp()
        {
            Blend.PropertyChanged -= BlendPropertyChanged;
            Blend.BlendAssays.CollectionChanged -= BlendAssaysCollectionChanged;
            // Base clean-up runs after this type's own handlers are detached.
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
