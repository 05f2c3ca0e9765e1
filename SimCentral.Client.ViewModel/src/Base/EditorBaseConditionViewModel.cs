namespace SimCentral.Client.ViewModel.Base
{
   using System;
   using System.ComponentModel;
   using SimCentral.Client.DataServices.DataModel.Declarations;
   using SimCentral.Client.DataServices.Interfaces;
   using ViewModel.ModelEditor;

   public class EditorBaseConditionViewModel : ModelEditorBaseViewModel
   {
      #region Fields
      private readonly EditorViewModelBase containerEditor;
      #endregion

      /// <summary>
      /// This overload has no container editor, so a rename never refreshes a containing editor's
      /// condition lists.
      /// </summary>
      public EditorBaseConditionViewModel(ConditionDeclaration conditionDeclaration, IClientDataModel dataModel)
         : base(dataModel)
      {
         this.UniqueId = Guid.NewGuid().ToString();
         this.ConditionDeclaration = conditionDeclaration;
         // Subscribes through the public method so RemoveConditionTemplateListeners can later undo
         // exactly this handler.
         this.AddConditionTemplateListeners();
      }

      public EditorBaseConditionViewModel(ConditionDeclaration conditionDeclaration, EditorViewModelBase containerEditor, IClientDataModel dataModel)
         : base(dataModel)
      {
         this.UniqueId = Guid.NewGuid().ToString();
         this.ConditionDeclaration = conditionDeclaration;
         this.containerEditor = containerEditor;
         // Subscribes directly rather than through AddConditionTemplateListeners; calling that
         // method as well would attach the handler twice and raise every notification twice.
         this.ConditionDeclaration.PropertyChanged += this.ConditionDeclarationPropertyChanged;
      }

      #region Properties
      public string UniqueId { get; }

      public string Name
      {
         get
         {
            return this.ConditionDeclaration.Name;
         }

         // The setter only assigns the model name; any server update depends on the declaration
         // itself.
         set
         {
            if (this.ConditionDeclaration.Name != value)
            {
               this.ConditionDeclaration.Name = value;
            }
         }
      }

      public string Description
      {
         get
         {
            return this.ConditionDeclaration.Description;
         }

         // Unlike Name, the description is written locally and sent to the server on every set,
         // even when unchanged.
         set
         {
            this.ConditionDeclaration.Description = value;
            this.ConditionDeclaration.UpdateValueOnServer("Description", value);
         }
      }

      public bool HasError
      {
         get
         {
            return this.ConditionDeclaration.HasError;
         }
      }

      public string ConditionErrorMessage
      {
         get
         {
            return this.ConditionDeclaration.ConditionErrorMessage;
         }
      }

      /// <summary>
      /// Reads the server form of the expression but writes the GUI form, so a value just set may
      /// not be read back until the declaration updates ServerExpression.
      /// </summary>
      public string Expression
      {
         get
         {
            return this.ConditionDeclaration.ServerExpression;
         }

         set
         {
            this.ConditionDeclaration.GuiExpression = value;
         }
      }

      public ConditionDeclaration ConditionDeclaration { get; }
      #endregion

      #region ISequencible Support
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
            return this.ConditionDeclaration;
         }
      }
      #endregion

      #region Event Handlers
      /// <summary>
      /// Defines the method to be called when the source objects property had changed
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      private void ConditionDeclarationPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // Throws if PropertyName is null, which PropertyChanged allows to mean all properties
         // changed.
         if (e.PropertyName.Equals("RenameConditionsInSimObjects", StringComparison.Ordinal))
         {
            // Null-conditional because the two-argument constructor leaves containerEditor unset.
            this.containerEditor?.RefreshConditionsListOnViewModels();
         }

         // Every declaration change, including the rename signal, is forwarded under the same
         // name; only names matching a property here update bindings.
         this.OnPropertyChanged(e.PropertyName);
      }
      #endregion

      #region Methods
      /// <summary>
      /// Stops listening to property changes of the condition declaration.
      /// </summary>
      public void RemoveConditionTemplateListeners()
      {
         this.ConditionDeclaration.PropertyChanged -= this.ConditionDeclarationPropertyChanged;
      }
      /// <summary>
      /// Starts listening to property changes of the condition declaration.
      /// </summary>
      public void AddConditionTemplateListeners()
      {
         this.ConditionDeclaration.PropertyChanged += this.ConditionDeclarationPropertyChanged;
      }
      #endregion

      public override ISimObject RelatedSimObject
      {
         get
         {
            return this.ConditionDeclaration;
         }
      }
   }
}
