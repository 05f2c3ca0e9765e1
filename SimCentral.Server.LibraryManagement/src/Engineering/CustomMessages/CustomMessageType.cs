using System.Collections.Generic;

using Ixvoto.Utilities.Resources;

using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.CustomMessages
{
    /// <summary>
    /// A condition template that raises a custom message with a severity.
    /// </summary>
    public class CustomMessageType : ConditionTemplate, ICustomMessageType
    {
        private string severity;
        private string message;
        /// <summary>
        /// A new message starts with an empty expression and the default severity; the message text
        /// stays null until set, so validation reports it as missing.
        /// </summary>
        public CustomMessageType(ISimObject owner, string name)
            : base(owner, name, ItemTypes.CustomMessage)
        {
            Expression = string.Empty;
            this.severity = StringResources.CustomMessageSeverityDefault;
        }

        /// <summary>
        /// Constructor to create a custom message from another one. The name stays the same.
        /// </summary>
        /// <param name="owner">owner of the condition</param>
        /// <param name="insertedCustomMessage">the custom message to copy</param>
        public CustomMessageType(ISimObject owner, CustomMessageType insertedCustomMessage)
            : this(owner, insertedCustomMessage.Name)
        {
            // Expression is assigned before Message, so the validation it triggers sees no message
            // yet; the Message assignment below validates again with the copied text.
            this.Expression = insertedCustomMessage.Expression;
            this.Severity = insertedCustomMessage.Severity;
            this.Message = insertedCustomMessage.Message;
            this.Description = insertedCustomMessage.Description;
            this.ConditionName = insertedCustomMessage.ConditionName;
            // The copy keeps the source's SequenceId, so both messages share the same position in
            // ordering.
            this.SequenceId = insertedCustomMessage.SequenceId;
        }

        /// <summary>
        /// Propagates the deletion of this message to the owning model.
        /// </summary>
        public override void PreDelete()
        {
            // Assistant for changes propagation.
            ILmModelBase owner = (ILmModelBase)Owner;
            // Only an owner that needs propagation recompiles and tells its instances about the
            // deletion; otherwise deleting has no side effect here.
            if (owner.NeedPropagation)
            {
                // We are in a class. (Class model, class library variants). Compile this item only, causes propagation to instances later.
                owner.CompileAndValidateForTypePropagation();

                // Update what each instance referenced to
                owner.UpdateReference(SimulationReferenceSupport.PropagationReason.DeletedFromModel, SimulationReferenceSupport.PropagationTarget.CustomMessage, ObjectId);
            }
        }

        /// <summary>
        /// Gets the string to form the MissingSimObjectsErrorMessage.
        /// </summary>
        /// <param name="vectorParameters"> The theVectorParameters. </param>
        /// <param name="condition"> The condition. </param>
        /// <returns> The missing SimObject error string that is appended on the existing error message. </returns>
        public override string GetMissingSimObjectsErrorMessage(IReadOnlyCollection<string> vectorParameters, ISimObject condition)
        {
            bool isExpression = true;
            // The expression flag is always true here, so the shared validator treats this item as
            // an expression rather than a plain condition.
            return ConditionExpressionValidator.GetMissingSimObjectsErrorMessage(vectorParameters, this, isExpression, out argumentList);
        }

        /// <summary>
        /// Copies to new.
        /// </summary>
        /// <param name="parent"> Copy constructor. </param>
        /// <param name="newName"> The new name. </param>
        /// <returns> A new custom message type initialized with the contents of this instance. </returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // Unlike the copy constructor, this copy takes a new name and parent, while severity,
            // message and sequence are carried over.
            CustomMessageType newItem = new CustomMessageType(parent, newName)
            {
                Expression = this.Expression,
                Severity = this.Severity,
                Message = this.Message,
                Description = this.Description,
                ConditionName = this.ConditionName,
                SequenceId = this.SequenceId
            };

            return newItem;
        }

        /// <summary>
        /// Applies a Visitor to this object
        /// </summary>
        /// <param name="visitor"> The visitor. </param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            // The cast yields null for a visitor that does not implement ILmSimObjectVisitor, and
            // the call below would then throw.
            VisitCustomMessageType(visitor as ILmSimObjectVisitor);
        }

        public void VisitCustomMessageType(ILmSimObjectVisitor visitor)
        {
            visitor.VisitCustomMessageType(this);
        }

        /// <summary>
        /// Gets a semi-colon- separated list of the chioces for the Severity properties
        /// </summary>
        public static string SeverityChoices
        {
            get
            {
                return StringResources.CustomMessageSeverityOptions;
            }
        }

        /// <summary>
        /// Gets or sets the severity of this error - Error or Warning
        /// </summary>
        public string Severity
        {
            get
            {
                return this.severity;
            }

            set
            {
                // An unchanged value returns early, so assigning the same severity does no work.
                if (this.severity == value)
                {
                    return;
                }

                this.severity = value;
                // Null or empty falls back to the default, so Severity is never left empty after a
                // set.
                if (string.IsNullOrEmpty(this.severity))
                {
                    this.severity = StringResources.CustomMessageSeverityDefault;
                }
            }
        }

        public override string Expression
        {
            get
            {
                return base.Expression;
            }

            set
            {
                base.Expression = value;
                // Every expression change re-runs validation of the message text and referenced
                // condition.
                ValidateCustomMessage();
            }
        }

        private void ValidateCustomMessage()
        {
            // An error raised by something else is left in place; only a missing-message error, or
            // no error, is recalculated here.
            if (this.Error && this.ToolTip != StringResources.MissingMessage)
            {
                return;
            }

            // The error is cleared first so a previously missing message that is now filled in no
            // longer shows as an error.
            SetError(string.Empty);
            if (string.IsNullOrEmpty(this.Message))
            {
                SetError(StringResources.MissingMessage);
                return;
            }

            // A null tooltip means the named condition was found, so no error is set.
            string tooltip = SimObjectExtension.GetConditionMissingTooltip(Owner, ConditionName);
            if (tooltip != null)
            {
                SetError(tooltip);
            }
        }

        public string Message
        {
            get
            {
                return this.message;
            }

            set
            {
                this.message = value;
                // Validation runs even when the value is unchanged, so setting the same text can
                // still clear or raise the missing-message error.
                ValidateCustomMessage();
            }
        }

        #region ICustomMessageType implementation

        /// <summary>
        /// These explicit members expose base-class behaviour through the interface without adding
        /// to the public surface.
        /// </summary>
        string ICustomMessageType.ErrorHistory
        {
            get { return base.ErrorHistory; }
        }

        void ICustomMessageType.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void ICustomMessageType.AddErrorMessage(string message)
        {
            base.AddErrorMessage(message);
        }

        bool ICustomMessageType.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T ICustomMessageType.GetDescendent<T>(string path)
        {
            return base.GetDescendent<T>(path);
        }

        #endregion
    }
}
