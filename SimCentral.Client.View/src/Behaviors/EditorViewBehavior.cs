/*
 * Sets up an editor view model when it becomes the DataContext of a ContentControl, for model,
 * port and fluid editors. The DataContextChanged handler is hooked on Loaded and unhooked on
 * Unloaded, so DataContext changes that happen while the control is unloaded are not processed. On
 * each change, three handlers run in turn, and each acts only when the new value is of its own
 * editor type. For that type, a handler adds listeners to the editor and its child view models,
 * creates an icon editor if none exists, and copies the name and key full name into Name and
 * ModelType. Port and fluid editors that are replaced also have their listeners removed; model
 * editors do not.
 */
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Microsoft.Xaml.Behaviors;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.FluidEditor;
using SimCentral.Client.ViewModel.ModelEditor;
using SimCentral.Client.ViewModel.PortEditor;

namespace SimCentral.Client.View.Behaviors
{
    /// <summary>
    /// Meant to be attached to the ContentControl that hosts one of the editors; the behavior keeps
    /// no state of its own.
    /// </summary>
    public class EditorViewBehavior : Behavior<ContentControl>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            // DataContextChanged is not subscribed here but on Loaded, which ties the listener
            // wiring to the periods when the control is in the visual tree.
            AssociatedObject.Loaded += AssociatedObjectLoaded;
            AssociatedObject.Unloaded += AssociatedObjectUnloaded;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            AssociatedObject.Unloaded -= AssociatedObjectUnloaded;

            base.OnDetaching();
        }

        private void AssociatedObjectUnloaded(object sender, RoutedEventArgs e)
        {
            // After Unloaded, DataContext changes are ignored until the next Loaded subscribes
            // again.
            AssociatedObject.DataContextChanged -= AssociatedObjectDataContextChanged;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.DataContextChanged += AssociatedObjectDataContextChanged;
        }
        
        // ReSharper disable once UnusedParameter.Local
        private static void AssociatedObjectDataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            // Each call checks the type of e.NewValue or e.OldValue itself, so one change can both
            // set up a new editor and tear down the old one.
            ChangeDataContextToModelEditorViewModel(e);
            ChangeDataContextToPortEditorViewModel(e);
            ChangeDataContextToFluidEditorViewModel(e);
        }

        private static void ChangeDataContextToModelEditorViewModel(DependencyPropertyChangedEventArgs e)
        {
            // A null new value, such as a cleared DataContext, fails the pattern match and skips
            // all setup.
            if (e.NewValue is ModelEditorViewModel currentModelEditorViewModel)
            {
                // The editor's own listeners are added before the listeners of its children.
                currentModelEditorViewModel.AddModelTemplateListeners();
                AddModelTemplateChildrenListeners(currentModelEditorViewModel);
                // The icon editor is created only once, so a view model that becomes the
                // DataContext again keeps its existing icon editor.
                if (currentModelEditorViewModel.IconsEditor == null)
                {
                    currentModelEditorViewModel.SetIconEditor();
                }

                // Name and ModelType are reassigned from Model on every activation, replacing
                // whatever values the view model held before.
                currentModelEditorViewModel.Name = currentModelEditorViewModel.Model.Name;
                currentModelEditorViewModel.ModelType = currentModelEditorViewModel.Model.PrimaryKeyInfo.FullName;
            }
        }

        private static void ChangeDataContextToPortEditorViewModel(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is PortEditorViewModel currentPortEditorViewModel)
            {
                currentPortEditorViewModel.AddPortTemplateListeners();
                AddPortTemplateChildrenListeners(currentPortEditorViewModel);
                // Unlike the model branch, Name and ModelType are set here before the icon editor
                // is created.
                currentPortEditorViewModel.Name = currentPortEditorViewModel.PortTemplate.Name;
                currentPortEditorViewModel.ModelType = currentPortEditorViewModel.PortTemplate.PrimaryKeyInfo.FullName;
                if (currentPortEditorViewModel.IconsEditor == null)
                {
                    currentPortEditorViewModel.SetIconEditor();
                }
            }

            // The as-cast gives null for a null or non-port old value, and the null-conditional
            // check also skips an old editor whose PortTemplate is null.
            var oldPortEditorViewModel = e.OldValue as PortEditorViewModel;
            if (oldPortEditorViewModel?.PortTemplate != null)
            {
                oldPortEditorViewModel.RemovePortTemplateListeners();
            }
        }

        private static void ChangeDataContextToFluidEditorViewModel(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is FluidEditorViewModel currentFluidEditorViewModel)
            {
                currentFluidEditorViewModel.AddFluidTypeListeners();
                AddFluidTemplateChildrenListeners(currentFluidEditorViewModel);
                currentFluidEditorViewModel.Name = currentFluidEditorViewModel.FluidType.Name;
                currentFluidEditorViewModel.ModelType =
                    currentFluidEditorViewModel.FluidType.PrimaryKeyInfo.FullName;
                if (currentFluidEditorViewModel.IconsEditor == null)
                {
                    currentFluidEditorViewModel.SetIconEditor();
                }
            }

            // Same teardown rule as for ports: listeners are removed only when the old fluid
            // editor still has a FluidType.
            var oldFluidEditorViewModel = e.OldValue as FluidEditorViewModel;
            if (oldFluidEditorViewModel?.FluidType != null)
            {
                oldFluidEditorViewModel.RemoveFluidTypeListeners();
            }
        }

        private static void AddFluidTemplateChildrenListeners(FluidEditorViewModel currentFluidEditorViewModel)
        {
            foreach (var fluidEditorComponentViewModel in currentFluidEditorViewModel.FluidEditorComponents)
            {
                fluidEditorComponentViewModel.AddFluidComponentListeners();
            }
        }

        /// <summary>
        /// Port templates get only the three child kinds reachable through EditorViewModelBase:
        /// parameters, conditions and variables.
        /// </summary>
        private static void AddPortTemplateChildrenListeners(EditorViewModelBase currentModelEditorViewModel)
        {
            AddParameterTemplateListeners(currentModelEditorViewModel);
            AddConditionTemplateListeners(currentModelEditorViewModel);
            AddVariableTemplateListeners(currentModelEditorViewModel);
        }

        /// <summary>
        /// Model templates get the same three child kinds as ports, plus model and port
        /// declarations, connections, equations, externals and custom messages.
        /// </summary>
        private static void AddModelTemplateChildrenListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            AddParameterTemplateListeners(currentModelEditorViewModel);
            AddConditionTemplateListeners(currentModelEditorViewModel);
            AddVariableTemplateListeners(currentModelEditorViewModel);
            AddModelTemplateListeners(currentModelEditorViewModel);
            AddPortDeclarationListeners(currentModelEditorViewModel);
            AddConnectionTemplateListeners(currentModelEditorViewModel);
            AddEquationTemplateListeners(currentModelEditorViewModel);
            AddExternalTemplateListeners(currentModelEditorViewModel);
            AddCustomMessageTemplateListeners(currentModelEditorViewModel);
        }

        private static void AddParameterTemplateListeners(EditorViewModelBase currentModelEditorViewModel)
        {
            foreach (var modelEditorParameterViewModel in currentModelEditorViewModel.ModelEditorParameters)
            {
                modelEditorParameterViewModel.AddParameterTemplateListeners();
            }
        }

        private static void AddConditionTemplateListeners(EditorViewModelBase currentModelEditorViewModel)
        {
            foreach (var modelEditorConditionViewModel in currentModelEditorViewModel.ModelEditorConditions)
            {
                modelEditorConditionViewModel.AddConditionTemplateListeners();
            }
        }

        private static void AddVariableTemplateListeners(EditorViewModelBase currentModelEditorViewModel)
        {
            foreach (var modelEditorVariableViewModel in currentModelEditorViewModel.ModelEditorVarModels)
            {
                modelEditorVariableViewModel.AddVariableTemplateListeners();
            }
        }

        private static void AddModelTemplateListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            // Nested model editors are wired with AddModelDeclarationListeners, which is the same
            // call used for the port editors below.
            foreach (var modelEditorModelViewModel in currentModelEditorViewModel.ModelsEditorViewModels)
            {
                modelEditorModelViewModel.AddModelDeclarationListeners();
            }
        }

        private static void AddPortDeclarationListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            foreach (var portEditorsViewModel in currentModelEditorViewModel.PortsEditorViewModels)
            {
                portEditorsViewModel.AddModelDeclarationListeners();
            }
        }

        private static void AddConnectionTemplateListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            foreach (var modelEditorConnectionViewModel in currentModelEditorViewModel.ModelEditorConnections)
            {
                modelEditorConnectionViewModel.AddConnectionTemplateListeners();
            }
        }

        private static void AddEquationTemplateListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            foreach (var modelEditorEquationViewModel in currentModelEditorViewModel.ModelEquations)
            {
                modelEditorEquationViewModel.AddEquationTemplateListeners();
            }
        }

        private static void AddExternalTemplateListeners(ModelEditorViewModel currentModelEditorViewModel)
        {
            foreach (var modelEditorExternalViewModel in currentModelEditorViewModel.ModelEditorExternals)
            {
                modelEditorExternalViewModel.AddExternalTemplateListeners();
            }
        }

        /// <summary>
        /// Accepts any EditorViewModelBase, but in this file it is called only for model editors.
        /// </summary>
        private static void AddCustomMessageTemplateListeners(EditorViewModelBase currentModelEditorViewModel)
        {
            foreach (var modelEditorCustomMessageViewModel in currentModelEditorViewModel.ModelEditorCustomMessages)
            {
                modelEditorCustomMessageViewModel.AddCustomMessageTemplateListeners();
            }
        }
    }
}
