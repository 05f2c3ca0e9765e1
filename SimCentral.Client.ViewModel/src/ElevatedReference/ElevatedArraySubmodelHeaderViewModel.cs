namespace SimCentral.Client.ViewModel.ElevatedReference
{
   using Ixvoto.Utilities.NotificationObjects;
   using Ixvoto.Utilities.ViewModel;
   using Math = System.Math;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Reflection;
   using DataServices.DataModel;
   using DataServices.Interfaces;
   using Shared.Interfaces;

   // <summary>
   // View model for any array element that the user wants to add to the data table
   // </summary>
   public class ElevatedArraySubmodelHeaderViewModel : IxvotoViewModelBase, IGridDataItem, IGroupable
   {
      // <summary>
      // The elevated Reference that this IGridDataItem is based on
      // </summary>
      private readonly IElevatedReference elevatedReference;
      private readonly IReferenceObject referenceObject;
      // <summary>
      // The mapping dictionary to be used when a property changes.
      // </summary>
      private static readonly Dictionary<string, List<string>> PropertiesMapping;

      // <summary>
      // The method mapping dictionary to be used when a property changes.
      // </summary>
      private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

      // <summary>
      // The mapping dictionary to be used when generating the calculated properties.
      // </summary>
      public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping;

      // <summary>
      // The method mapping dictionary to be used when generating the calculated properties.
      // </summary>
      public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping;

      // <summary>
      // Initializes static members of the <see cref="ElevatedArraySubmodelHeaderViewModel"/> class.
      // </summary>
      static ElevatedArraySubmodelHeaderViewModel()
      {
         // The mappings are built once per type through reflection and shared by all instances.
         PropertiesMapping = NotificationObjectMapper
             .GetPropertiesMapping<ElevatedArraySubmodelHeaderViewModel>();

         MethodsMapping = NotificationObjectMapper
             .GetMethodsMapping<ElevatedArraySubmodelHeaderViewModel>();

         CalculatedPropertiesMapping = NotificationObjectMapper
             .GetCalculatedPropertiesMapping<ElevatedArraySubmodelHeaderViewModel>();

         CalculatedMethodsMapping = NotificationObjectMapper
             .GetCalculatedMethodsMapping<ElevatedArraySubmodelHeaderViewModel>();
      }

      // <summary>
      // Initializes a new instance of the <see cref="ElevatedArraySubmodelHeaderViewModel"/> class.
      // </summary>
      // <param name="elevatedReference">The elevated Reference that this IGridDataItem is based on.</param>
      public ElevatedArraySubmodelHeaderViewModel(IElevatedReference elevatedReference)
      {
         this.elevatedReference = elevatedReference;
         this.referenceObject = elevatedReference.ReferenceObject;
         // Sequence ids that place this header in the grid grouping, with the group at 3 and the
         // element first at 0.
         this.GroupSequenceId = 3;
         this.ElementSequenceId = 0;
         // Subscriptions stay until CleanUp or UnRegisterEvents is called.
         this.InitializePropertyChanged();
      }

      // <summary>
      // Clean up when selection is changed
      // </summary>
      public override void CleanUp() => UnRegisterEvents();

      public void UnRegisterEvents()
      {
         // Removes exactly the three handlers attached by InitializePropertyChanged.
         this.elevatedReference.Sim.PropertyChanged -= this.SimPropertyChanged;
         this.referenceObject.PropertyChanged -= this.GenericModelPropertyChanged;
         this.elevatedReference.PropertyChanged -= this.GenericModelPropertyChanged;
      }

      // <summary>
      // Initializes the property changed.
      // </summary>
      private void InitializePropertyChanged()
      {
         this.elevatedReference.PropertyChanged += this.GenericModelPropertyChanged;
         this.referenceObject.PropertyChanged += this.GenericModelPropertyChanged;
         this.elevatedReference.Sim.PropertyChanged += this.SimPropertyChanged;
      }

      private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // A display unit change on the simulation is forwarded through the reference object so
         // dependent properties refresh.
         if (e.PropertyName == "ServerObjectDisplayUnits")
         {
            this.referenceObject.OnPropertyChanged("ServerObjectDisplayUnits");
         }
      }

      // <summary>
      // Called when [generic model property changed].
      // </summary>
      // <param name="sender">The sender.</param>
      // <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
      {
         // Raises notifications for the properties and methods that depend, by attribute, on the
         // changed source property.
         this.MappedPropertyChanged(PropertiesMapping, args);
         this.MappedMethodInvoke(MethodsMapping, args);
      }

      protected override void CalculatedFrom(string propertyName)
          => base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);

      /// <summary>
      /// Gets or sets field indicates when group item is expanded
      /// </summary>
      public bool IsExpanded { get; set; }

      /// <summary>
      /// Gets the sequence ID defined on server
      /// </summary>
      [DependsOn(nameof(IElevatedReference.SequenceId))]
      public override int SequenceId => this.elevatedReference.SequenceId;

      // <summary>
      /// Gets the description of eleveatedObject.
      /// </summary>
      [DependsOn(nameof(IReferenceObject.Description))]
      public string Description
      {
         // Null when the reference has no reference object.
         get => this.elevatedReference.ReferenceObject?.Description;
      }

      // <summary>
      // Gets or sets the Unit details of Value of ElevatedObject
      // </summary>
      public string DisplayUnits { get; set; }

      // <summary>
      // Summary values and last saved values
      // </summary>
      public string Value { get; set; }

      // <summary>
      // Gets or sets a value indicating whether this <see cref="ElevatedArraySubmodelHeaderViewModel"/> is fixed.
      // </summary>
      public bool Fixed { get; set; }

      /// <summary>
      /// Headers are display-only: never editable, no unit editing, white badge and no tooltip.
      /// </summary>
      public bool IsReadOnly => true;
      public BadgeColor BadgeColor => BadgeColor.White;
      public bool AllowUomEdit => false;
      public string BadgeTooltip => null;
      public bool IsParameterEnumerationType => false;

      public int GroupSequenceId { get;  set; }

      public bool IsChangeRequired => false;

      public bool IsFavorite { get; set; }

      /// <summary>
      /// Array submodel headers are never scalar.
      /// </summary>
      public static bool IsScalar => false;

      public IModelElement AssociatedModelElement => this.elevatedReference;

      // <summary>
      /// Gets the parameter name defined on server
      /// </summary>
      [DependsOn(nameof(IElevatedReference.ArraySubmodelGroupName))]
      public string Name => this.elevatedReference.ArraySubmodelGroupName;

      /// <summary>
      /// Gets the full name of the parameter that show on the visual tree
      /// </summary>
      [CalculatedUsing(nameof(Name))]
      public string FullName => Name;

      /// <summary>
      /// Gets a value indicating whether gets this parameter type supports elevation
      /// </summary>
      public bool HasChildElements => true;

      /// <summary>
      /// Fixed at 0 by the constructor.
      /// </summary>
      public int ElementSequenceId { get; }

      [DependsOn(nameof(IGroupable.ModelGroupSequenceId))]
      public int ModelGroupSequenceId => this.elevatedReference.ModelGroupSequenceId;
      [DependsOn(nameof(IGroupable.ModelGroupDescription))]
      public string ModelGroupDescription => this.elevatedReference.ModelGroupDescription;
      [DependsOn(nameof(IGroupable.GroupIsExpandedByDefault))]
      public bool GroupIsExpandedByDefault => this.elevatedReference.GroupIsExpandedByDefault;
      [DependsOn(nameof(IGroupable.Group))]
      public string Group => this.elevatedReference.Group;
   }
}
