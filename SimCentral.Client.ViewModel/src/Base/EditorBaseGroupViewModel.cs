namespace SimCentral.Client.ViewModel.Base
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.ComponentModel;
   using System.Linq;
   using System.Reflection;
   using System.Windows.Data;
   using Ixvoto.Utilities.NotificationObjects;
   using SimCentral.Client.DataServices.Interfaces;

   /// <summary>
   /// Model change notifications are routed through the DependsOn mappings instead of being
   /// forwarded wholesale.
   /// </summary>
   public class EditorBaseGroupViewModel : DataModelViewModelBase
   {
      #region Static Fields
      /// <summary>
      /// Allows the view model to define the notifications it needs to react to. 
      /// </summary>
      /// <remarks>
      /// For this to work, view-model properties which depend on model properties need to be annotated
      /// with a DependsOnAttribute attribute, which defines the set of model properties the view-model
      /// property depends on.
      /// 
      /// The PropertiesMapping dictionary that is defined here is essentially a different representation
      /// of this property-to-property dependency information contained in the DependsOnAttribute attributes.
      /// </remarks>
      private static readonly Dictionary<string, List<string>> PropertiesMapping;

      /// <summary>
      /// Allows the view model to define methods that should be called when certain notifications occur.
      /// </summary>
      /// <remarks>
      /// For this to work, view-model methods that need to be called when model notifications occur need
      /// to be annotated with a DependsOnAttribute attribute, which defines the set of model properties
      /// causing the method to be called.
      /// 
      /// The MethodsMapping dictionary that is defined here is essentially a different representation
      /// of this method-to-property dependency information contained in the DependsOnAttribute attributes.
      /// </remarks>
      private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;
      #endregion

      #region Fields
      /// <summary>
      /// The IGroup instance with which this object is associated.
      /// </summary>
      private readonly IGroup group;
      private readonly string uniqueId;
      private ObservableCollection<EditorBaseVariableViewModel> modelEditorVariableVms;
      private ObservableCollection<EditorBaseParameterViewModel> modelEditorParameterVms;
      #endregion

      #region Constructors
      /// <summary>
      /// Mappings are built once per type by reflection over DependsOn attributes and shared by all
      /// instances.
      /// </summary>
      static EditorBaseGroupViewModel()
      {
         PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<EditorBaseGroupViewModel>();
         MethodsMapping = NotificationObjectMapper.GetMethodsMapping<EditorBaseGroupViewModel>();
      }

      /// <summary>
      /// The list must contain exactly one CollectionContainer holding a variable view-model
      /// collection and exactly one holding a parameter one, otherwise Single throws.
      /// </summary>
      public EditorBaseGroupViewModel(IGroup group, IClientDataModel clientDataModel, IList modelEditorObjectCollections)
         : base(clientDataModel)
      {
         this.uniqueId = Guid.NewGuid().ToString();
         this.group = group;
         this.ExtractViewModelsFromCompositeCollection(modelEditorObjectCollections);
         this.AddGroupTemplateListeners();
      }

      private void ExtractViewModelsFromCompositeCollection(IList modelEditorObjectCollections)
      {
         // Stores the same collection instances, so later additions or removals are seen when
         // RefreshGroupInVariablesAndParameters runs.
         this.modelEditorVariableVms = modelEditorObjectCollections.OfType<CollectionContainer>().Select((a) => a.Collection).OfType<ObservableCollection<EditorBaseVariableViewModel>>().Single();
         this.modelEditorParameterVms = modelEditorObjectCollections.OfType<CollectionContainer>().Select((a) => a.Collection).OfType<ObservableCollection<EditorBaseParameterViewModel>>().Single();
      }

      /// <summary>
      /// Runs when the group Name changes, so variables and parameters re-read their Groups and
      /// show the new name.
      /// </summary>
      [DependsOn("Name")]
      public void RefreshGroupInVariablesAndParameters()
      {
         foreach (EditorBaseVariableViewModel variableViewModel in this.modelEditorVariableVms)
         {
            variableViewModel.OnPropertyChanged("Groups");
         }

         foreach (EditorBaseParameterViewModel parameterViewModel in this.modelEditorParameterVms)
         {
            parameterViewModel.OnPropertyChanged("Groups");
         }
      }
      #endregion

      #region Properties
      /// <summary>
      /// Gets the group wrapped by this object.
      /// </summary>
      public IGroup Group
      {
         get
         {
            return this.group;
         }
      }

      /// <summary>
      /// Gets an object for which this object acts as a secondary identity (for sequencing purposes).
      /// </summary>
      /// <remarks>
      /// This method allows view models to participate in the setting of sequence numbers for Repositories that contain model objects.
      /// 
      /// For example, when creating a new child variable, we create a child variable view model before we create a model variable.
      /// The model variable, however, is assigned an ID by the server, which is greater than any ID the server knows about.
      /// Correspondingly, we need to set the sequence number of the model variable to be greater than all existing model variable
      /// sequence numbers.
      /// </remarks>
      /// <returns>A sequenceable object or null if the ViewModel does not a model object.</returns>
      public override ISequencible SequenceIdObject
      {
         get
         {
            return this.group;
         }
      }

      /// <summary>
      /// A unique identifier that can be used by ListView Infragistics control.
      /// </summary>
      public string UniqueId
      {
         get
         {
            return this.uniqueId;
         }
      }

      [DependsOn("Name")]
      public string Name
      {
         get
         {
            return this.group.Name;
         }

         // Name is assigned locally, while IsExpandedByDefault and Description are only sent to
         // the server and wait for its notification.
         set
         {
            if (this.group.Name != value)
            {
               this.group.Name = value;
            }
         }
      }      

      [DependsOn("IsExpandedByDefault")]
      public bool IsExpandedByDefault
      {
         get
         {
            return this.group.IsExpandedByDefault;
         }

         set
         {
            if (this.group.IsExpandedByDefault != value)
            {
               this.group.UpdateValueOnServer("IsExpandedByDefault", value);
            }
         }
      }

      [DependsOn("Description")]
      public string Description
      {
         get
         {
            return this.group.Description;
         }

         set
         {
            if (this.group.Description != value)
            {
               this.group.UpdateValueOnServer("Description", value);
            }
         }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Add PropertyChange notifcation for ownerGroup.
      /// </summary>
      public void AddGroupTemplateListeners()
      {
         // Each call adds another subscription; pair it with RemoveGroupTemplateListeners so the
         // group does not hold this view model and raise duplicate notifications.
         this.group.PropertyChanged += this.GroupPropertyChanged;
      }

      public void RemoveGroupTemplateListeners()
      {
         this.group.PropertyChanged -= this.GroupPropertyChanged;
      }

      /// <summary>
      /// Defines the method to be called when the source objects property had changed
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="args">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void GroupPropertyChanged(object sender, PropertyChangedEventArgs args)
      {
         // Properties are notified before mapped methods run, so the view model's own Name has
         // updated before the variable and parameter refresh.
         this.MappedPropertyChanged(PropertiesMapping, args);
         this.MappedMethodInvoke(MethodsMapping, args);
      }
      #endregion
   }
}
