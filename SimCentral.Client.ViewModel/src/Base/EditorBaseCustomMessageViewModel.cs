/*
 * Wraps one custom message for the model editor. Getters read straight from the message. Name is
 * assigned directly, while Description, ConditionName, Severity, Test and Message send their new
 * values through UpdateValueOnServer instead of assigning them. Property-changed events from the
 * message are relayed as this view model's own, and Tooltip is also raised as ToolTip. The
 * constructor attaches the listener and RemoveCustomMessageTemplateListeners detaches it.
 */
namespace SimCentral.Client.ViewModel.Base
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Linq;
   using SimCentral.Client.DataServices.DataModel.Abstract;
   using SimCentral.Client.DataServices.Interfaces;
   using ViewModel.ModelEditor;

   public class EditorBaseCustomMessageViewModel : ModelEditorBaseViewModel
   {
      #region Fields
      private readonly ICustomMessage customMessage;
      /// <summary>
      /// Copied once in the constructor, so later changes to the message's choices do not reach
      /// SeverityChoices.
      /// </summary>
      private readonly string severityChoices;
      private readonly string uniqueId;
      #endregion

      #region Constructors
      /// <summary>
      /// The base call reads customMsg.Owner, so a null customMsg throws before any field is set.
      /// </summary>
      public EditorBaseCustomMessageViewModel(ICustomMessage customMsg, IClientDataModel clientDataModel)
         : base(customMsg.Owner, clientDataModel)
      {
         // A new id is made for each view model, so two view models over the same message get
         // different ids.
         this.uniqueId = Guid.NewGuid().ToString();
         this.severityChoices = customMsg.SeverityChoices;
         this.customMessage = customMsg;
         this.AddCustomMessageTemplateListeners();
      }
      #endregion

      #region Properties
      /// <summary>
      /// Gets the custom message wrapped by this object.
      /// </summary>
      public ICustomMessage CustomMessage
      {
         get
         {
            return this.customMessage;
         }
      }

      public override ISimObject RelatedSimObject
      {
         get
         {
            return this.customMessage;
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

      public string Name
      {
         get
         {
            return this.customMessage.Name;
         }

         set
         {
            if (this.customMessage.Name != value)
            {
               this.customMessage.Name = value;
            }
         }
      }

      public string Description
      {
         get
         {
            return this.customMessage.Description;
         }

         set
         {
            if (this.customMessage.Description != value)
            {
               // Only the server update is requested; unlike Name, the local value is not assigned
               // here.
               this.customMessage.UpdateValueOnServer("Description", value);
            }
         }
      }

      public string ConditionName
      {
         get
         {
            // A null ConditionName is replaced with an empty string on the message itself, so this
            // getter never returns null.
            return this.customMessage.ConditionName ?? (this.customMessage.ConditionName = string.Empty);
         }

         set
         {
            if (this.customMessage.ConditionName != value)
            {
               this.customMessage.UpdateValueOnServer("ConditionName", value);
            }
         }
      }

      public bool HasError
      {
         get
         {
            return this.customMessage.HasError;
         }
      }

      public string ToolTip
      {
         get
         {
            return this.customMessage.Tooltip;
         }
      }

      public string Severity
      {
         get
         {
            return this.customMessage.Severity ?? (this.customMessage.Severity = string.Empty);
         }

         set
         {
            // A null value is ignored, so clearing the selection sends no update.
            if (this.customMessage.Severity != value && value != null)
            {
               this.customMessage.UpdateValueOnServer("Severity", value);
            }
         }
      }

      public List<string> SeverityChoices
      {
         get
         {
            // A new list is built on every read, so callers may change it without affecting the
            // stored choices.
            var list = new List<string>();

            if (!string.IsNullOrEmpty(this.severityChoices))
            {
               // Only the outer whitespace is trimmed. For example, " High,Low " gives ["High",
               // "Low"], but "High, Low" gives ["High", " Low"].
               list.AddRange(this.severityChoices.Trim().Split(',').ToList());
            }

            return list;
         }
      }

      public string Test
      {
         get
         {
            // Test is the message's Expression under another name, and its setter sends the update
            // under "Expression".
            return this.customMessage.Expression ?? (this.customMessage.Expression = string.Empty);
         }

         set
         {
            if (this.customMessage.Expression != value)
            {
               this.customMessage.UpdateValueOnServer("Expression", value);
            }
         }
      }

      public string Message
      {
         get
         {
            return this.customMessage.Message ?? (this.customMessage.Message = string.Empty);
         }

         set
         {
            if (this.customMessage.Message != value)
            {
               this.customMessage.UpdateValueOnServer("Message", value);
            }
         }
      }
      #endregion

      #region ISequencible Support
      public override ISequencible SequenceIdObject
      {
         get
         {
            return this.customMessage;
         }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Calling this again without removing first subscribes the handler twice, so every change
      /// would then be relayed twice.
      /// </summary>
      public void AddCustomMessageTemplateListeners()
      {
         this.customMessage.PropertyChanged += this.CustomMessagePropertyChanged;
      }

      public void RemoveCustomMessageTemplateListeners()
      {
         this.customMessage.PropertyChanged -= this.CustomMessagePropertyChanged;
      }

      /// <summary>
      /// Handles changes to an instance of CustomMessage.
      /// </summary>
      /// <param name="sender">The source of the event.</param>
      /// <param name="e">The event arguments.</param>
      private void CustomMessagePropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // The event is passed on unchanged first, so bindings to properties with matching names
         // update directly.
         this.OnPropertyChanged(e);

         // The model's Tooltip is also raised under the view-model name ToolTip; the model raises
         // Test itself for Expression.
         if (e.PropertyName == "Tooltip")
         {
            this.OnPropertyChanged(new PropertyChangedEventArgs("ToolTip"));
         }
      }
      #endregion
   }
}
