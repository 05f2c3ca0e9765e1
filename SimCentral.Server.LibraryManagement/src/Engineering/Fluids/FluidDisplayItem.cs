using System.Collections.Generic;
using System.Globalization;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    /// <summary>
    /// Display item on a fluid form. Holds a numeric or text value according to the template's
    /// Control type, validates it into ErrorText, follows condition entries for visibility and
    /// combo choices, and publishes the value to the owning FluidType.
    /// </summary>
    public class FluidDisplayItem : SimObject, IFluidDisplayItem
    {
        #region Private members
        private readonly FluidDisplayItemTemplate template;
        private double? currentNumericValue;
        private string currentTextValue;
        /// <summary>
        /// Internal so that condition processing can switch it; it decides whether validation runs
        /// at all, via errorText being non-null.
        /// </summary>
        internal bool badgeNeeded;
        private string errorText;
        /// <summary>
        /// Shown after "required when" in combo error text; empty means no clause.
        /// </summary>
        internal string when;
        /// <summary>
        /// False while a condition has replaced the combo lists, so that base lists are restored
        /// once no condition asks for changes.
        /// </summary>
        private bool comboAtBaseConditions;
        #endregion

        /// <summary>
        /// Constructor, intended to be called by the prototype object created during Type loading.
        /// </summary>
        /// <param name="parent">SimObjectBase object that acts as parent.</param>
        /// <param name="source">Template item that captures initial state from the XML file.</param>
        public FluidDisplayItem(ISimObject parent, FluidDisplayItemTemplate source) : 
            base(parent, source.VarName, ItemTypes.FluidDataValue)
        {
            // Setup template, so that it can be used to reset the current value of the item as needed.
            this.template = source;

            // Set the default values.
            DefaultValue = template.InitialValue;
            // Set before the value setters below, since NumericValue falls back to DefaultValue
            // when given null.
            UomUnit = template.UomUnit;

            // Null out the combo box content
            ComboOptions = null;
            ComboKeys = null;
            ComboValues = null;

            // Establish the default visibility for the item.
            Visibility = FluidDisplayItemConditionVisibilityType.Visible;

            // Initialize condition information to standard values.
            when = string.Empty;
            // The combo lists start as the template's base lists, so no restore is pending.
            comboAtBaseConditions = true;

            // Create variables to hold the value that we really want to intitialize.
            double? initialNumericValue = null;
            string initialTextValue = string.Empty;

            // Setup error messaging
            badgeNeeded = template.BadgeNeeded;
            // Null means "no validation"; an empty string means "validated, no error".
            // SetErrorText and the NumericValue setter act only when this is non-null.
            errorText = (badgeNeeded) ? string.Empty : null;

            // Handle specialized requirements for each control type.
            // Note that a combo box is handled specially, since it needs more work to initialize fully.
            switch (Control)
            {
                case FluidDisplayItemTemplateControlType.DoubleTextBox:
                    initialNumericValue = template.InitialValue;
                    break;

                case FluidDisplayItemTemplateControlType.SingleTextBox:
                    initialTextValue = template.InitialString;
                    break;

                case FluidDisplayItemTemplateControlType.ReadOnlyTextBox:
                    initialTextValue = template.InitialString;
                    break;

                case FluidDisplayItemTemplateControlType.ComboBox:
                    // Fills the combo lists as a side effect, and must do so before TextValue is
                    // set below, because the ComboBox setter looks up the text in ComboOptions.
                    initialTextValue = SetupComboBoxOptions();
                    break;

                case FluidDisplayItemTemplateControlType.ModelType:
                    initialTextValue = template.InitialString;
                    break;

                case FluidDisplayItemTemplateControlType.LibraryBank:
                    initialTextValue = template.InitialString;
                    break;
            }

            // Set current values for display.
            NumericValue = initialNumericValue;
            // Set after NumericValue; for a combo this derives KeyValue and NumericValue again
            // from the matched option.
            TextValue = initialTextValue;
        }

        /// <summary>
        /// Initialize the combo contents based on the contents of the containing template.
        /// </summary>
        private string SetupComboBoxOptions()
        {
            // Initialize combo box information based on the template.
            ComboOptions = template.BaseComboOptions;
            // These are the template's own list instances, not copies, so they are shared with the
            // template and with every item built from it.
            ComboKeys = template.BaseComboKeys;
            ComboValues = template.BaseComboValues;

            // Recognize and handle a default selection
            if (ComboOptions.Count > 0 && ComboOptions[0].StartsWith("Default ", System.StringComparison.Ordinal))
            {
                errorText = null;
                return ComboOptions[0];
            }

            errorText = (badgeNeeded) ? string.Empty : null;

            // Find the initialization entry by looking for a matching key
            if (template.InitialKey != null)
            {
                // The initial selection is matched by key, but the returned value is the option
                // text, since TextValue holds display text.
                var index = FluidDisplayItemTemplate.LocateListEntry(ComboKeys, template.InitialKey);
                if (index >= 0)
                {
                    // Assumes ComboKeys and ComboOptions are index-aligned.
                    return ComboOptions[index];
                }
            }

            // Return an empty string if no entry is located.
            return string.Empty;
        }

        /// <summary>
        /// Constructor, intended to be called by CopyItem(), which is used to create new objects in the actual FluidType object hierarchy.
        /// </summary>
        /// <param name="parent">SimObjectBase object that acts as parent.</param>
        /// <param name="name">Name assigned to this copy.</param>
        /// <param name="source">FluidDisplayItem object that captures the initial state of this item.</param>
        public FluidDisplayItem(ISimObject parent, string name, FluidDisplayItem source) :
            base(parent, name, ItemTypes.FluidDataValue)
        {
            // Set up information that applies to all item types.
            this.template = source.template;
            
            // Set state info based on values from the source parameter.  This  will be
            // most of the normal meta data that defines the item.
            DefaultValue = source.DefaultValue;
            UomUnit = source.UomUnit;
            // Copies share the source's list instances rather than cloning them.
            ComboOptions = source.ComboOptions;
            ComboKeys = source.ComboKeys;
            ComboValues = source.ComboValues;
            Visibility = source.Visibility;

            // Copy the data value from the source object.  This is the actual data that's
            // used to track the user's choice.
            KeyValue = source.KeyValue;    
            NumericValue = source.NumericValue;
            TextValue = source.TextValue;

            // Grab state information about error messaging.
            badgeNeeded = source.badgeNeeded;
            // Copied after the setters above, so the source's error state wins over whatever those
            // setters computed on the way.
            errorText = source.errorText;

            // Grab condition evaluation information.
            when = source.when;
            comboAtBaseConditions = source.comboAtBaseConditions;
        }

        /// <summary>
        /// Section identifier on the form used to present the value of this object.
        /// </summary>
        public string Section
        {
            get { return template.Section; }
        }

        /// <summary>
        /// Identifies how the value of this object will be presented when accessed using a standard CAMS form.
        /// </summary>
        public FluidDisplayItemTemplateControlType Control
        {
            get { return template.Control; }
        }

        /// <summary>
        /// Variable name assigned to this item by the template.
        /// </summary>
        public string VarName
        {
            get { return template.VarName; }
        }


        /// <summary>
        /// Bank displayed for a bank property.
        /// </summary>
        public string Bank
        {
            get { return template.Bank; }
        }

        /// <summary>
        /// Group of this item displayed in containing control
        /// </summary>
        public string Group
        {
            get { return template.Group; }
        }


        /// <summary>
        /// Prompt displayed for this item (if controled by a standard CAMS form)
        /// </summary>
        public string Label
        {
            get { return template.Label; }
        }


        /// <summary>
        /// Indicates if this is indented under the previous item.
        /// </summary>
        public bool Indent
        {
            get { return template.Indent; }
        }


        /// <summary>
        /// Special tooltip prepared for, providing additional guidance on how to
        /// fill/use this item.
        /// </summary>
        public string Tooltip
        {
            get { return template.Tooltip; }
        }


        /// <summary>
        /// Class used to differentiate different UOMs that can be used to provide
        /// a value for this object.
        /// </summary>
        public string UomClass
        {
            get { return template.UomClass; }
        }

        /// <summary>
        /// Unit of Measure that that this model segment uses for its value.
        /// </summary>
        public string UomUnit { get; set; }


        /// <summary>
        /// "Base unit" for this type, which means that this object supports setting
        /// and possibly getting values in other units.
        /// </summary>
        public string BaseUnit
        {
            get { return template.BaseUnit; }
        }


        /// <summary>
        /// Fixed units used for imposing a requirement for user input to be defined in
        /// specific units.  Used only in special circumstances, is not changed by unit selection.
        /// </summary>
        public string FixedUom
        {
            get { return template.FixedUom; }
        }

        /// <summary>
        /// List of text contained in the drop down on combo boxes
        /// </summary>
        public List<string> ComboOptions { get; private set; }

        /// <summary>
        /// List of unique indentifiers for each item in the ComboOptions list.  Currently
        /// only used to record FactoryTalk connection states.
        /// </summary>
        public List<string> ComboKeys { get; private set; }

        /// <summary>
        /// List of values for items in the ComboOptions list when a non-text
        /// value has been assigned.  Items are index matched to the ComboOptions 
        /// list, and can be set to NaN if the list item has no associated
        /// numeric value.
        /// </summary>
        public List<double?> ComboValues { get; private set; }


        /// <summary>
        /// Default value for this item, as defined by the Template from which this
        /// was constructed.
        /// </summary>
        public double? DefaultValue { get; private set; }


        /// <summary>
        /// Current numeric value of this object
        /// </summary>
        public double? NumericValue
        {
            get { return currentNumericValue; }

            set
            {
                // Null falls back to DefaultValue, so the stored value is null only when
                // DefaultValue is null too.
                currentNumericValue = (value.HasValue) ? value : DefaultValue;
                PublishValue();

                if (Control == FluidDisplayItemTemplateControlType.DoubleTextBox && errorText != null)
                {
                    // Tests the incoming value, not the stored one, so setting null reports
                    // "required" even when a default was put in its place.
                    errorText = (value.HasValue) ? string.Empty : string.Format(CultureInfo.InvariantCulture, "A value for '{0}' is required", Label);
                }
                
                // For these control types, any numeric change makes the owning fluid check all of
                // its display items again.
                if(Control == FluidDisplayItemTemplateControlType.IntegerTextBox
                    || Control == FluidDisplayItemTemplateControlType.CheckBox)
                {
                    if(Owner is FluidType lmObj)
                    {
                        lmObj.ValidateDisplayItems();
                    }
                }
            }
        }


        /// <summary>
        /// Current text value of this object
        /// </summary>
        public string TextValue
        {
            get { return currentTextValue; }

            set
            {
                // Stored before the combo handling, because SetKeyAndValue reads ComboOptions
                // against the new text and sets NumericValue, which publishes.
                currentTextValue = value;

                // Handle combo specific validation - there is more than one way for the EO to push the value so we want to re-use this code
                if (Control == FluidDisplayItemTemplateControlType.ComboBox)
                {
                    // Set the Key and Value
                    SetKeyAndValue(value);

                    // As in the numeric case, the owner checks all items again after each combo
                    // change.
                    if(Owner is FluidType lmObj)
                    {
                        lmObj.ValidateDisplayItems();
                    }
                }

                // Most sets something that we want to derive.
                if (Control == FluidDisplayItemTemplateControlType.ModelType && string.IsNullOrEmpty(value))
                {
                    // Guard against receiving a null value - this change is needed to handle proper initialization only
                    currentTextValue = template.InitialString;
                }

                // Combo items publish through the NumericValue setter that SetKeyAndValue calls,
                // so they skip publishing text here to avoid doing it twice.
                if (Control != FluidDisplayItemTemplateControlType.ComboBox)
                {
                    PublishText();
                }

                // Validates the stored value, which may differ from the incoming one after the
                // model-type replacement above.
                SetErrorText(currentTextValue);
            }
        }

        /// <summary>
        /// Publishes the numeric value with KeyValue under the template's Publish name. Does
        /// nothing when no name is set or the owner is not a FluidType.
        /// </summary>
        private void PublishValue()
        {
            if (string.IsNullOrEmpty(template.Publish))
            {
                return;
            }

            if (Owner is FluidType fluidType)
            {
                //if current value is not visible then we shouldnt publish it so publish empty values
                if (Visibility == FluidDisplayItemConditionVisibilityType.Visible)
                    fluidType.Publish(template.Publish, template.Control, NumericValue, KeyValue);
                else
                    fluidType.Publish(template.Publish, template.Control, null, null);

            }
        }

        /// <summary>
        /// Same as PublishValue, but sends TextValue in place of KeyValue.
        /// </summary>
        private void PublishText()
        {

            if (string.IsNullOrEmpty(template.Publish))
            {
                return;
            }

            if (Owner is FluidType fluidType)
            {
                //if current value is not visible then we shouldnt publish it so publish empty values
                if (Visibility == FluidDisplayItemConditionVisibilityType.Visible)
                    fluidType.Publish(template.Publish, template.Control, NumericValue, TextValue);
                else
                    fluidType.Publish(template.Publish, template.Control, null, null);
            }

        }

        /// <summary>
        /// Empty or whitespace text counts as unchanged when the initial string is also blank.
        /// Otherwise the comparison ignores case, so "abc" against "ABC" gives false.
        /// </summary>
        public bool IsTextValueSetByUser
        {
            //true - if TextValue is changed from default value
            get => !(string.IsNullOrWhiteSpace(currentTextValue)?
                string.IsNullOrWhiteSpace(template.InitialString) : 
                string.Equals(currentTextValue, template.InitialString, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Validate whether Associated Model Types exist in the installation library or not
        /// </summary>
        /// <returns></returns>
        public bool ValidateAssociatedModelTypes()
        {
            if (Control == FluidDisplayItemTemplateControlType.ModelType && errorText != null)
            {
                // Returns true only when the error text changed, so callers can tell whether a
                // refresh is needed.
                var previous = errorText;
                errorText = SetModelErrorText(TextValue);
                return previous != errorText;
            }
            return false;
        }

        private void SetErrorText(string value)
        {
            // A null errorText means this item is not validated.
            if (errorText != null)
            {
                if (Control == FluidDisplayItemTemplateControlType.SingleTextBox)
                {
                    errorText = SetTextErrorText(value);
                }
                else if(Control == FluidDisplayItemTemplateControlType.ModelType)
                {
                    errorText = SetModelErrorText(value);
                }
                else if (Control == FluidDisplayItemTemplateControlType.LibraryBank)
                {
                    errorText = SetBankErrorText(value);
                }
                else if (Control == FluidDisplayItemTemplateControlType.ComboBox)
                {
                    errorText = SetComboErrorText(value);
                }
            }
        }

        internal string SetTextErrorText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Format(CultureInfo.InvariantCulture, "A value for '{0}' is required", Label);
            }
            return string.Empty;
        }

        internal string SetModelErrorText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var currentBank = Owner;
            LmModelBase libraryModel;

            try
            {
                libraryModel = SimObjectHelperMethods.FindLibrarySimObjectTypeFromRelativePath<LmModelBase>(currentBank, value);
            }
            catch (System.ArgumentException)
            {
                // A path the lookup rejects with ArgumentException is reported in the same way as
                // a path that resolves to nothing.
                return $"{value} cannot be resolved to a model type";
            }

            if (libraryModel == null)
            {
                return $"{value} cannot be resolved to a model type";
            }
            
            return string.Empty;
        }

        internal string SetBankErrorText(string value)
        {
            const int secondListIndex = 1;     // Index of the second list entry, following a split

            if (string.IsNullOrEmpty(value))
            {
                if (template.Required)
                {
                    return string.Format(CultureInfo.InvariantCulture, "A value for '{0}' is required", Label);
                }
                return string.Empty;
            }

            // Exactly one colon, with text on both sides. "lib:bank" passes; "lib", "lib:a:b",
            // ":bank" and "lib:" all fail.
            var sections = value.Split(':');
            if (sections.Length != 2)
            {
                return string.Format(CultureInfo.InvariantCulture, "Format of '{0}' must be 'library:bank'", Label);
            }
            else if (string.IsNullOrEmpty(sections[0]) || string.IsNullOrEmpty(sections[secondListIndex]))
            {
                return string.Format(CultureInfo.InvariantCulture, "Format of '{0}' must be 'library:bank'", Label);
            }

            return string.Empty;
        }


        internal string SetComboErrorText(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Adds the active condition's when clause, if there is one, to the message.
                if (string.IsNullOrEmpty(when))
                {
                    return string.Format(CultureInfo.InvariantCulture, "A selection for '{0}' is required", Label);
                }
                return string.Format(CultureInfo.InvariantCulture, "A selection for '{0}' is required when {1}", Label, when);
            }
            return string.Empty;
        }

        /// <summary>
        /// Data record meta data that uniquely identifies the underlying data item in
        /// the underlying FactoryTalk connection.
        /// </summary>
        public string KeyValue { get; private set; }

        private void SetKeyAndValue(string value)
        {
            // Matched by option text. No match clears KeyValue and sets NumericValue to null,
            // which then falls back to DefaultValue.
            var index = FluidDisplayItemTemplate.LocateListEntry(ComboOptions, value);
            if (index >= 0)
            {
                KeyValue = ComboKeys[index];
                // Assumes ComboKeys and ComboValues are index-aligned with ComboOptions.
                NumericValue = ComboValues[index];
            }
            else
            {
                KeyValue = string.Empty;
                NumericValue = null;
            }
        }

        /// <summary>
        /// Tracks if this item is currently visible based on the conditions currently
        /// in place.
        /// </summary>
        public FluidDisplayItemConditionVisibilityType Visibility { get; internal set; }

        /// <summary>
        /// Sets a value read from XML. A combo stores its key, so the key is turned back into
        /// option text here.
        /// </summary>
        public void ProcessValueParameterFromXml(string stringValue)
        {
            if ((Control == FluidDisplayItemTemplateControlType.SingleTextBox)
                || (Control == FluidDisplayItemTemplateControlType.LibraryBank)
                || (Control == FluidDisplayItemTemplateControlType.ReadOnlyTextBox)
                || (Control == FluidDisplayItemTemplateControlType.ModelType))
            {
                TextValue = stringValue;
            }
            else if (Control == FluidDisplayItemTemplateControlType.ComboBox)
            {
                // Need to force the observable to update
                int index = FluidDisplayItemTemplate.LocateListEntry(ComboKeys, stringValue);
                if (index >= 0)
                {
                    TextValue = ComboOptions[index];
                }
                else
                {
                    // A key that is not found clears the selection, and the item then reports as
                    // required when validated.
                    TextValue = string.Empty;
                }
            }
            else
            {
                double numericValue;
                // Parsed with the invariant culture the library file is written in, whatever the
                // server locale. When the text does not parse, the value is left as it was.
                if (double.TryParse(stringValue, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue))
                {
                    NumericValue = numericValue;
                }
            }
        }

        /// <summary>
        /// Error text identified when checking the quality of the value defined for this
        /// item.  A null value identifies that validation for thie item is not defined;
        /// a non-empty string identified specific reasons why the current value is not
        /// valid.
        /// </summary>
        public string ErrorText { get { return errorText; } }

        /// <summary>
        /// Produces an isolated copy of this object, sufficient for it to live within a user
        /// history object.  Effectively, it must have all of the same attributes needed to
        /// appear as an argument to a user model, but not much more.
        /// </summary>
        /// <param name="parent">The parent reference to be assigned to the newly created object</param>
        /// <param name="newName">Name to assign to the new object.</param>
        /// <returns>Object with required attributes but none of the other complexities of a user
        /// history model.</returns>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new FluidDisplayItem(parent, newName, this);
        }

        #region Conditionals

        public bool PersistDefault => template.PersistDefault;

        /// <summary>
        /// Invoke the visitor class, used in Type classes to selectively generate IfElse code to apply state
        /// changes to the segment when recipe conditions change.
        /// </summary>
        /// <param name="visitor"></param>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // First, call the base Accept method in case it has extra processing that is needed
            base.Accept(visitor);

            // Test for proper visitor type, then call the type-specific visit code
            if (visitor is ILmSimObjectVisitor lmVisitor)
            {
                VisitFluidDisplayItem(lmVisitor);
            }
        }

        /// <summary>
        /// Call-back method used by visitors.
        /// </summary>
        /// <param name="visitor"></param>
        public void VisitFluidDisplayItem(ILmSimObjectVisitor visitor)
        {
            visitor.VisitFluidDisplayItem(this);
        }

        /// <summary>
        /// Examine the set of logical conditions that have been established for this x
        /// data hold object, and change its state to reflect the results.
        /// </summary>
        /// <param name="dict">Parameter dictionary that provides the relative namespace to use for the variable lookup.</param>
        /// <returns>Returns true if a relevant condition is identified; false otherwise.</returns>
        public bool ValidateConditions(IParameterDictionary dict)
        {
            // These tests are optimized for the case where there are no conditional checks.
            if (template.IfElseList.Count == 0)
            {
                // With no conditions the item keeps its state, and no restore is attempted.
                return false;
            }

            // Examine conditionals to determine if any change is needed.  Note that the template
            // loading code guarantees that a condition is null for the last entry in the list.
            foreach (var entry in template.IfElseList)
            {
                // For non-null expressions, evaluate the condition.  Use it or go to the next entry, 
                // depending on its value
                if (entry.HasCondition)
                {
                    var success = EvaluateFunction(entry, dict);
                    
                    if (!success)
                    {
                        continue;
                    }

                    return ProcessCondition(entry);
                }

                // Special handling to deal with the last entry in the set of conditions.
                return ProcessCondition(entry);
            }

            // Special handling in case we got to the end without a match, which results in restoring base conditions.
            return RestoreBaseCondition();
        }


        /// <summary>
        /// Run the lambda expression for a given condition, converting errors to a standard return code.
        /// </summary>
        /// <param name="condition">Item in the collection of conditions</param>
        /// <param name="dict">User history dictionary to look for variable values.</param>
        /// <returns>True if the condition evaluated successfully, false if not.</returns>
        private bool EvaluateFunction(FluidDisplayItemCondition condition, IParameterDictionary dict)
        {
            try
            {
                // The cast assumes that callers pass a ParameterDictionary; any other
                // IParameterDictionary throws, which the catch below turns into false.
                return condition.Function((ParameterDictionary)dict);
            }
            catch (System.Exception e)
            {
                // A failing expression is logged and treated as false, so evaluation moves on to
                // the next entry.
                Ixvoto.Utilities.Logging.LogUtilities.WriteLine("Expression evaluation failed while validating conditions for the " + VarName + " display item");
                Ixvoto.Utilities.Logging.LogUtilities.WriteLine("   Expression - " + condition.Condition);
                Ixvoto.Utilities.Logging.LogUtilities.WriteLine("   " + e.Message);
                return false;
            }
        }


        /// <summary>
        /// Updates the state of this item to match the condition passed as an argument.  The item will 
        /// both become visible/not visible, and may also update its combo-box state.
        /// </summary>
        /// <param name="condition">Condition to process</param>
        /// <returns>True if a change was made (= a record set changed event is to be raised); false if no change.</returns>
        private bool ProcessCondition(FluidDisplayItemCondition condition)
        {
            bool recordSetChanged = false;

            // Look for a visibility change first
            if (Visibility != condition.Visibility)
            {
                Visibility = condition.Visibility;
                // Error status is updated before publishing, so a hidden item drops its
                // validation, and the publish sends nulls while the item is hidden.
                UpdateErrorStatus();
                PublishValue();
                recordSetChanged = true;
            }

            // See if there are changes relevant to the combo-box component
            if (condition.ComboChanges)
            {
                ComboOptions = condition.ComboOptions;
                ComboKeys = condition.ComboKeys;
                ComboValues = condition.ComboValues;
                // badgeNeeded and the lists are set before UpdateErrorStatus, which reads them to
                // decide whether this item is validated.
                when = (condition.HasWhenClause) ? condition.WhenClause : string.Empty;
                badgeNeeded = condition.BadgeNeeded;
                comboAtBaseConditions = false;

                UpdateErrorStatus();
                // Keeps the current selection only if it is still one of the new options;
                // otherwise it falls back to the default, then to the initial key, then to empty.
                TextValue = UpdateComboSelection();
                recordSetChanged = true;
            }

            else if (!this.comboAtBaseConditions)
            {
                RestoreBaseComboConditions();
                recordSetChanged = true;
            }

            return recordSetChanged;
        }

        /// <summary>
        /// Updates the state of this item to the base condition of showing and setting back to default values.
        /// </summary>
        /// <returns>True if a change was made (= a record set changed event is to be raised); false if no change.</returns>
        private bool RestoreBaseCondition()
        {
            // Set everything back to default values - visible and default for combo if possible.
            bool recordSetChanged = false;

            if (Visibility != FluidDisplayItemConditionVisibilityType.Visible)
            {
                Visibility = FluidDisplayItemConditionVisibilityType.Visible;
                UpdateErrorStatus();
                PublishValue();
                recordSetChanged = true;
            }

            if (!comboAtBaseConditions)
            {
                RestoreBaseComboConditions();
                recordSetChanged = true;
            }
           
            return recordSetChanged;
        }

        /// <summary>
        /// Must mirror the constructor's combo setup so that the base state is the same as at load
        /// time.
        /// </summary>
        private void RestoreBaseComboConditions()
        {
            ComboOptions = template.BaseComboOptions;
            ComboKeys = template.BaseComboKeys;
            ComboValues = template.BaseComboValues;
            when = string.Empty;
            badgeNeeded = template.BadgeNeeded;
            comboAtBaseConditions = true;
            UpdateErrorStatus();
            TextValue = UpdateComboSelection();
        }

        internal void UpdateErrorStatus()
        {
            // Change error status if visibility is changed.
            if (Visibility != FluidDisplayItemConditionVisibilityType.Visible)
            {
                errorText = null;
            }
            else if(badgeNeeded)
            {
                errorText = string.Empty;
            }
            else
            {
                errorText = null;
            }


            // Self-assignment runs the setters on purpose: the value is validated again under the
            // new errorText mode and published again under the current visibility.
            TextValue = TextValue; 
            NumericValue = NumericValue;
        }

        /// <summary>
        /// Special logic needed to reset the active selection in the combo-box in situations where combo-box reset is only
        /// needed in the event of visibility changes.
        /// </summary>
        internal string UpdateComboSelection()
        {
            // Easy case - already have a selection.
            if (FluidDisplayItemTemplate.LocateListEntry(ComboOptions, TextValue) >= 0)
            {
                return TextValue;
            }

            // Identify default selections and select them directly.
            if (ComboOptions.Count > 0 && ComboOptions[0].StartsWith("Default ", System.StringComparison.Ordinal))
            {
                return ComboOptions[0];
            }

            // Now the hard cases
            if (!string.IsNullOrEmpty(template.InitialKey))
            {
                // Unlike the constructor, a null key skips this step, and an empty key does too.
                int index = ComboKeys.FindIndex(i => i == template.InitialKey);
                if (index < 0)
                {
                    // The initial key may be missing from a list that a condition supplied.
                    return string.Empty;
                }
                return ComboOptions[index];
            }

            // Fall-through to return "made it to the end without match"
            return string.Empty;
        }
        
        #endregion // Conditionals

        #region Explicit Interface Implementation

        string IFluidDisplayItem.ErrorHistory => base.ErrorHistory;

        void IFluidDisplayItem.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IFluidDisplayItem.AddErrorMessage(string message)
        {
            base.AddErrorMessage(message);
        }

        bool IFluidDisplayItem.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T IFluidDisplayItem.GetDescendent<T>(string path)
        {
            return base.GetDescendent<T>(path);
        }

        #endregion // Explicit Interface Implementation
    }
}
