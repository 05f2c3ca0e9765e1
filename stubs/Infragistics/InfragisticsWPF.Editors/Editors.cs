// Stand-in for Infragistics WPF's value editors (InfragisticsWPF.Editors, commercial, not served
// here): a value editor holds a Value (and its Text), goes into edit mode when it gets the keyboard
// focus and out of it when it loses it, raising the edit-mode events; the text, numeric, combo and
// check editors show a WPF TextBox, ComboBox or CheckBox bound to that value.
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
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ValueEditor)d).OnTextChanged((string)e.NewValue)));

        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register(
            nameof(IsReadOnly), typeof(bool), typeof(ValueEditor), new PropertyMetadata(false));

        private bool syncing;

        public event EventHandler<EditModeStartingEventArgs> EditModeStarting;

        public event EventHandler<EditModeStartedEventArgs> EditModeStarted;

        public event EventHandler<EditModeEndingEventArgs> EditModeEnding;

        public event EventHandler<EditModeEndedEventArgs> EditModeEnded;

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public bool IsReadOnly { get => (bool)GetValue(IsReadOnlyProperty); set => SetValue(IsReadOnlyProperty, value); }

        public bool IsInEditMode { get; private set; }

        /// <summary>Enters edit mode unless a handler of EditModeStarting cancels.</summary>
        public bool StartEditMode()
        {
            if (IsInEditMode || IsReadOnly)
            {
                return IsInEditMode;
            }

            var starting = new EditModeStartingEventArgs(this);
            EditModeStarting?.Invoke(this, starting);
            if (starting.Cancel)
            {
                return false;
            }

            IsInEditMode = true;
            EditModeStarted?.Invoke(this, new EditModeStartedEventArgs(this));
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
            EditModeEnding?.Invoke(this, ending);
            if (ending.Cancel && !force)
            {
                return false;
            }

            IsInEditMode = false;
            EditModeEnded?.Invoke(this, new EditModeEndedEventArgs(this) { ChangesAccepted = ending.AcceptChanges });
            return true;
        }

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

        private void OnTextChanged(string text)
        {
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
    }

    /// <summary>A text editor whose value is a number (null when the text is not one).</summary>
    public class XamNumericEditor : XamTextEditor
    {
        protected override object ValueOf(string text) => double.TryParse(text, out var number) ? number : (object)null;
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
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((XamComboEditor)d).Value = e.NewValue));

        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register(
            nameof(IsEditable), typeof(bool), typeof(XamComboEditor));

        static XamComboEditor()
        {
            var combo = new FrameworkElementFactory(typeof(ComboBox));
            foreach (var (property, editorProperty) in new[] { (ComboBox.ItemsSourceProperty, ItemsSourceProperty), (ComboBox.SelectedItemProperty, SelectedItemProperty), (ComboBox.IsEditableProperty, IsEditableProperty) })
            {
                combo.SetBinding(property, new Binding(editorProperty.Name) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            }

            TemplateProperty.OverrideMetadata(typeof(XamComboEditor), new FrameworkPropertyMetadata(new ControlTemplate { VisualTree = combo }));
        }

        public event EventHandler DropDownOpened;

        public event EventHandler DropDownClosed;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        public bool IsEditable { get => (bool)GetValue(IsEditableProperty); set => SetValue(IsEditableProperty, value); }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (VisualChildrenCount > 0 && GetVisualChild(0) is ComboBox combo)
            {
                combo.DropDownOpened += (s, e) => DropDownOpened?.Invoke(this, e);
                combo.DropDownClosed += (s, e) => DropDownClosed?.Invoke(this, e);
            }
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
