/*
 * Wraps one fluid display item for a fluid editor view. It turns the item's Control type and
 * Visibility into per-control visibility flags and values, and sends edits back through
 * UpdateValueOnServer. The constructor wires the commands, loads the unit list when the item has a
 * UomClass, and subscribes to PropertyChanged on the item, the client data model and the selected
 * role. Item notifications are renamed into this view model's property names according to the
 * control type. Bank editing keeps two observable string lists plus selected indices; moving
 * entries in the selected list sends the whole list as a comma-joined TextValue.
 * UnregisterEventHandlers detaches the handlers when the view model is discarded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.FluidEditor
{
  public class FluidEditorDisplayItemViewModel : DataModelViewModelBase
  {
    #region Command Declaration
    /// <summary>
    /// Receives the raw text typed into a Float control; UpdateFloatValue parses it in invariant
    /// culture and converts it to the base unit before sending it.
    /// </summary>
    public ICommand UpdateFloatValueCommand { get; set; }
    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="FluidEditorDisplayItemViewModel"/> class
    /// </summary>
    /// <param name="displayItem">IFluidDisplayItem instance</param>
    /// <param name="clientDataModel">IClientDataModel instance</param>
    public FluidEditorDisplayItemViewModel(IFluidDisplayItem displayItem, IClientDataModel clientDataModel) : base(clientDataModel)
    {
      // A new GUID per instance gives every item a radio group name that no other instance shares;
      // the checked state comes from NumericValue through RadioValue.
      RadioButtonGroup = Guid.NewGuid().ToString();

      FluidDisplayItem = displayItem;
      this.UpdateFloatValueCommand = new DelegateCommand(this.UpdateFloatValue);
      this.ExpandClickedCommand = new DelegateCommand(this.ExpandClicked);
      this.CollapseClickedCommand = new DelegateCommand(this.CollapseClicked);
      this.MoveLeftClickedCommand = new DelegateCommand(this.MoveLeftClicked);
      this.MoveRightClickedCommand = new DelegateCommand(this.MoveRightClicked);
      this.MoveUpClickedCommand = new DelegateCommand(this.MoveUpClicked);
      this.MoveDownClickedCommand = new DelegateCommand(this.MoveDownClicked);
      this.SelectedListChangedCommand = new DelegateCommand<int>(this.SelectedListChanged);
      this.AvailableListChangedCommand = new DelegateCommand<int>(this.AvailableListChanged);

      // The unit list is only needed for items with a unit class, and loading it requires the
      // variable types to have been fetched already, which the assertion checks.
      if (FluidDisplayItem.UomClass != null)
      {
        AssertUtilities.IsNotNull(ClientDataModel.AllVariableTypes, "VariableTypes not loaded from Server");
        FluidDisplayItem.LoadUomList();
      }

      // Subscriptions are made before the two list syncs, so any later list change is caught; the
      // syncs then fill the initially empty bank collections from the item.
      this.RegisterEventHandlers();
      this.HandleAvailableListChange();
      this.HandleSelectedListChange();
    }
    #endregion

    #region Methods

    /// <summary>
    /// Register Property change events
    /// </summary>
    private void RegisterEventHandlers()
    {
      // ResetSelectedRoleEvents also attaches to the current role, so a change of its
      // CanEditLibrary refreshes IsEnabled.
      FluidDisplayItem.PropertyChanged += OnFluidDisplayItemPropertyChangeEventHandler;
      ClientDataModel.PropertyChanged += OnClientDataModelPropertyChangeEventHandler;
      this.ResetSelectedRoleEvents();
    }

    /// <summary>
    /// Removes Property change events
    /// </summary>
    public void UnregisterEventHandlers()
    {
      // Until this runs, the item, the client data model and the role keep references to this view
      // model through their events.
      FluidDisplayItem.PropertyChanged -= OnFluidDisplayItemPropertyChangeEventHandler;
      ClientDataModel.PropertyChanged -= OnClientDataModelPropertyChangeEventHandler;

      if (ClientDataModel.SelectedRole != null)
      {
        ClientDataModel.SelectedRole.PropertyChanged -= OnSelectedRolePropertyChangeEventHandler;
      }
    }

    private void OnFluidDisplayItemPropertyChangeEventHandler(object sender, PropertyChangedEventArgs arg)
    {
      // Notifications from other senders are forwarded unchanged; the helpers below cast the
      // sender to IFluidDisplayItem and rely on this check.
      if (!(sender is IFluidDisplayItem))
      {
        this.OnPropertyChanged(arg);
        return;
      }
      if (arg.PropertyName == "Visibility")
      {
        // An empty property name tells bindings that every property changed, since nearly all
        // properties here depend on Visibility.
        this.OnPropertyChanged(string.Empty);
        return;
      }
      if (arg.PropertyName == "UomUnit")
      {
        // FloatValue is shown in UomUnit, so a new unit changes the displayed number even though
        // the stored base value is the same.
        this.OnPropertyChanged(arg);
        this.OnPropertyChanged("FloatValue");
        return;
      }
      if (arg.PropertyName == "NumericValue")
      {
        // NumericValue backs a different view property for each control type.
        this.HandleNumericValueChange(sender, arg);
        return;
      }
      if (arg.PropertyName == "TextValue")
      {
        this.HandleTextValueChange(sender, arg);
        return;
      }
      if (arg.PropertyName == "AvailableList")
      {
        this.HandleAvailableListChange();
        return;
      }
      if (arg.PropertyName == "SelectedList")
      {
        this.HandleSelectedListChange();
        return;
      }
      if (arg.PropertyName == "Badge")
      {
        this.OnPropertyChanged(arg);
        // The item's Badge change also refreshes BadgeVisible and BadgeText, which are derived
        // from ErrorText.
        this.OnPropertyChanged("BadgeVisible");
        this.OnPropertyChanged("BadgeText");
        return;
      }
      this.OnPropertyChanged(arg);
    }

    private void HandleNumericValueChange(object sender, PropertyChangedEventArgs arg)
    {
      switch (((IFluidDisplayItem)sender).Control)
      {
        case FluidDefinition.ControlType.Float:
          this.OnPropertyChanged("FloatValue");
          break;
        case FluidDefinition.ControlType.CheckBox:
          this.OnPropertyChanged("CheckValue");
          break;
        case FluidDefinition.ControlType.RadioButton:
          this.OnPropertyChanged("RadioValue");
          break;
        default:
          this.OnPropertyChanged(arg);
          break;
      }
    }

    private void HandleTextValueChange(object sender, PropertyChangedEventArgs arg)
    {
      switch (((IFluidDisplayItem)sender).Control)
      {
        // Both text controls keep the name TextValue, and ListBox maps to ComboValue; other
        // controls, including Bank and Button, get the original notification.
        case FluidDefinition.ControlType.MultiValueText:
        case FluidDefinition.ControlType.SingleValueText:
          this.OnPropertyChanged("TextValue");
          break;
        case FluidDefinition.ControlType.ListBox:
          this.OnPropertyChanged("ComboValue");
          break;
        default:
          this.OnPropertyChanged(arg);
          break;
      }
    }

    /// <summary>
    /// Update band on table change
    /// </summary>
    private void HandleAvailableListChange()
    {
      // The collection is rebuilt only when content or order really differs, so a repeated
      // notification with the same list raises no Reset on the bound collection.
      if (CheckListEquality(AvailableBankList, FluidDisplayItem.AvailableList)) return;

      AvailableBankList.Clear();
      // Items are copied into the existing collection because the property is get-only and
      // bindings hold this instance.
      foreach (var item in FluidDisplayItem.AvailableList) AvailableBankList.Add(item);

      this.OnPropertyChanged("AvailableBankList");
    }

    /// <summary>
    /// Update band on table change
    /// </summary>
    private void HandleSelectedListChange()
    {
      if (CheckListEquality(SelectedBankList, FluidDisplayItem.SelectedList)) return;

      SelectedBankList.Clear();
      foreach (var item in FluidDisplayItem.SelectedList) SelectedBankList.Add(item);

      this.OnPropertyChanged("SelectedBankList");
    }

    /// <summary>
    /// Checks If two lists are equal
    /// </summary>
    /// <param name="oldList"> oldList to check</param>
    /// <param name="newList"> newlist to Check</param>
    /// <returns>return <c>true</c> if lists are equal</returns>
    internal static bool CheckListEquality(ObservableCollection<string> oldList, List<string> newList)
    {
      // Lists are equal only with the same length and the same strings in the same order;
      // ["A","B"] against ["B","A"] returns false. Neither list may be null.
      var count = oldList.Count;
      if (newList.Count != count) return false;

      for (var i = 0; i < count; i++)
      {
        // String inequality here is ordinal and case-sensitive, so "a" and "A" differ.
        if (oldList[i] != newList[i]) return false;
      }

      return true;
    }

    /// <summary>
    /// Event handler for SelectedRole property change
    /// </summary>
    /// <param name="sender"> event sender </param>
    /// <param name="e"> event argument </param>
    private void OnSelectedRolePropertyChangeEventHandler(object sender, PropertyChangedEventArgs e)
    {
      // Check if the property name changed was CanEditLibrary
      if (e.PropertyName != "CanEditLibrary")
      {
        return;
      }

      // IsEnabled depends on CanEditModelLibrary, which is refreshed through IsEnabled.
      this.OnPropertyChanged("IsEnabled");
    }

    /// <summary>
    /// Event handler for ClientDataModel property change
    /// </summary>
    /// <param name="sender"> event sender </param>
    /// <param name="e"> event argument </param>
    private void OnClientDataModelPropertyChangeEventHandler(object sender, PropertyChangedEventArgs e)
    {
      // Check if the property name is SelectedRole
      if (e.PropertyName != "SelectedRole")
      {
        return;
      }

      // The selected role object was replaced, so the handler moves to the new role and IsEnabled
      // is re-evaluated because CanEditModelLibrary returns false when no role is selected.
      this.ResetSelectedRoleEvents();
      this.OnPropertyChanged("IsEnabled");
    }

    /// <summary>
    /// The role that currently holds OnSelectedRolePropertyChangeEventHandler, kept so the handler
    /// can be removed from it after SelectedRole points elsewhere.
    /// </summary>
    private Role subscribedRole;

    /// <summary>
    /// Resets (removes and adds) for the new SelectedRole object
    /// </summary>
    private void ResetSelectedRoleEvents()
    {
      if (this.subscribedRole != null)
      {
        this.subscribedRole.PropertyChanged -= OnSelectedRolePropertyChangeEventHandler;
      }

      var selectedRole = ClientDataModel.SelectedRole;
      this.subscribedRole = selectedRole;
      if (selectedRole != null)
      {
        // Remove the event handle if added previously
        selectedRole.PropertyChanged -= OnSelectedRolePropertyChangeEventHandler;
        selectedRole.PropertyChanged += OnSelectedRolePropertyChangeEventHandler;
      }
    }

    #endregion Methods

    #region Properties
    public IFluidDisplayItem FluidDisplayItem { get; }
    /// <summary>
    /// Every visibility except Hidden shows the item; IsEnabled further requires exactly Enabled
    /// and edit rights.
    /// </summary>
    public bool IsVisible => (FluidDisplayItem.Visibility != FluidDefinition.VisibilityType.Hidden);
    public bool IsEnabled => (CanEditModelLibrary && FluidDisplayItem.Visibility == FluidDefinition.VisibilityType.Enabled);
    public bool CanEditModelLibrary
    {
      get
      {
        // Returns true only when a role is selected and the item's Owner is an IFluidType whose
        // CanEditModelLibrary is true; the role is checked only for null.
        var clientRole = ClientDataModel.SelectedRole;
        if (clientRole == null)
        {
          return false;
        }

        var owner = this.FluidDisplayItem.Owner;
        if (!(owner is IFluidType fluidType))
        {
          return false;
        }

        if (!fluidType.CanEditModelLibrary)
        {
          return false;
        }

        var ownerFluidType = owner as IFluidType;
        return (ownerFluidType?.CanEditModelLibrary ?? false);
      }
    }

    /// <summary>
    /// Caption and Header items show their label as Heading, while Label below serves input-style
    /// controls; null hides either text.
    /// </summary>
    public string Heading => IsVisible && IsOneOf(FluidDefinition.ControlType.Caption, FluidDefinition.ControlType.Header) ? FluidDisplayItem.Label : null;
    public string Indent => FluidDisplayItem.Indent ? "1" : "0";
    public string LabelSpan => FluidDisplayItem.Indent ? "1" : "2";
    public string ControlSpan => FluidDisplayItem.Indent ? "4" : "5";
    public string Label
    {
      get
      {
        return IsVisible && IsOneOf(
          FluidDefinition.ControlType.Float,
          FluidDefinition.ControlType.Button,
          FluidDefinition.ControlType.MultiValueText,
          FluidDefinition.ControlType.Bank,
          FluidDefinition.ControlType.ListBox,
          FluidDefinition.ControlType.SingleValueText) ? FluidDisplayItem.Label : null;
      }
    }

    /// <summary>
    /// BadgeVisible needs ErrorText to be non-null; Badge is true when ErrorText is null or empty.
    /// </summary>
    public bool BadgeVisible => this.IsVisible && FluidDisplayItem.ErrorText != null;
    public bool Badge => string.IsNullOrEmpty(FluidDisplayItem.ErrorText);
    public string BadgeText => FluidDisplayItem.ErrorText;

    public bool FloatVisible => this.IsVisible && FluidDisplayItem.Control == FluidDefinition.ControlType.Float;
    /// <summary>
    /// The stored NumericValue is in BaseUnit and is converted to the chosen UomUnit for display;
    /// null when the item is not a visible Float or holds no value.
    /// </summary>
    public double? FloatValue
    {
      get
      {
        if (!this.FloatVisible)
        {
          return null;
        }

        return FluidDisplayItem.NumericValue == null
          ? null
          : ConvertValue(FluidDisplayItem.NumericValue.Value, FluidDisplayItem.BaseUnit, FluidDisplayItem.UomUnit);
      }
    }

    private void UpdateFloatValue(object parameter)
    {
      // Blank text clears the value by sending "NoValue", but only when a value exists; any other
      // text must parse, e.g. "1.5" gives 1.5 regardless of the user's locale.
      var text = parameter as string;

      if (string.IsNullOrWhiteSpace(text))
      {
        if (FluidDisplayItem.NumericValue != null)
        {
          FluidDisplayItem.UpdateValueOnServer("NoValue", true);
        }
      }
      else
      {
        double baseValue;
        try
        {
          baseValue = this.GetBaseValue(text);
        }
        catch (FormatException)
        {
          // Re-raising FloatValue makes the view read the stored value again, discarding
          // unparsable text.
          this.OnPropertyChanged("FloatValue");
          return;
        }
        if (FluidDisplayItem.NumericValue == null)
        {
          // Both branches send the same update: here when there was no value, below when the new
          // base value differs exactly from the stored one.
          FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.NumericValue), baseValue, null);
        }
        else if (FluidDisplayItem.NumericValue.Value != baseValue)
        {
          FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.NumericValue), baseValue, null);
        }
      }
    }

    private double GetBaseValue(string text)
    {
      var value = Convert.ToDouble(text, CultureInfo.InvariantCulture);
      // The reverse direction of FloatValue: typed text is in UomUnit and is stored in BaseUnit.
      return this.ConvertValue(value, FluidDisplayItem.UomUnit, FluidDisplayItem.BaseUnit);
    }

    internal double ConvertValue(double value, string fromUnit, string toUnit)
    {
      // The value passes through unchanged when the item has no unit class or either unit name is
      // empty; otherwise the item's converter does the conversion for that class.
      return string.IsNullOrEmpty(FluidDisplayItem.UomClass)
          || string.IsNullOrEmpty(fromUnit)
          || string.IsNullOrEmpty(toUnit)
        ? value
        : FluidDisplayItem.UomConverter().Convert(toUnit, fromUnit, FluidDisplayItem.UomClass, value);
    }

    public bool UomVisible => this.IsVisible && FluidDisplayItem.Control == FluidDefinition.ControlType.Float && !string.IsNullOrEmpty(FluidDisplayItem.UomClass);
    public string UomClass => this.UomVisible ? FluidDisplayItem.UomClass : null;
    /// <summary>
    /// An empty unit list is exposed as null, like a missing one.
    /// </summary>
    public IReadOnlyList<string> UomList => this.UomVisible && FluidDisplayItem.UomList != null && FluidDisplayItem.UomList.Count > 0 ? FluidDisplayItem.UomList : null;
    public string UomUnit
    {
      // The getter shows the display name of the internal unit; the setter maps a display name
      // back to the internal name before sending it, and ignores empty selections.
      get => this.UomVisible ? BaseUomConverter.GetUOMDisplayName(this.UomClass, FluidDisplayItem.UomUnit) : null;
      set
      {
        if (string.IsNullOrEmpty(value) || string.CompareOrdinal(value, FluidDisplayItem.UomUnit) == 0)
        {
          return;
        }
        
        FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.UomUnit), BaseUomConverter.GetUomInternalName(this.UomClass, value));
      }
    }
    /// <summary>
    /// Only visible Float items expose FixedUom.
    /// </summary>
    public string FixedUom => this.FloatVisible ? FluidDisplayItem.FixedUom : null;

    public bool TextVisible => this.IsVisible && this.IsOneOf(
      FluidDefinition.ControlType.Button,
      FluidDefinition.ControlType.MultiValueText,
      FluidDefinition.ControlType.SingleValueText);
    public string TextValue
    {
      get => this.TextVisible ? FluidDisplayItem.TextValue : null;
      set
      {
        // Only an ordinal difference is sent; null compared with null counts as equal.
        if (string.CompareOrdinal(value, FluidDisplayItem.TextValue) != 0)
        {
          FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.TextValue), value);
        }
      }
    }

    public string Bank => FluidDisplayItem.Bank;
    public bool CollapsedBankVisible
    {
      get
      {
        // These two getters also reset bankExpanded when the item is disabled or hidden, so a
        // re-enabled bank reappears collapsed.
        if (FluidDisplayItem.Control != FluidDefinition.ControlType.Bank)
        {
          return false;
        }
        if (!IsEnabled || !IsVisible)
        {
          bankExpanded = false;
        }

        return IsVisible && !bankExpanded;
      }
    }
    public bool ExpandedBankVisible
    {
      get
      {
        if (FluidDisplayItem.Control != FluidDefinition.ControlType.Bank)
        {
          return false;
        }
        if (!IsEnabled || !IsVisible)
        {
          bankExpanded = false;
        }
        return IsVisible && bankExpanded;
      }
    }
    /// <summary>
    /// Set only by UpdateMoveButtons, which raises their change notifications itself.
    /// </summary>
    public bool MoveUpEnabled { get; private set; }
    public bool MoveDownEnabled { get; private set; }
    public bool MoveLeftEnabled { get; private set; }
    public bool MoveRightEnabled { get; private set; }

    /// <summary>
    /// View-only expanded state of a Bank item; expanding also sends "Expand" to the server.
    /// </summary>
    private bool bankExpanded;
    public ICommand ExpandClickedCommand { get; set; }
    internal void ExpandClicked(object parameter)
    {
      // Removing and reinserting the selected entry keeps the list the same but raises remove and
      // add notifications; the stored indices are not reset here.
      ClearSelection(selectedBankItem, SelectedBankList);
      ClearSelection(availableBankItem, AvailableBankList);

      FluidDisplayItem.UpdateValueOnServer("Expand", true);

      bankExpanded = true;
      OnPropertyChanged("CollapsedBankVisible");
      OnPropertyChanged("ExpandedBankVisible");
    }

    public ICommand CollapseClickedCommand { get; set; }
    private void CollapseClicked(object parameter)
    {
      ClearSelection(selectedBankItem, SelectedBankList);
      ClearSelection(availableBankItem, AvailableBankList);
      bankExpanded = false;
      OnPropertyChanged("CollapsedBankVisible");
      OnPropertyChanged("ExpandedBankVisible");
    }
    public ICommand MoveLeftClickedCommand { get; set; }
    internal void MoveLeftClicked(object parameter)
    {
      // The chosen available entry is copied to the end of the selected list and stays in the
      // available list; UpdateMoveButtons then turns MoveLeft off because the entry is now
      // selected. A -1 index throws.
      var item = AvailableBankList[availableBankItem];
      SelectedBankList.Add(item);
      UpdateMoveButtons();
      UpdateBanksOnServer();
    }

    public ICommand MoveRightClickedCommand { get; set; }
    internal void MoveRightClicked(object parameter)
    {
      // The entry leaves the selected list only; selectedBankItem is not adjusted here.
      SelectedBankList.RemoveAt(selectedBankItem);
      UpdateBanksOnServer();
    }

    public ICommand MoveUpClickedCommand { get; set; }
    internal void MoveUpClicked(object parameter)
    {
      // Swaps the selected entry with the one above: [A,B,C] with index 2 takes B, removes it to
      // give [A,C], inserts it at 2 to give [A,C,B], and the index becomes 1 so C stays selected.
      var item = SelectedBankList[selectedBankItem - 1];

      SelectedBankList.RemoveAt(selectedBankItem - 1);
      SelectedBankList.Insert(selectedBankItem, item);
      selectedBankItem--;
      UpdateMoveButtons();
      UpdateBanksOnServer();
    }

    public ICommand MoveDownClickedCommand { get; set; }
    internal void MoveDownClicked(object parameter)
    {
      // Swaps with the entry below: [A,B,C] with index 0 takes B, gives [A,C], inserts at 0 for
      // [B,A,C], and the index becomes 1 so A stays selected.
      var item = SelectedBankList[selectedBankItem + 1];
      SelectedBankList.RemoveAt(selectedBankItem + 1);
      SelectedBankList.Insert(selectedBankItem, item);
      selectedBankItem++;
      UpdateMoveButtons();
      UpdateBanksOnServer();
    }

    private void UpdateBanksOnServer()
    {
      // The selected order is sent as one comma-joined TextValue, e.g. "A,C,B"; a later
      // SelectedList in the same order leaves the collection untouched in
      // HandleSelectedListChange.
      FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.TextValue), string.Join(",", SelectedBankList));
    }

    public DelegateCommand<int> SelectedListChangedCommand { get; set; }

    private void SelectedListChanged(int parameter)
    {
      // -1 means nothing is selected; selecting in one list clears the other list's selection so
      // only one list has a selected entry.
      selectedBankItem = parameter;

      if (selectedBankItem != -1)
      {
        ClearSelection(availableBankItem, AvailableBankList);
      }

      UpdateMoveButtons();
    }

    public DelegateCommand<int> AvailableListChangedCommand { get; set; }

    private void AvailableListChanged(int parameter)
    {
      availableBankItem = parameter;

      if (availableBankItem != -1)
      {
        ClearSelection(selectedBankItem, SelectedBankList);
      }

      UpdateMoveButtons();
    }
    /// <summary>
    /// Indices into SelectedBankList and AvailableBankList, -1 for none; set by the list-changed
    /// commands and shifted by the up and down moves.
    /// </summary>
    internal int selectedBankItem = -1;
    internal int availableBankItem = -1;
    public ObservableCollection<string> SelectedBankList { get; } = new ObservableCollection<string>();
    public ObservableCollection<string> AvailableBankList { get; } = new ObservableCollection<string>();

    private static void ClearSelection(int index, ObservableCollection<string> list)
    {
      if (index == -1) return;

      var item = list[index];
      list.RemoveAt(index);
      list.Insert(index, item);
    }

    private void UpdateMoveButtons()
    {
      // Up needs a selected entry that is not first, down one that is not last, left an available
      // entry not already selected, right any selected entry; with two entries and index 1, up is
      // on and down is off.
      MoveUpEnabled = selectedBankItem != -1 && SelectedBankList.Count > 1 && selectedBankItem != 0;
      MoveDownEnabled = selectedBankItem != -1 && SelectedBankList.Count > 1 && selectedBankItem != SelectedBankList.Count - 1;
      MoveLeftEnabled = availableBankItem != -1 && !SelectedBankList.Contains(AvailableBankList[availableBankItem]);
      MoveRightEnabled = selectedBankItem != -1;
      // The Move properties are plain auto-properties, so their notifications are raised here by
      // hand.
      OnPropertyChanged("MoveUpEnabled");
      OnPropertyChanged("MoveDownEnabled");
      OnPropertyChanged("MoveLeftEnabled");
      OnPropertyChanged("MoveRightEnabled");
    }

    public bool ComboBoxVisible => IsVisible && FluidDisplayItem.Control == FluidDefinition.ControlType.ListBox;
    public List<string> ComboOptions => ComboBoxVisible ? FluidDisplayItem.ComboOptions : null;

    public string ComboValue
    {
      // ComboValue and TextValue share the item's TextValue; the control type decides which one
      // shows it.
      get => ComboBoxVisible ? FluidDisplayItem.TextValue : null;
      set
      {
        if (string.CompareOrdinal(value, FluidDisplayItem.TextValue) != 0)
        {
          FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.TextValue), value);
        }
      }
    }

    public bool CheckBoxVisible => IsVisible && FluidDisplayItem.Control == FluidDefinition.ControlType.CheckBox;
    public string CheckBoxText => CheckBoxVisible ? FluidDisplayItem.Label : null;
    public bool CheckValue
    {
      // Any positive NumericValue counts as checked and null counts as 0, so checking an unset box
      // sends 1 and unchecking it sends nothing.
      get => CheckBoxVisible ? (FluidDisplayItem.NumericValue ?? 0) > 0 : false;
      set
      {
        var previous = FluidDisplayItem.NumericValue ?? 0;
        var newValue = value ? 1d : 0d;
        if ((int)newValue != (int)previous)
        {
          FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.NumericValue), newValue, null);
        }
      }
    }

    public bool RadioButtonVisible =>
      IsVisible && FluidDisplayItem.Control == FluidDefinition.ControlType.RadioButton;
    public string RadioButtonGroup { get; private set; }
    public string RadioButtonText => RadioButtonVisible ? FluidDisplayItem.Label : null;
    public bool RadioValue
    {
      // Only checking is sent; an attempt to uncheck a selected button sends nothing and re-raises
      // RadioValue so the view shows the stored state again.
      get => RadioButtonVisible ? (FluidDisplayItem.NumericValue ?? 0) > 0 : false;
      set
      {
        var previous = FluidDisplayItem.NumericValue ?? 0;
        var newValue = value ? 1d : 0d;
        if ((int)newValue != (int)previous)
        {
          if ((int)newValue == 1)
            FluidDisplayItem.UpdateValueOnServer(nameof(FluidDisplayItem.NumericValue), newValue, null);
          else
            this.OnPropertyChanged("RadioValue");
        }
      }
    }

    /// <summary>
    /// Built only for the listed controls with a non-blank VarName without a dot; VarName "Density"
    /// gives "FluidType.Density", and "A.B" gives null.
    /// </summary>
    public string Keyword => IsVisible && this.IsOneOf(
      FluidDefinition.ControlType.Float,
      FluidDefinition.ControlType.SingleValueText,
      FluidDefinition.ControlType.ListBox,
      FluidDefinition.ControlType.CheckBox,
      FluidDefinition.ControlType.RadioButton,
      FluidDefinition.ControlType.MultiValueText) && !string.IsNullOrWhiteSpace(FluidDisplayItem.VarName) && !FluidDisplayItem.VarName.Contains('.') ? "FluidType." + FluidDisplayItem.VarName : null;

    /// <summary>
    /// Unlike Keyword, Tooltip includes Button and Bank and leaves out CheckBox and RadioButton.
    /// </summary>
    public string Tooltip => IsVisible && this.IsOneOf(
      FluidDefinition.ControlType.Float,
      FluidDefinition.ControlType.SingleValueText,
      FluidDefinition.ControlType.ListBox,
      FluidDefinition.ControlType.Button,
      FluidDefinition.ControlType.Bank,
      FluidDefinition.ControlType.MultiValueText) && !string.IsNullOrWhiteSpace(FluidDisplayItem.Tooltip) ? FluidDisplayItem.Tooltip : null;

    /// <summary>
    /// Uses the bare VarName under the same VarName rules as Keyword, for all eight listed control
    /// types.
    /// </summary>
    public string Automation => !IsVisible ? null :
      this.IsOneOf(
        FluidDefinition.ControlType.Float,
        FluidDefinition.ControlType.SingleValueText,
        FluidDefinition.ControlType.ListBox,
        FluidDefinition.ControlType.Button,
        FluidDefinition.ControlType.Bank,
        FluidDefinition.ControlType.MultiValueText,
        FluidDefinition.ControlType.CheckBox,
        FluidDefinition.ControlType.RadioButton) && !string.IsNullOrWhiteSpace(FluidDisplayItem.VarName) && !FluidDisplayItem.VarName.Contains('.') ? FluidDisplayItem.VarName : null;
    #endregion

    #region Utility Methods
    /// <summary>
    /// Linear check of the current Control against the given types; no arguments returns false.
    /// </summary>
    private bool IsOneOf(params FluidDefinition.ControlType[] types)
    {
      foreach (var type in types)
      {
        if (FluidDisplayItem.Control == type)
        {
          return true;
        }
      }
      return false;
    }
    #endregion
  }
}
