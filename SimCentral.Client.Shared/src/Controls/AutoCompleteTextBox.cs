/*
 * Extends the autocomplete text editor with bindable values for a variable: its text value, the
 * variable object itself, an automation value, a text decoration string and a flag for whether the
 * display unit type is read-only. On every size change it copies its rendered size into PanelWidth
 * and PanelHeight, so bindings can follow the editor's actual size. The autocomplete behaviour
 * itself comes from the base editor, which hands ItemsSource to a shared manager while in edit
 * mode.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.Editors;
using System.Windows.Automation;
using System.Windows.Automation.Peers;

using Ixvoto.Utilities.View;

using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.Shared.Controls
{
    public class AutoCompleteTextBox : AutoCompleteTextEditor
    {
        /// <summary>
        /// The handler is hooked in the constructor, so each instance tracks its size from its
        /// first layout pass.
        /// </summary>
        public AutoCompleteTextBox()
        {
            this.SizeChanged += AutoCompleteTextBoxSizeChanged;
        }

        /// <summary>
        /// Defaults to an empty string rather than null, so bindings reading an unset value get "".
        /// </summary>
        private static readonly DependencyProperty VariableValueProperty = DependencyProperty.Register("VariableValue", typeof(string), typeof(AutoCompleteTextBox), new UIPropertyMetadata(string.Empty));

        public string VariableValue
        {
            get { return (string)this.GetValue(VariableValueProperty); }
            set { SetValue(VariableValueProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so anything reading VariableObject before it is set must handle null.
        /// </summary>
        private static readonly DependencyProperty VariableObjectProperty =
            DependencyProperty.Register("VariableObject", typeof(Variable), typeof(AutoCompleteTextBox), new UIPropertyMetadata(null));

        public Variable VariableObject
        {
            get { return (Variable)this.GetValue(VariableObjectProperty); }
            set { SetValue(VariableObjectProperty, value); }
        }

        /// <summary>
        /// The type is object, but the default is a boxed integer 0, so an unset value reads back
        /// as 0 and not null.
        /// </summary>
        public static readonly DependencyProperty AutomationProperty =
           DependencyProperty.Register("Automation", typeof(object), typeof(AutoCompleteTextBox), new UIPropertyMetadata(0));

        public object Automation
        {
            get { return GetValue(AutomationProperty); }
            set { SetValue(AutomationProperty, value); }
        }

        /// <summary>
        /// Registered under the name "TextDecoration", which is the name XAML and bindings use, and
        /// the CLR property below carries that same name.
        /// </summary>
        private static readonly DependencyProperty VariableUnderlineProperty =
          DependencyProperty.Register("TextDecoration", typeof(string), typeof(AutoCompleteTextBox), new UIPropertyMetadata(string.Empty));

        public string TextDecoration
        {
            get { return (string)this.GetValue(VariableUnderlineProperty); }
            set { SetValue(VariableUnderlineProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so the display unit type stays read-only until this is set to false.
        /// </summary>
        private static readonly DependencyProperty IsDisplayUnitTypeReadOnlyProperty =
           DependencyProperty.Register("IsDisplayUnitTypeReadOnly", typeof(bool), typeof(AutoCompleteTextBox), new UIPropertyMetadata(true));

        public bool IsDisplayUnitTypeReadOnly
        {
            get { return (bool)this.GetValue(IsDisplayUnitTypeReadOnlyProperty); }
            set { SetValue(IsDisplayUnitTypeReadOnlyProperty, value); }
        }

        /// <summary>
        /// ActualWidth and ActualHeight come from layout and cannot be set, so they are copied into
        /// settable dependency properties that bindings can follow; for example, a resize to 120 by
        /// 24 sets PanelWidth to 120 and PanelHeight to 24.
        /// </summary>
        private void AutoCompleteTextBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.PanelHeight = this.ActualHeight;
            this.PanelWidth = this.ActualWidth;
        }

        /// <summary>
        /// The default is written as 0.0 because a metadata default must match the registered
        /// double type, and an integer 0 would fail at registration; it stays 0 until the first
        /// SizeChanged.
        /// </summary>
        public static readonly DependencyProperty PanelWidthProperty =
            DependencyProperty.Register("PanelWidth", typeof(double), typeof(AutoCompleteTextBox), new PropertyMetadata(0.0));

        public double PanelWidth
        {
            get { return (double)GetValue(PanelWidthProperty); }
            set { SetValue(PanelWidthProperty, value); }
        }

        public static readonly DependencyProperty PanelHeightProperty =
            DependencyProperty.Register("PanelHeight", typeof(double), typeof(AutoCompleteTextBox), new PropertyMetadata(0.0));

        public double PanelHeight
        {
            get { return (double)GetValue(PanelHeightProperty); }
            set { SetValue(PanelHeightProperty, value); }
        }
    }
}
