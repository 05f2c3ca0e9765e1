namespace SimCentral.Client.View.Controls
{
using System;
using System.ComponentModel;
using Infragistics.Controls.Editors;
using Ixvoto.Utilities;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

/// <summary>
/// The SimCentral Color picker control.
/// </summary>
public partial class SimCentralColorPicker
{
    /// <summary>
    /// The DependencyProperty for ActualSelectedColor property.
    /// </summary>
    public static readonly DependencyProperty ActualSelectedColorProperty = DependencyProperty.Register(
        "ActualSelectedColor",
        typeof(Color?),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(OnActualSelectedColorChanged));

    /// <summary>
    /// The DependencyProperty for DefaultColor property.
    /// </summary>
    public static readonly DependencyProperty DefaultColorProperty = DependencyProperty.Register(
        "DefaultColor",
        typeof(Color?),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(OnDefaultValueChanged));

    /// <summary>
    /// The DependencyProperty for LineStyleVisibility property.
    /// </summary>
    public static readonly DependencyProperty LineStyleVisibilityProperty = DependencyProperty.Register(
        "LineStyleVisibility",
        typeof(Visibility),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(Visibility.Collapsed, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// The DependencyProperty for SelectedThickness property.
    /// </summary>
    public static readonly DependencyProperty SelectedThicknessProperty = DependencyProperty.Register(
        "SelectedThickness",
        typeof(int),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// The DependencyProperty for SelectedStyle property.
    /// </summary>
    public static readonly DependencyProperty SelectedStyleProperty = DependencyProperty.Register(
        "SelectedStyle",
        typeof(int),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));


    /// <summary>
    /// The DependencyProperty for SelectedThicknessItem property.
    /// </summary>
    public static readonly DependencyProperty SelectedThicknessItemProperty = DependencyProperty.Register(
        "SelectedThicknessItem",
        typeof(ComboBoxItem),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// The DependencyProperty for SelectedStyleItem property.
    /// </summary>
    public static readonly DependencyProperty SelectedStyleItemProperty = DependencyProperty.Register(
        "SelectedStyleItem",
        typeof(ComboBoxItem),
        typeof(SimCentralColorPicker),
        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    #region data

    /// <summary>
    /// Whether the default color has been selected.
    /// </summary>
    private bool defaultColorSelected;
    #endregion data

    #region events

    /// <summary>
    /// Invoked when the actual selected color is changed.
    /// </summary>
    public event EventHandler ActualSelectedColorChanged;
    #endregion events

    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="SimCentralColorPicker"/> class.
    /// </summary>
    public SimCentralColorPicker()
    {
        DiagnosticUtilities.LogConstruction(GetType());
        this.InitializeComponent();

        this.RegisterColorPickerEvents();
    }
    #endregion construction

    #region eventhandlers

    /// <summary>
    /// Invoked when the drop down of the color picker combo box is opening.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    private void OnColorPickerDropDownOpening(object sender, CancelEventArgs e)
    {
        // Clearing the flag here means a default color is applied only if the default button is
        // pressed during this same drop-down session.
        this.defaultColorSelected = false;
        // The selection handler stays detached while the drop-down is open, so hovering or
        // browsing colors in the list does not change ActualSelectedColor. It is reattached only
        // when a custom color is applied.
        this.colorPicker.SelectedColorChanged -= new EventHandler<SelectedColorChangedEventArgs>(this.OnColorPickerSelectedColorChanged);
    }

    /// <summary>
    /// Invoked when drop down of the color picker combo box is closed.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    private void OnColorPickerDropDownClosed(object sender, EventArgs e)
    {
        // Applying the default happens on close rather than in the button handler, so it runs
        // after the picker has finished its own selection work for the session.
        if (this.defaultColorSelected)
        {
            this.SelectedColor = FromArgb(this.DefaultColor);
            // Both properties are set. SelectedColor drives the picker's display, and
            // ActualSelectedColor raises ActualSelectedColorChanged for listeners.
            this.ActualSelectedColor = FromArgb(this.DefaultColor);
        }
    }

    /// <summary>
    /// Invoked when a color item is clicked.
    /// </summary>
    /// <param name="sender">The Border of the color.</param>
    /// <param name="e">The event data.</param>
    private void OnColorItemBoxBorderMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        // We can't use the behavior of the XamColorPicker because it returns a color with (chanel) Alpha = 0.5
        FrameworkElement element = (FrameworkElement)sender;
        // The clicked Border is expected to sit inside a ColorItemBox template. The cast throws if
        // the template changes.
        Infragistics.Controls.Editors.Primitives.ColorItemBox colorItemBox = (Infragistics.Controls.Editors.Primitives.ColorItemBox)element.TemplatedParent;

        // Taking the color from the item itself keeps its own alpha, instead of the color the
        // picker reports.
        this.SelectedColor = colorItemBox.ColorItem.Color;
        this.UpdateActualColor(this.SelectedColor);
    }

    /// <summary>
    /// Invoked when Default color is selected/applied.
    /// </summary>
    /// <param name="sender">The Default color button.</param>
    /// <param name="e">The event data.</param>
    private void OnDefaultColorApply(object sender, RoutedEventArgs e)
    {
        this.defaultColorSelected = true;
        // Closing the drop-down triggers OnColorPickerDropDownClosed, which then applies
        // DefaultColor.
        this.colorPicker.IsDropDownOpen = false;
    }

    /// <summary>
    /// Invoked when a custom color has been chosen/applied.
    /// </summary>
    /// <param name="sender">The Color window OK button.</param>
    /// <param name="e">The event data.</param>
    private void OnAdvancedColorApply(object sender, RoutedEventArgs e)
    {
        // The handler is attached only for this apply. It removes itself after the first change,
        // so each custom apply updates ActualSelectedColor once.
        this.colorPicker.SelectedColorChanged += new EventHandler<SelectedColorChangedEventArgs>(this.OnColorPickerSelectedColorChanged);
    }

    /// <summary>
    /// Invoked when the selection of the color combo box control is changed.
    /// </summary>
    /// <param name="sender">The event sender.</param>
    /// <param name="e">The event data.</param>
    private void OnColorPickerSelectedColorChanged(object sender, SelectedColorChangedEventArgs e)
    {
        this.UpdateActualColor(this.SelectedColor);
        // Removing a newly constructed delegate works because delegate equality compares target
        // and method. If the handler is not attached, the removal does nothing.
        this.colorPicker.SelectedColorChanged -= new EventHandler<SelectedColorChangedEventArgs>(this.OnColorPickerSelectedColorChanged);
    }

    #endregion eventhandlers

    #region helpers
    /// <summary>
    /// Updates the actual color.
    /// </summary>
    /// <param name="selectedColor">New actual color.</param>
    private void UpdateActualColor(Color? selectedColor)
    {
        if (selectedColor.HasValue)
        {
            // The values are compared through their string form, which is hex ARGB. Setting the
            // property only on a real change avoids raising ActualSelectedColorChanged twice for
            // the same color.
            if (!this.ActualSelectedColor.HasValue || this.ActualSelectedColor.ToString() != selectedColor.ToString())
            {
                // A null selection is ignored, so ActualSelectedColor keeps its last value.
                this.ActualSelectedColor = FromArgb(selectedColor);
            }
        }
    }

    /// <summary>
    /// Registers color picker combo box event handlers.
    /// </summary>
    private void RegisterColorPickerEvents()
    {
        this.colorPicker.DropDownOpening += this.OnColorPickerDropDownOpening;
        this.colorPicker.DropDownClosed += this.OnColorPickerDropDownClosed;
    }

    /// <summary>
    /// Gets a color from a Color object.
    /// </summary>
    /// <param name="color">Base color.</param>
    /// <returns>New color.</returns>
    private static Color? FromArgb(Color? color)
    {
        // Null passes through, so a missing DefaultColor becomes a null selection instead of
        // throwing.
        if (!color.HasValue)
        {
            return null;
        }

        // This builds a new Color from its ARGB bytes, for example A=255, R=0, G=128, B=0. Any
        // ScRGB or color-context data on the source is dropped.
        return Color.FromArgb(color.Value.A, color.Value.R, color.Value.G, color.Value.B);
    }
    #endregion helpers

    #region properties

    /// <summary>
    /// Gets or sets the visibility of Line Style
    /// </summary>
    public System.Windows.Visibility LineStyleVisibility
    {
        get => (System.Windows.Visibility)GetValue(LineStyleVisibilityProperty);
        set => SetValue(LineStyleVisibilityProperty, value);
    }

    /// <summary>
    /// Gets or sets the index of Selected Thickness of LineStyle
    /// </summary>
    public int SelectedThickness
    {
        get => (int)GetValue(SelectedThicknessProperty);
        set => SetValue(SelectedThicknessProperty, value);
    }

    /// <summary>
    /// Gets or sets the index of Selected Style of LineStyle
    /// </summary>
    public int SelectedStyle
    {
        get => (int)GetValue(SelectedStyleProperty);
        set => SetValue(SelectedStyleProperty, value);  
    }

    public ComboBoxItem SelectedThicknessItem
    {
        get => (ComboBoxItem)GetValue(SelectedThicknessItemProperty);
        set => SetValue(SelectedThicknessItemProperty, value);  
    }

    public ComboBoxItem SelectedStyleItem
    {
        get => (ComboBoxItem)GetValue(SelectedStyleItemProperty);
        set => SetValue(SelectedStyleItemProperty, value);  
    }
    /// <summary>
    /// Gets or sets the color value.
    /// </summary>
    public Color? ActualSelectedColor
    {
        get => (Color?)this.GetValue(ActualSelectedColorProperty);
        set => this.SetValue(ActualSelectedColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the default color.
    /// </summary>
    public Color? DefaultColor
    {
        get => (Color?)this.GetValue(DefaultColorProperty);
        set => this.SetValue(DefaultColorProperty, value);
    }

    /// <summary>
    /// Gets or sets the selected color.
    /// </summary>
    public Color? SelectedColor
    {
        get => this.colorPicker.SelectedColor;
        internal set => this.colorPicker.SelectedColor = value;
    }

    /// <summary>
    /// The inner picker is exposed so that callers can reach settings not wrapped by this control.
    /// </summary>
    public XamColorPicker ColorPicker =>colorPicker;
    #endregion properties

    #region DependencyProperty Changes Notification

    /// <summary>
    /// Called when the default color is changed.
    /// </summary>
    /// <param name="d">The dependency object on which the property has changed value.</param>
    /// <param name="e">The event data.</param>
    private static void OnDefaultValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // DefaultColor fills ActualSelectedColor only while no color is set. Once a user color
        // exists, later default changes leave it alone.
        if (d is SimCentralColorPicker picker)
        {
            // ActualSelectedColor will be the same as DefaultColor - if any other color isn't defined by the user
            if (!picker.ActualSelectedColor.HasValue)
            {
                picker.ActualSelectedColor = (Color?)e.NewValue;
            }
        }
    }

    /// <summary>
    /// Called when the actual selected color is changed.
    /// </summary>
    /// <param name="d">The dependency object on which the property has changed value.</param>
    /// <param name="e">The event data.</param>
    private static void OnActualSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The cast is direct because the property is registered only on this type.
        SimCentralColorPicker picker = (SimCentralColorPicker)d;
        picker.OnActualSelectedColorChanged(e);
    }

    /// <summary>
    /// Called when the actual selected color is changed.
    /// </summary>
    /// <param name="e">The event data.</param>
    public virtual void OnActualSelectedColorChanged(DependencyPropertyChangedEventArgs e)
    {
        // Every ActualSelectedColor change is pushed back into the picker, so a binding that sets
        // ActualSelectedColor also updates the displayed color.
        this.SelectedColor = FromArgb((Color?)e.NewValue);
        // The event sends null args, so handlers must read ActualSelectedColor rather than the
        // event data.
        this.ActualSelectedColorChanged?.Invoke(this, null);
    }
    #endregion DependencyProperty Changes Notification
}
}
