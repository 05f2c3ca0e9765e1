/*
 * Controls editing of a flowsheet equation view's name and formula editors. A double-click turns
 * edit mode on and starts editing whichever editor is under the pointer, trying the name editor
 * first. When an edit ends, the editor's value is pushed to its binding source and edit mode is
 * turned off. While keyboard focus is inside the view, the behavior listens to the hosting diagram
 * node's selection, to left clicks and to data-access error messages. Losing focus, clicking away
 * from an editing editor, or deselecting the node clears editing. SetEditMode is the single switch
 * that enables hit testing and subscribes the editor events.
 */
using Infragistics.Windows.Editors;
using Infragistics.Windows.Editors.Events;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.DataServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel;
using Syncfusion.UI.Xaml.Diagram;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Ixvoto.Utilities.Logging;
using Mouse = System.Windows.Input.Mouse;

namespace SimCentral.Client.SimEditor.Behaviors
{
    [ExcludeFromCodeCoverage]
    public class FlowsheetEquationEditBehavior : Behavior<FlowsheetEquationView>
    {
        /// <summary>
        /// Casts on every access. A data context of another type throws InvalidCastException, and a
        /// null data context yields null.
        /// </summary>
        private SimFlowsheetEquationViewModel EquationViewModel => (SimFlowsheetEquationViewModel)AssociatedObject.DataContext;

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewMouseDoubleClick += OnAssociatedObjectPreviewMouseDoubleClick;
            this.AssociatedObject.IsKeyboardFocusWithinChanged += OnAssociatedObjectIsKeyboardFocusWithinChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewMouseDoubleClick -= OnAssociatedObjectPreviewMouseDoubleClick;
            this.AssociatedObject.IsKeyboardFocusWithinChanged -= OnAssociatedObjectIsKeyboardFocusWithinChanged;
        }

        /// <summary>
        /// Always unsubscribes before subscribing again, so repeated SetEditMode(true) calls never
        /// stack duplicate handlers. C# ignores removing a handler that is not attached.
        /// </summary>
        public void SetEditMode(bool mode)
        {
            this.AssociatedObject.NameEditor.IsHitTestVisible = mode;
            this.AssociatedObject.FormulaEditor.IsHitTestVisible = mode;
            UnregisterEditorEvents();
            if (mode)
            {
                RegisterEditorsEvents();
            }
        }

        private void RegisterEditorsEvents()
        {
            this.AssociatedObject.PreviewLostKeyboardFocus +=
                OnAssociatedObjectPreviewLostKeyboardFocus;

            this.AssociatedObject.NameEditor.EditModeEnded += OnEditModeEnded;
            this.AssociatedObject.FormulaEditor.EditModeEnded += OnEditModeEnded;

            this.AssociatedObject.NameEditor.EditModeStarting += OnEditModeStarting;
            this.AssociatedObject.FormulaEditor.EditModeStarting += OnEditModeStarting;
        }

        private void UnregisterEditorEvents()
        {
            this.AssociatedObject.FormulaEditor.EditModeStarting -= OnEditModeStarting;
            this.AssociatedObject.NameEditor.EditModeStarting -= OnEditModeStarting;

            this.AssociatedObject.FormulaEditor.EditModeEnded -= OnEditModeEnded;
            this.AssociatedObject.NameEditor.EditModeEnded -= OnEditModeEnded;

            this.AssociatedObject.PreviewLostKeyboardFocus -=
                OnAssociatedObjectPreviewLostKeyboardFocus;
        }

        /// <summary>
        /// Passes each data-access error's key and message to BindingExpressionHelper.ValidateText
        /// with the third argument set to true.
        /// </summary>
        private void DataAccessOnErrorMessageReceived(string key, string message)
        {
            BindingExpressionHelper.ValidateText(key, message, true);
        }

        private void RegisterNodeEvents(Node node)
        {
            node.PropertyChanged += OnNodePropertyChanged;
            this.AssociatedObject.PreviewMouseLeftButtonDown += OnAssociatedObjectPreviewMouseLeftButtonDown;
            // Only the name editor is registered with BindingExpressionHelper.
            // UnregisterNodeEvents removes it by its Uid.
            BindingExpressionHelper.RegisterDependencyObject(this.AssociatedObject.NameEditor);
            this.EquationViewModel.DataAccess.ErrorMessageReceived += DataAccessOnErrorMessageReceived;
        }

        private void UnregisterNodeEvents(Node node)
        {
            node.PropertyChanged -= OnNodePropertyChanged;
            this.AssociatedObject.PreviewMouseLeftButtonDown -= OnAssociatedObjectPreviewMouseLeftButtonDown;
            BindingExpressionHelper.UnregisterDependencyObject(this.AssociatedObject.NameEditor.Uid);
            this.EquationViewModel.DataAccess.ErrorMessageReceived -= DataAccessOnErrorMessageReceived;
        }

        private void OnEditModeStarting(object sender, EditModeStartingEventArgs e)
        {
            EnableFocus(true);
        }

        private void EnableFocus(bool value)
        {
            this.AssociatedObject.NameEditor.Focusable = value;
            this.AssociatedObject.FormulaEditor.Focusable = value;
        }

        private void OnAssociatedObjectIsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Node node = GetNode();

            // On gaining focus, the node handlers are removed before being added, so focus
            // toggling cannot attach them twice. On losing focus, they are removed and both
            // editors leave edit mode, even when no node is found.
            if (this.AssociatedObject.IsKeyboardFocusWithin)
            {
                if (node != null)
                {
                    UnregisterNodeEvents(node);
                    RegisterNodeEvents(node);
                }
            }
            else
            {
                if (node != null)
                {
                    UnregisterNodeEvents(node);
                }
                ClearEdit();
            }
        }

        /// <summary>
        /// Returns true when the click lands on either editor while that editor is in edit mode.
        /// Both editors are tested, and a hit on either one is enough.
        /// </summary>
        private bool HandlePreviewMouseLeftDown(MouseButtonEventArgs me)
        {
            bool result = false;

            HitTestResult htr = PerformHitTestOnInputElement(me, this.AssociatedObject.NameEditor);
            if (htr != null)
            {
                if (this.AssociatedObject.NameEditor.IsInEditMode)
                {
                    result = true;
                }
            }

            htr = PerformHitTestOnInputElement(me, this.AssociatedObject.FormulaEditor);
            if (htr != null)
            {
                if (this.AssociatedObject.FormulaEditor.IsInEditMode)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// A click that is not on an editing editor, or a null event argument, ends editing in both
        /// editors.
        /// </summary>
        private void OnAssociatedObjectPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e != null)
            {
                if (HandlePreviewMouseLeftDown(e))
                {
                    return;
                }
            }

            ClearEdit();
        }

        /// <summary>
        /// The formula editor is tried only when the click missed the name editor. A
        /// NullReferenceException is logged, and any cursor override is reset.
        /// </summary>
        private void OnAssociatedObjectPreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SetEditMode(true);
                if (PerformHitTestAndForceEdit(e, this.AssociatedObject.NameEditor))
                {
                    return;
                }
                PerformHitTestAndForceEdit(e, this.AssociatedObject.FormulaEditor);
            }
            catch (NullReferenceException nullReferenceException)
            {
                LogUtilities.LogError(nullReferenceException);
                Mouse.OverrideCursor = null;
            }
        }

        private static bool PerformHitTestAndForceEdit(MouseButtonEventArgs e, XamTextEditor inputElement)
        {
            HitTestResult htr = PerformHitTestOnInputElement(e, inputElement);
            if (htr != null)
            {
                ForceEditModeForValueEditor(inputElement);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Editing is cleared only when the view no longer holds keyboard focus within it at the
        /// time this event is raised.
        /// </summary>
        private void OnAssociatedObjectPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!this.AssociatedObject.IsKeyboardFocusWithin)
            {
                ClearEdit();
            }
        }

        /// <summary>
        /// Commits the edited value explicitly through the binding of the editor that raised the
        /// event. A sender that matches neither editor, or an editor with no binding, pushes
        /// nothing. SetEditMode(false) then unsubscribes this handler as well.
        /// </summary>
        private void OnEditModeEnded(object sender, RoutedEventArgs e)
        {
            BindingExpression be = null;

            if (this.AssociatedObject.NameEditor.Equals(sender))
            {
                be = this.AssociatedObject.NameEditor.GetBindingExpression(ValueEditor.ValueProperty);
            }
            else if (this.AssociatedObject.FormulaEditor.Equals(sender))
            {
                be = this.AssociatedObject.FormulaEditor.GetBindingExpression(ValueEditor.ValueProperty);
            }

            be?.UpdateSource();

            SetEditMode(false);
        }

        private void OnNodePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Deselecting the node undoes the state set during editing. It leaves edit mode,
            // disables hit testing, and makes the editors unfocusable again after
            // OnEditModeStarting made them focusable.
            if (e.PropertyName == "IsSelected")
            {
                Node node = (Node)sender;
                if (!node.IsSelected)
                {
                    ClearEdit();
                    SetEditMode(false);
                    EnableFocus(false);
                }
            }
        }

        /// <summary>
        /// Walks two TemplatedParent levels, from the view to its templated parent to that
        /// element's templated parent, which is cast to Node. If either cast fails it throws. A
        /// missing second parent gives null.
        /// </summary>
        private Node GetNode()
        {
            if (this.AssociatedObject.TemplatedParent != null)
            {
                var frameworkElement = (FrameworkElement)this.AssociatedObject.TemplatedParent;
                var result = (Node)frameworkElement.TemplatedParent;
                return result;
            }
            else
            {
                return null;
            }
        }

        private void ClearEdit()
        {
            this.AssociatedObject.NameEditor.IsInEditMode = false;
            this.AssociatedObject.FormulaEditor.IsInEditMode = false;
        }

        private static HitTestResult PerformHitTestOnInputElement(MouseButtonEventArgs e, IInputElement inputElement)
        {
            // The point is taken relative to the element, so a non-null hit test result means the
            // pointer lies over that element's visual.
            Point hitTestPoint = e.GetPosition(inputElement);
            var htr = VisualTreeHelper.HitTest((Visual)inputElement, hitTestPoint);
            return htr;
        }

        /// <summary>
        /// Read-only is cleared before StartEditMode so the editor can enter editing. SelectAll
        /// then selects the whole text so typing replaces it.
        /// </summary>
        private static void ForceEditModeForValueEditor(XamTextEditor xamTextEditor)
        {
            xamTextEditor.IsReadOnly = false;
            xamTextEditor.StartEditMode();
            xamTextEditor.SelectAll();
        }
    }
}
