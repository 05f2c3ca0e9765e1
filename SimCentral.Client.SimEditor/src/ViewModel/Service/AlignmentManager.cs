/*
 * Adds an "Align" context-menu group to the simulation editor. Initialize takes most of the
 * commands straight from the diagram's own graph commands. Only variable-reference alignment is
 * done here: it gives every selected variable-reference box the same content width, blocks the
 * calling thread until the new widths read back, then moves the boxes so their left edges line up
 * with the leftmost original left edge. Initialize must run before GetMenuConfiguration, because
 * the menu is built once and keeps whatever command references exist at that moment.
 */
namespace SimCentral.Client.SimEditor.ViewModel.Service {
    using SimCentral.Client.View.CopyPaste;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Input;

    using Syncfusion.UI.Xaml.Diagram;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ViewModel;

    using SimCentral.Client.Shared.Interfaces;
    using SimCentral.Client.SimEditor.Interfaces;
    using SimCentral.Client.SimEditor.View;
    using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

    /// <summary>
    /// NonShared gives each importer its own instance, so the editor field and the cached menu
    /// belong to a single Initialize call.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AlignmentManager : IMenuStrategy, ISimEditorPlugin {
        /// <summary>
        /// These strings only supply the gesture text shown beside menu items. The real key
        /// bindings come from the GestureCommand attributes, so the two must be kept in step by
        /// hand.
        /// </summary>
        public static string AlignLeftInputGestureHelper { get; } = "Ctrl+Left";
        public static string AlignRightInputGestureHelper { get; } = "Ctrl+Right";
        public static string AlignTopInputGestureHelper { get; } = "Ctrl+Up";
        public static string AlignBottomInputGestureHelper { get; } = "Ctrl+Down";
        public static string SameWidthInputGestureHelper { get; } = "Ctrl+W";
        public static string SameHeightInputGestureHelper { get; } = "Ctrl+H";
        public static string SpaceDownInputGestureHelper { get; } = "Ctrl+D";
        public static string AlignVariableReferenceInputGestureHelper { get; } = "Ctrl+L";

        /// <summary>
        /// Built on the first GetMenuConfiguration call and then returned for every menu type.
        /// </summary>
        IList<IMenuItem> contextMenu;
        private ISimulationEditorDiagramViewModel editor;

        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.Left)]
        public ICommand AlignLeft { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.Right)]
        public ICommand AlignRight { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.Up)]
        public ICommand AlignTop { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.Down)]
        public ICommand AlignBottom { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.W)]
        public ICommand SameWidth { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.H)]
        public ICommand SameHeight { get; private set; }
        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.D)]
        public ICommand SpaceDown { get; private set; }
        /// <summary>
        /// SpaceAcross has no gesture attribute, and its menu item is given no gesture text.
        /// </summary>
        public ICommand SpaceAcross { get; private set; }

        [GestureCommand(ModifierKeys.Control, KeyStates.Down, Key.L)]
        public ICommand AlignVariableReference { get; private set; }

        public double MenuOrder { get { return 400; } }

        public void Dispose() {
        }

        /// <summary>
        /// Each command is read through a cast of canvas.Info to IGraphInfo, which throws
        /// InvalidCastException if Info is some other type.
        /// </summary>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel) {
            AlignLeft = ((IGraphInfo)canvas.Info).Commands.AlignLeft;
            AlignTop = ((IGraphInfo)canvas.Info).Commands.AlignTop;
            AlignRight = ((IGraphInfo)canvas.Info).Commands.AlignRight;
            AlignBottom = ((IGraphInfo)canvas.Info).Commands.AlignBottom;
            SameWidth = ((IGraphInfo)canvas.Info).Commands.SameWidth;
            SameHeight = ((IGraphInfo)canvas.Info).Commands.SameHeight;
            SpaceDown = ((IGraphInfo)canvas.Info).Commands.SpaceDown;
            SpaceAcross = ((IGraphInfo)canvas.Info).Commands.SpaceAcross;
            // This is the one command implemented by this class. Its CanExecute reads editor,
            // which is assigned on the next line, so it only works once Initialize has returned.
            AlignVariableReference = new DelegateCommand(ExecuteAlignVariableReference, CanExecuteAlignVariableReferences);
            editor = viewModel;
        }

        /// <summary>
        /// Enabled only when at least two items are selected and all of them are
        /// SimVarRefViewModel. For example, two variable references plus any other item gives
        /// false.
        /// </summary>
        private bool CanExecuteAlignVariableReferences() {
            var selectedItems = editor.GetSelectedItems().ToList();
            if (selectedItems.Count > 1) {
                return selectedItems.All(d => (d is SimVarRefViewModel));
            }
            return false;
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType) {
            MenuItem fromInfo(string content, string inputGestureHelper, ICommand command) {
                return new MenuItem() { Content = content, Command = command, InputGestureText = inputGestureHelper };
            }
            // Later calls ignore menuType and return the same list instance.
            if (contextMenu == null) {
                var align = new MenuItem() { Content = "Align" };
                align.AddMenuItem(fromInfo("Align Left", AlignLeftInputGestureHelper, AlignLeft));
                align.AddMenuItem(fromInfo("Align Top", AlignTopInputGestureHelper, AlignTop));
                align.AddMenuItem(fromInfo("Align Right", AlignRightInputGestureHelper, AlignRight));
                align.AddMenuItem(fromInfo("Align Bottom", AlignBottomInputGestureHelper, AlignBottom));
                align.AddMenuItem(fromInfo("Same Width", SameWidthInputGestureHelper, SameWidth));
                align.AddMenuItem(fromInfo("Same Height", SameHeightInputGestureHelper, SameHeight));
                align.AddMenuItem(fromInfo("Space Down", SpaceDownInputGestureHelper, SpaceDown));
                align.AddMenuItem(fromInfo("Space Across", null, SpaceAcross));
                align.AddMenuItem(fromInfo("Align Variable References", null, AlignVariableReference));
                contextMenu = new List<IMenuItem> { align };
            }

            return contextMenu;
        }

        /// <summary>
        /// The order of steps matters. The maximum content width and the left edge are both taken
        /// before any UnitWidth changes. Positioning happens last, so it uses the new widths.
        /// </summary>
        public void ExecuteAlignVariableReference() {
            var variableReferences = editor.GetSelectedItems().OfType<SimVarRefViewModel>().ToList();

            var nameDescriptionValueMaxWidth = GetNameDescriptionValueMaxWidth(variableReferences);

            var minXValue = GetMinimumXValue(variableReferences);
            var widths = new double[variableReferences.Count];

            UpdateWidth(variableReferences, nameDescriptionValueMaxWidth, widths);

            WaitForWidthUpdate(variableReferences, widths);

            LeftAlignVariableReference(variableReferences, minXValue);
        }

        /// <summary>
        /// OffsetX is treated as the box centre, so its left edge is OffsetX - UnitWidth/2. For
        /// example, OffsetX 100 with UnitWidth 60 gives 70. An empty list returns double.MaxValue.
        /// </summary>
        private static double GetMinimumXValue(List<SimVarRefViewModel> variableReferences) {
            double minXValue = double.MaxValue;
            foreach (var simVarRefViewModel in variableReferences) {
                if (simVarRefViewModel.OffsetX - (simVarRefViewModel.UnitWidth / 2) < minXValue) {
                    minXValue = simVarRefViewModel.OffsetX - (simVarRefViewModel.UnitWidth / 2);
                }
            }

            return minXValue;
        }

        /// <summary>
        /// Each final width is 23 + content + units + padding, where padding = max - content, so it
        /// always comes to 23 + max + units. For example, max 120, content 80 and units 20 give
        /// padding 40 and a width of 183. Targets are written into widths in list order.
        /// </summary>
        private static void UpdateWidth(List<SimVarRefViewModel> variableReferences, double nameDescriptionValueMaxWidth, double[] widths) {
            var width2Index = 0;
            foreach (var simVarRefViewModel in variableReferences) {
                var nameWidth = GetNameWidth(simVarRefViewModel);
                var descriptionWidth = GetDescriptionWidth(simVarRefViewModel);
                var nameDescriptionValueWidth = nameWidth + simVarRefViewModel.VariableReferenceViewModel.ValueWidth + descriptionWidth;

                // The unit column counts only when it is not collapsed.
                var unitWidth = simVarRefViewModel.VariableReferenceViewModel.IsUnitsHidden == Visibility.Collapsed ? 0 : simVarRefViewModel.VariableReferenceViewModel.UnitsWidth;

                if (23 + nameDescriptionValueWidth + unitWidth > simVarRefViewModel.UnitWidth) {
                    simVarRefViewModel.UnitWidth = 23 + nameDescriptionValueWidth + unitWidth;
                }

                // Padding is never negative, because the maximum is computed from the same name +
                // value + description sum.
                var padding = nameDescriptionValueMaxWidth - nameDescriptionValueWidth;

                widths[width2Index] = 23 + nameDescriptionValueWidth + unitWidth + padding;
                simVarRefViewModel.UnitWidth = widths[width2Index];
                width2Index++;
            }
        }

        /// <summary>
        /// A collapsed name contributes 0. Otherwise the result is the larger of the measured name
        /// text and the current NameWidth.
        /// </summary>
        private static double GetNameWidth(SimVarRefViewModel simVarRefViewModel) {
            if (simVarRefViewModel.VariableReferenceViewModel.IsNameHidden.Equals(Visibility.Collapsed)) {
                return 0;
            }

            var nameWidth = simVarRefViewModel.VariableReferenceViewModel.MeasureString(simVarRefViewModel.VariableReferenceViewModel.Name, 50);
            return nameWidth > simVarRefViewModel.VariableReferenceViewModel.NameWidth ? nameWidth : simVarRefViewModel.VariableReferenceViewModel.NameWidth;
        }

        /// <summary>
        /// A description counts only when ShowDescription is Visible, whereas a name counts unless
        /// it is Collapsed. A counted description is the larger of its measured and current widths,
        /// plus 1.
        /// </summary>
        private static double GetDescriptionWidth(SimVarRefViewModel simVarRefViewModel) {
            double descriptionWidth = 0;
            if (simVarRefViewModel.VariableReferenceViewModel.ShowDescription.Equals(Visibility.Visible)) {
                descriptionWidth = simVarRefViewModel.VariableReferenceViewModel.MeasureString(simVarRefViewModel.VariableReferenceViewModel.Description, 215);
                descriptionWidth = descriptionWidth > simVarRefViewModel.VariableReferenceViewModel.DescriptionWidth ? descriptionWidth : simVarRefViewModel.VariableReferenceViewModel.DescriptionWidth;
                descriptionWidth += 1;
            }

            return descriptionWidth;
        }

        /// <summary>
        /// Uses the same sum as UpdateWidth, but without the 23 or the unit width. Returns 0 for an
        /// empty list.
        /// </summary>
        private static double GetNameDescriptionValueMaxWidth(List<SimVarRefViewModel> variableReferences) {
            double maxNameDescriptionValueWidth = 0;
            foreach (var simVarRefViewModel in variableReferences) {
                var nameDescriptionValueWidth = GetNameWidth(simVarRefViewModel) + simVarRefViewModel.VariableReferenceViewModel.ValueWidth + GetDescriptionWidth(simVarRefViewModel);

                if (nameDescriptionValueWidth > maxNameDescriptionValueWidth) {
                    maxNameDescriptionValueWidth = nameDescriptionValueWidth;
                }
            }

            return maxNameDescriptionValueWidth;
        }

        /// <summary>
        /// Sets each centre so its left edge lands on minXValue. For example, minX 70 and width 183
        /// give OffsetX 161.5.
        /// </summary>
        private static void LeftAlignVariableReference(List<SimVarRefViewModel> variableReferences, double minXValue) {
            foreach (var simVarRefViewModel in variableReferences) {
                simVarRefViewModel.OffsetX = minXValue + (simVarRefViewModel.UnitWidth / 2);
            }
        }

        /// <summary>
        /// Polls at most 10 times, sleeping 200 ms before each check, so it blocks the calling
        /// thread for up to about 2 seconds. It stops early once every UnitWidth is close to its
        /// target. If the widths never match, it simply returns and positioning goes ahead.
        /// </summary>
        private static void WaitForWidthUpdate(List<SimVarRefViewModel> variableReferences, double[] widths) {
            var count = 0;
            var widthNotMatchFound = true;
            while (count < 10) {
                var width2Index = 0;
                // The flag starts true, so the first round always sleeps and checks.
                if (!widthNotMatchFound) {
                    break;
                }

                Thread.Sleep(200);
                widthNotMatchFound = false;
                // The index advances only on a match, keeping it aligned with widths. The first
                // mismatch ends this round and schedules another.
                foreach (var simVarRefViewModel in variableReferences) {
                    if (simVarRefViewModel.UnitWidth.IsCloseTo(widths[width2Index])) {
                        width2Index++;
                        continue;
                    }

                    widthNotMatchFound = true;
                    break;
                }

                count++;
            }
        }
    }
}
