/*
 * Exposes one element of an array variable to a table cell as a bindable Value and Tooltip. Value
 * reads the element's GUI value, converts it between the table unit chosen for the variable's data
 * type and the variable's internal unit, and returns it as a string. Writes are validated,
 * converted with the two units swapped, and passed back through the owning variable. Change
 * notifications from the element, its owner and the unit controller are raised again as Value or
 * Tooltip changes. Dispose detaches from these sources.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    using System.Windows.Controls;

    public class ArrayVariableValueProvider : NotificationObject, IDisposable
    {
        #region Member Fields

        private readonly VariableValueValidationRule variableValueRule = new VariableValueValidationRule();

        private IUomController uomController;

        private IVariableElement variableElement;

        #endregion Member Fields

        #region Public Constructors

        public ArrayVariableValueProvider(IVariableElement variableElement, IUomController uomController)
        {
            variableElement.ThrowIfNullArgument("variableElement");

            this.variableElement = variableElement;
            this.uomController = uomController;

            // A change to GuiValue is raised as a Value change, and a change to Fixed is raised as
            // a Tooltip change.
            this.variableElement.PropertyChanged += this.VariableElementOnPropertyChanged();
            // A unit change alters the displayed number without touching the stored value, so only
            // Value is raised again.
            this.uomController.UomChanged += this.UomControllerUomChanged;

            // The owner's Description is part of the tooltip text, so the owner is watched as well
            // as the element.
            this.variableElement.Owner.PropertyChanged += this.VariablePropertyChanged;
        }

        private void VariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == @"Description")
            {
                this.OnPropertyChanged("Tooltip");
            }
        }

        #endregion Public Constructors

        #region Private Methods

        private void UomControllerUomChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged("Value");
        }

        private PropertyChangedEventHandler VariableElementOnPropertyChanged()
        {
            return (_, arg) =>
            {
                if (arg.PropertyName == "GuiValue")
                {
                    this.OnPropertyChanged("Value");
                    return;
                }
                if (arg.PropertyName == "Fixed")
                {
                    this.OnPropertyChanged("Tooltip");
                }
            };
        }

        private string GetTableUnit()
        {
            // The unit depends only on the owner's GUI data type, so every element of one variable
            // shows in the same unit.
            return this.uomController.GetUnitForDataType(this.variableElement.Owner.GuiVarType);
        }

        #endregion Private Methods

        #region Public Properties

        public object Value
        {
            get
            {
                var guiVarType = this.variableElement.Owner.GuiVarType;
                var internalUnits = this.variableElement.Owner.InternalUnit;
                var guiValue = this.variableElement.GuiValue;

                var tableUnit = this.GetTableUnit();
                var converter = this.variableElement.Owner.UomConverter();
                // The conversion takes the table unit first and the internal unit second, and the
                // setter passes them in the opposite order.
                var invariantCulture = converter.Convert(tableUnit, internalUnits, guiVarType, guiValue);
                var convert = invariantCulture.ConvertType<string>();
                return convert;
            }
            set
            {
                // Connector variables are read-only here, and any write to them is silently
                // ignored.
                if (this.variableElement.Owner.IsConnectorVariable)
                {
                    return;
                }

                // Empty or whitespace input resets the element to the owner's default value, which
                // is parsed with the invariant culture. This call passes false as the last
                // argument, where a validated write passes true.
                if (string.IsNullOrWhiteSpace(value?.ToString()))
                {
                    this.variableElement.Owner.VariableElementGuiSetValue(Convert.ToDouble(this.variableElement.Owner.DefaultValue, CultureInfo.InvariantCulture), this.variableElement.Name, false);
                    return;
                }

                // Input that fails the rule is dropped without any change or error, and the rule
                // is called with a null culture.
                ValidationResult validationResult = this.variableValueRule.Validate(value, null);
                if (validationResult.IsValid)
                {
                    // User text is parsed with the current culture, so under a decimal-comma
                    // culture "1,5" reads as 1.5, unlike the invariant parse of the default value.
                    var tmpValue = double.Parse(value.ToString(), CultureInfo.CurrentCulture);
                    var converter = this.variableElement.Owner.UomConverter();
                    var convert = converter.Convert(this.variableElement.Owner.InternalUnit, GetTableUnit(), this.variableElement.Owner.GuiVarType, tmpValue);
                    tmpValue = convert;

                    // Component-list variables address the element by its name, and other arrays
                    // address it by position as Index + 1, so the element at Index 0 is written as
                    // position 1.
                    if (this.variableElement.Owner.IsCompList)
                    {
                        this.variableElement.Owner.VariableElementGuiSetValue(tmpValue, this.variableElement.Name, true);
                    }
                    else
                    {
                        this.variableElement.Owner.VariableElementGuiSetValue(tmpValue, this.variableElement.Index + 1, true);
                    }
                }
            }
        }

        public object Tooltip
        {
            get
            {
                // Builds up to three lines. A "specified" line comes first when the element is
                // Fixed, then the owner's full model path joined to the element name with a dot,
                // then the owner's description when it is not empty.
                var tooltip = string.Empty;
                if (this.variableElement.Fixed)
                {
                    tooltip = TableResources.Specified + "\n";
                }

                tooltip += $"{this.variableElement.Owner.GetCompleteModelPath()}.{this.variableElement?.VariableElementName}";

                var description = this.variableElement.Owner?.Description;
                if (!string.IsNullOrEmpty(description))
                {
                    tooltip = $"{tooltip}\n{description}";
                }

                return tooltip;
            }
        }

        #endregion Public Properties

        #region IDisposable

        /// <summary>Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.</summary>
        public void Dispose()
        {
            // Detaching from the owner and the unit controller stops their event lists from
            // holding a reference to this provider.
            this.variableElement.Owner.PropertyChanged -= this.VariablePropertyChanged;
            this.variableElement.PropertyChanged -= this.VariableElementOnPropertyChanged();
            this.variableElement = null;
            this.uomController.UomChanged -= this.UomControllerUomChanged;
            this.uomController = null;
        }
        #endregion
    }
}
