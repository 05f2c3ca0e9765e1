/*
 * Shared model editor helpers: turning XAML text into a scaled icon for a graphical item, saving
 * icon XAML into a model template, and deciding whether a model can be dropped into another as a
 * submodel. The stream overload validates and stores the XAML, and shows it only when parsing
 * gives a visual element. CanAddSubmodel returns false for invalid drops and shows a message for
 * one case only.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.ViewModel.ModelEditor
{
    public static class ModelEditorViewModelMethods
    {
        public static void UpdateIcon(
            IGraphicalContainer modelTemplate,
            GraphicalItemViewModel graphicalItemViewModel,
            Stream xamlFile,
            IDisplayMessageService displayMessageService,
            string iconKey = null)
        {
            // Disposing the reader also closes the passed stream, so the caller cannot reuse it
            // afterward.
            using (StreamReader streamReader = new StreamReader(xamlFile))
            {
                string text = streamReader.ReadToEnd();
                try
                {
                    object parsedControl = XamlReader.Parse(text);

                    // A null parse result passes this check: its text is still stored below, but
                    // no icon is shown.
                    if (parsedControl != null && !(parsedControl is UIElement))
                    {
                        displayMessageService.DisplayMessage("The root element of the XAML file is not a visual element.", "XAML file error", "Unable to use the selected XAML file as an icon.");
                        return;
                    }

                    GraphicalObject icons = (GraphicalObject)modelTemplate.GetGraphicalObject("Icons");

                    if (string.IsNullOrEmpty(iconKey))
                    {
                        // With no key given, the first key in the Icons dictionary is used; with
                        // an empty dictionary it stays null.
                        iconKey = icons.Icons.Keys.FirstOrDefault();
                    }

                    // Example: key "Small" with DefaultIcon "Small" is stored as "Default"; with
                    // DefaultIcon "Large" it becomes "Icon.Small". A null key gives "Icon.".
                    string finalIconKey = !string.IsNullOrEmpty(iconKey) && icons.DefaultIcon == iconKey ? "Default" : string.Format(CultureInfo.InvariantCulture, "Icon.{0}", iconKey);

                    icons.UpdateGraphicalObject(
                        new System.Collections.Generic.Dictionary<string, string> { { finalIconKey, text } },
                        null,
                        null);

                    if (parsedControl != null)
                    {
                        Viewbox iconControl = new Viewbox
                        {
                            Child = (UIElement)parsedControl,
                            Stretch = Stretch.Uniform
                        };

                        graphicalItemViewModel.Icon = iconControl;
                    }
                }
                catch (XamlParseException ex)
                {
                    displayMessageService.DisplayMessage((ex.InnerException ?? ex).ToString(), "XAML file error", "Unable to use the selected XAML file as an icon.");
                }
            }
        }

        public static void UpdateIcon(GraphicalItemViewModel graphicalItemViewModel, string xamlText = null)
        {
            // Null or empty text gives an empty Viewbox, clearing the visible icon.
            if (string.IsNullOrEmpty(xamlText))
            {
                Viewbox childControl = new Viewbox
                {
                    Stretch = Stretch.Uniform
                };
                graphicalItemViewModel.Icon = childControl;
                return;
            }
            // Not guarded: parse errors propagate, and a non-UIElement root throws
            // InvalidCastException in the cast below.
            var parsedControl = XamlReader.Parse(xamlText);
            if (parsedControl != null)
            {
                Viewbox iconControl = new Viewbox
                {
                    Child = (UIElement)parsedControl,
                    Stretch = Stretch.Uniform
                };
                graphicalItemViewModel.Icon = iconControl;
            }
        }

        public static bool CanAddSubmodel(IModel selectedModel, IModel currentModel)
        {
            if (selectedModel.Classification != "ModelTemplate")
            {
                return false;
            }

            // The key is built from the full name of the model being edited and compared with the
            // selected model's key and its submodels' keys.
            PrimaryKey modelTypeKey = new PrimaryKey(currentModel.PrimaryKeyInfo.FullName);

            // Refused when the selected template already contains a submodel of the edited model's
            // type.
            if (selectedModel.Submodels.Any(m => Equals(m.PrimaryKeyInfo, modelTypeKey)))
            {
                return false;
            }

            var selectedModelInSimulationNamespace = selectedModel.PrimaryKeyInfo.InSimulationNamespace;
            var currentModelInSimulationNamespace = currentModel.PrimaryKeyInfo.InSimulationNamespace;
            var isSelectedModelKeyNotEqualToModelTypeKey = !Equals(selectedModel.PrimaryKeyInfo, modelTypeKey);

            // The message appears only for a drop that would otherwise be allowed; a same-type
            // drop is refused silently.
            if (isSelectedModelKeyNotEqualToModelTypeKey && selectedModelInSimulationNamespace && !currentModelInSimulationNamespace)
            {
                ServiceProvider.Instance.GetService<IDisplayMessageService>().DisplayMessage("Dropping a submodel from a simulation library to a repository library is not supported.", "Unsupported Model Drop",  MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            return isSelectedModelKeyNotEqualToModelTypeKey;
        }
    }
}
