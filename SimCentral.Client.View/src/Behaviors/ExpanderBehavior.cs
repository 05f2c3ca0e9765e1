/*
 * Loads editor sections on demand when the user opens them, by reacting to the Expanded event of
 * an Expander. The expander's Name decides which load flag on the EditorViewModelBase DataContext
 * is set to true, or which load method is called. The Expanded handler is hooked only between
 * Loaded and Unloaded. Collapsing never resets a flag, so each flag goes from false to true at
 * most once through this behavior.
 */
namespace SimCentral.Client.View.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;

    using Ixvoto.Utilities;

    using Microsoft.Xaml.Behaviors;

    using SimCentral.Client.ViewModel.Base;

    public class ExpanderBehavior : Behavior<Expander>
    {
        protected override void OnAttached()
       {
            base.OnAttached();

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
            AssociatedObject.Expanded -= AssociatedObjectExpanded;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.Expanded += AssociatedObjectExpanded;
        }

        // ReSharper disable once UnusedParameter.Local
        private static void AssociatedObjectExpanded(object sender, RoutedEventArgs e)
        {
            var currentExpander = sender as Expander;
            // The sender is expected to be an Expander whose DataContext is an
            // EditorViewModelBase; both are asserted before use.
            AssertUtilities.IsNotNull(currentExpander);

            // ReSharper disable once PossibleNullReferenceException
            var modelEditorViewModel = currentExpander.DataContext as EditorViewModelBase;
            AssertUtilities.IsNotNull(modelEditorViewModel);

            // ReSharper disable once PossibleNullReferenceException
            switch (currentExpander.Name)
            {
                case "ParametersExpander":
                    modelEditorViewModel.IsParameterDataLoaded = true;
                    break;
                case "ConditionsExpander":
                    modelEditorViewModel.IsConditionDataLoaded = true;
                    break;
                case "VariablesExpander":
                    modelEditorViewModel.IsVariableDataLoaded = true;
                    break;
                case "ModelsExpander":
                    modelEditorViewModel.IsModelDataLoaded = true;
                    break;
                case "PortsExpander":
                    // Expanding the ports section also turns on icon loading, and the guard sets
                    // that flag only when it is still false, before the port flag is set.
                    if (!modelEditorViewModel.IsIconDataLoaded)
                    {
                        modelEditorViewModel.IsIconDataLoaded = true;
                    }

                    modelEditorViewModel.IsPortDataLoaded = true;
                    break;
                case "ConnectionsExpander":
                    modelEditorViewModel.IsConnectionDataLoaded = true;
                    break;
                case "EquationsExpander":
                    modelEditorViewModel.IsEquationDataLoaded = true;
                    break;
                case "ExternalExpander":
                    modelEditorViewModel.IsExternalDataLoaded = true;
                    break;
                case "CustomMessagesExpander":
                    modelEditorViewModel.IsCustomMessageDataLoaded = true;
                    break;
                case "GroupsExpander":
                    modelEditorViewModel.IsGroupDataLoaded = true;
                    break;
                case "IconExpander":
                    modelEditorViewModel.IsIconDataLoaded = true;
                    break;
                case "ComponentExpander":
                    // Unlike the flags, the component loads are called on every expansion, not
                    // only the first.
                    modelEditorViewModel.LoadComponents();
                    break;
                case "ComponentDataExpander":
                    modelEditorViewModel.LoadPureComponentData();
                    break;
            }
        }
    }
}
