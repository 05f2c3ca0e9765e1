/*
 * Builds the view state for one graphical item from its container: an icon parsed from XAML text
 * and an initial size read from the canvas properties. Both values are loaded once in the
 * constructor, which writes the backing fields directly, so no change notification is raised for
 * them. Later assignments through the Icon and InitialSize setters notify only when the value
 * actually differs.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;

namespace SimCentral.Client.ViewModel
{
    public class GraphicalItemViewModel : IxvotoViewModelBase
    {
        private Viewbox icon;
        private Size initialSize;

        public GraphicalItemViewModel(IGraphicalContainer graphicalContainer)
        {
            GraphicalContainer = graphicalContainer;
            SetIcon();
            SetInitialSize();
        }

        public Viewbox Icon
        {
            get
            {
                return icon;
            }
            set
            {
                if (icon != value)
                {
                    icon = value;
                    OnPropertyChanged("Icon");
                }
            }
        }

        public Size InitialSize
        {
            get
            {
                return initialSize;
            }
            set
            {
                if (initialSize != value)
                {
                    initialSize = value;
                    OnPropertyChanged("InitialSize");
                }
            }
        }

        protected IGraphicalContainer GraphicalContainer { get; }

        private void SetInitialSize()
        {
            // Without a "ParentCanvas" object or its extended properties, the size stays at its
            // default of zero by zero.
            IGraphicalObject canvasProperties = GraphicalContainer.GetGraphicalObject("ParentCanvas");
            if (canvasProperties != null)
            {
                // Casts to the concrete GraphicalObject because the extended properties holding
                // the initial width and height are read from that type.
                var extendedProperties = ((GraphicalObject)canvasProperties).Properties;
                if (extendedProperties != null)
                {
                    initialSize = new Size(extendedProperties.InitialWidth, extendedProperties.InitialHeight);
                }
            }
        }

        private void SetIcon()
        {
            if (GraphicalContainer != null)
            {
                IGraphicalObject iconObject = GraphicalContainer.GetGraphicalObject("Icons");
                if (iconObject != null)
                {
                    try
                    {
                        var iconString = iconObject.GetSValue("Default");
                        // The "Default" value of the "Icons" object must be XAML with a Viewbox at
                        // its root; any other root leaves the icon null without an error.
                        icon = XamlReader.Parse(iconString) as Viewbox;
                        if (icon != null)
                        {
                            // Uniform stretch scales the icon to fit its space while keeping its
                            // aspect ratio.
                            icon.Stretch = Stretch.Uniform;
                        }
                    }
                    catch (XamlParseException xrx)
                    {
                        // Parse failures are rethrown as IconException carrying the parser's inner
                        // exception.
                        throw new IconException("Error at loading Icon {0}", xrx.InnerException);
                    }
                }
            }
        }
    }
}
