// Stand-in for Infragistics WPF's value editors (InfragisticsWPF.Editors, commercial, not served
// here): a value editor holds a Value (and its Text, raising TextChanged), goes into edit mode when
// it gets the keyboard focus (or IsInEditMode is set) and out of it when it loses it, raising the
// edit-mode events through overridable On... methods; the text, numeric, combo and check editors
// show a WPF TextBox, ComboBox or CheckBox bound to that value. The combo editor passes its selected
// item and index, drop-down state, height and style, and the typed text's selection to its ComboBox.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using Infragistics.Windows.Editors.Events;

[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Editors
{
    /// <summary>A control whose text can be selected as a whole.</summary>
    public interface ISupportsSelectableText
    {
        void SelectAll();
    }

    public abstract class ValueEditor : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnValueChanged(e.NewValue)));

        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(ValueEditor),
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnTextChanged((string)e.OldValue, (string)e.NewValue)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(ValueEditor), new PropertyMetadata(false));

        private bool syncing;
        private bool isInEditMode;

        public event EventHandler<EditModeStartingEventArgs> EditModeStarting;

        public event EventHandler<EditModeStartedEventArgs> EditModeStarted;

        public event EventHandler<EditModeEndingEventArgs> EditModeEnding;

        public event EventHandler<EditModeEndedEventArgs> EditModeEnded;

        public event RoutedPropertyChangedEventHandler<string> TextChanged;

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        /// <summary>The text the editor shows (its Text; the stand-in has no display formats).</summary>
        public string DisplayText => Text;

        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        /// <summary>Whether the keyboard focus is in the editor.</summary>
        public bool IsFocusWithin => IsKeyboardFocusWithin;

        /// <summary>Whether the editor is in edit mode; setting it starts or ends edit mode (keeping the value).</summary>
        public bool IsInEditMode
        {
            get => isInEditMode;
            set
            {
                if (value)
                {
                    StartEditMode();
                }
                else
                {
                    EndEditMode(true, false);
                }
            }
        }

        /// <summary>The value the editor held when edit mode started.</summary>
        public object OriginalValue { get; private set; }

        /// <summary>Enters edit mode unless a handler of EditModeStarting cancels.</summary>
        public bool StartEditMode()
        {
            if (IsInEditMode || IsReadOnly)
            {
                return IsInEditMode;
            }

            var starting = new EditModeStartingEventArgs(this);
            OnEditModeStarting(starting);
            if (starting.Cancel)
            {
                return false;
            }

            isInEditMode = true;
            OriginalValue = Value;
            OnEditModeStarted(new EditModeStartedEventArgs(this));
            return true;
        }

        /// <summary>Leaves edit mode, keeping the value unless cancelChanges; a handler of EditModeEnding may refuse.</summary>
        public bool EndEditMode(bool acceptChanges, bool force)
        {
            if (!IsInEditMode)
            {
                return true;
            }

            var ending = new EditModeEndingEventArgs(this) { AcceptChanges = acceptChanges };
            OnEditModeEnding(ending);
            if (ending.Cancel && !force)
            {
                return false;
            }

            // Leaving edit mode never restores OriginalValue, even when AcceptChanges is false.
            // Infragistics' EndEditMode discards the edits made during edit mode when changes are
            // not accepted; this stub keeps whatever Value now holds and only passes the flag on
            // in ChangesAccepted.
            isInEditMode = false;
            OnEditModeEnded(new EditModeEndedEventArgs(this) { ChangesAccepted = ending.AcceptChanges });
            return true;
        }

        /// <summary>Raises EditModeStarting.</summary>
        protected virtual void OnEditModeStarting(EditModeStartingEventArgs args) => EditModeStarting?.Invoke(this, args);

        /// <summary>Raises EditModeStarted.</summary>
        protected virtual void OnEditModeStarted(EditModeStartedEventArgs args) => EditModeStarted?.Invoke(this, args);

        /// <summary>Raises EditModeEnding.</summary>
        protected virtual void OnEditModeEnding(EditModeEndingEventArgs args) => EditModeEnding?.Invoke(this, args);

        /// <summary>Raises EditModeEnded.</summary>
        protected virtual void OnEditModeEnded(EditModeEndedEventArgs args) => EditModeEnded?.Invoke(this, args);

        protected override void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            StartEditMode();
        }

        protected override void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            if (!IsKeyboardFocusWithin)
            {
                EndEditMode(true, true);
            }
        }

        /// <summary>The text shown for a value.</summary>
        protected virtual string TextOf(object value) => Convert.ToString(value);

        /// <summary>The value a text stands for.</summary>
        protected virtual object ValueOf(string text) => text;

        private void OnValueChanged(object value)
        {
            if (!syncing)
            {
                syncing = true;
                Text = TextOf(value);
                syncing = false;
            }
        }

        private void OnTextChanged(string oldText, string text)
        {
            TextChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<string>(oldText, text));
            if (!syncing)
            {
                syncing = true;
                Value = ValueOf(text);
                syncing = false;
            }
        }

        /// <summary>Shows the given element, bound to this editor, as the editor's look.</summary>
        protected static ControlTemplate TemplateOf(Type type, DependencyProperty property, DependencyProperty editorProperty)
        {
            var element = new FrameworkElementFactory(type);
            element.SetBinding(property, new Binding(editorProperty.Name) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return new ControlTemplate { VisualTree = element };
        }
    }

    public class XamTextEditor : ValueEditor, ISupportsSelectableText
    {
        static XamTextEditor()
        {
            TemplateProperty.OverrideMetadata(typeof(XamTextEditor), new FrameworkPropertyMetadata(TemplateOf(typeof(TextBox), TextBox.TextProperty, TextProperty)));
        }

        public void SelectAll()
        {
            (VisualChildrenCount > 0 ? GetVisualChild(0) as TextBox : null)?.SelectAll();
        }

        /// <summary>The selected part of the text (empty when nothing is selected).</summary>
        public string SelectedText
        {
            get => (VisualChildrenCount > 0 ? GetVisualChild(0) as TextBox : null)?.SelectedText ?? string.Empty;
            set
            {
                if (VisualChildrenCount > 0 && GetVisualChild(0) is TextBox box)
                {
                    box.SelectedText = value;
                }
            }
        }
    }

    /// <summary>A text editor whose value is a number (null when the text is not one).</summary>
    public class XamNumericEditor : XamTextEditor
    {
        protected override object ValueOf(string text) => double.TryParse(text, out var number) ? number : null;
    }

    public class XamCheckEditor : ValueEditor
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            nameof(IsChecked), typeof(bool?), typeof(XamCheckEditor),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamCheckEditor)d).Value = e.NewValue));

        static XamCheckEditor()
        {
            TemplateProperty.OverrideMetadata(typeof(XamCheckEditor), new FrameworkPropertyMetadata(TemplateOf(typeof(CheckBox), CheckBox.IsCheckedProperty, IsCheckedProperty)));
        }

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }

    /// <summary>A drop-down list editor; its value is the selected item.</summary>
    public class XamComboEditor : ValueEditor
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            nameof(ItemsSource), typeof(IEnumerable), typeof(XamComboEditor));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            nameof(SelectedItem), typeof(object), typeof(XamComboEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).OnSelectedItemChanged(e.OldValue, e.NewValue)));

        public static readonly DependencyProperty SelectedIndexProperty = DependencyProperty.Register(
            nameof(SelectedIndex), typeof(int), typeof(XamComboEditor), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            nameof(IsEditable), typeof(bool), typeof(XamComboEditor));

        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register(
            nameof(IsDropDownOpen), typeof(bool), typeof(XamComboEditor), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty MaxDropDownHeightProperty = DependencyProperty.Register(
            nameof(MaxDropDownHeight), typeof(double), typeof(XamComboEditor), new PropertyMetadata(SystemParameters.PrimaryScreenHeight / 3));

        public static readonly DependencyProperty ComboBoxStyleProperty = DependencyProperty.Register(
            nameof(ComboBoxStyle), typeof(Style), typeof(XamComboEditor));

        static XamComboEditor()
        {
            var combo = new FrameworkElementFactory(typeof(ComboBox));
            foreach (var (property, editorProperty) in new[]
                     {
                         (ComboBox.ItemsSourceProperty, ItemsSourceProperty), (ComboBox.SelectedItemProperty, SelectedItemProperty), (ComboBox.SelectedIndexProperty, SelectedIndexProperty),
                         (ComboBox.IsEditableProperty, IsEditableProperty), (ComboBox.IsDropDownOpenProperty, IsDropDownOpenProperty), (ComboBox.MaxDropDownHeightProperty, MaxDropDownHeightProperty),
                         (ComboBox.TextProperty, TextProperty), (FrameworkElement.StyleProperty, ComboBoxStyleProperty)
                     })
            {
                combo.SetBinding(property, new Binding(editorProperty.Name) { RelativeSource = RelativeSource.TemplatedParent, Mode = editorProperty == ComboBoxStyleProperty ? BindingMode.OneWay : BindingMode.TwoWay });
            }

            TemplateProperty.OverrideMetadata(typeof(XamComboEditor), new FrameworkPropertyMetadata(new ControlTemplate { VisualTree = combo }));
        }

        public event RoutedEventHandler DropDownOpened;

        public event RoutedEventHandler DropDownClosed;

        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }

        public bool IsDropDownOpen { get => (bool)GetValue(IsDropDownOpenProperty); set => SetValue(IsDropDownOpenProperty, value); }

        public double MaxDropDownHeight { get => (double)GetValue(MaxDropDownHeightProperty); set => SetValue(MaxDropDownHeightProperty, value); }

        /// <summary>The style of the WPF combo box the editor shows.</summary>
        public Style ComboBoxStyle { get => (Style)GetValue(ComboBoxStyleProperty); set => SetValue(ComboBoxStyleProperty, value); }

        /// <summary>The WPF combo box the editor shows (null before its template is applied).</summary>
        public ComboBox ComboBox => VisualChildrenCount > 0 ? GetVisualChild(0) as ComboBox : null;

        /// <summary>Where the selection of the typed text starts (0 when the list is not editable).</summary>
        public int SelectionStart
        {
            get => EditableTextBox?.SelectionStart ?? 0;
            set
            {
                if (EditableTextBox != null)
                {
                    EditableTextBox.SelectionStart = value;
                }
            }
        }

        /// <summary>How many characters of the typed text are selected.</summary>
        public int SelectionLength
        {
            get => EditableTextBox?.SelectionLength ?? 0;
            set
            {
                if (EditableTextBox != null)
                {
                    EditableTextBox.SelectionLength = value;
                }
            }
        }

        private TextBox EditableTextBox => ComboBox?.Template?.FindName("PART_EditableTextBox", ComboBox) as TextBox;

        /// <summary>Selects all of the typed text.</summary>
        public void SelectAll() => EditableTextBox?.SelectAll();

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (ComboBox is ComboBox combo)
            {
                combo.DropDownOpened += (s, e) => OnDropDownOpened(new RoutedEventArgs());
                combo.DropDownClosed += (s, e) => OnDropDownClosed(new RoutedEventArgs());
            }
        }

        /// <summary>Raises DropDownOpened.</summary>
        protected virtual void OnDropDownOpened(RoutedEventArgs args) => DropDownOpened?.Invoke(this, args);

        /// <summary>Raises DropDownClosed.</summary>
        protected virtual void OnDropDownClosed(RoutedEventArgs args) => DropDownClosed?.Invoke(this, args);

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            Value = newItem;
            SelectedItemChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(oldItem, newItem));
        }
    }
}

namespace Infragistics.Windows.Editors.Events
{
    public class EditModeEventArgs : RoutedEventArgs
    {
        public EditModeEventArgs(ValueEditor editor)
        {
            Editor = editor;
        }

        public ValueEditor Editor { get; }
    }

    public class EditModeStartingEventArgs : EditModeEventArgs
    {
        public EditModeStartingEventArgs(ValueEditor editor)
            : base(editor)
        {
        }

        public bool Cancel { get; set; }
    }

    public class EditModeStartedEventArgs : EditModeEventArgs
    {
        public EditModeStartedEventArgs(ValueEditor editor)
            : base(editor)
        {
        }
    }

    public class EditModeEndingEventArgs : EditModeEventArgs
    {
        public EditModeEndingEventArgs(ValueEditor editor)
            : base(editor)
        {
        }

        public bool AcceptChanges { get; set; }

        public bool Cancel { get; set; }
    }

    public class EditModeEndedEventArgs : EditModeEventArgs
    {
        public EditModeEndedEventArgs(ValueEditor editor)
            : base(editor)
        {
        }

        public bool ChangesAccepted { get; set; }
    }
}
