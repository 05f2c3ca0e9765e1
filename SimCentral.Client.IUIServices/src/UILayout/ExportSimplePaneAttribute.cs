using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using SimCentral.Client.IUIServices.Resources;
using Ixvoto.Utilities;
using System;
using System.Globalization;

namespace SimCentral.Client.IUIServices.UILayout
{
    /// <summary>
    /// Used to declare plugin pages for PropertyInspector
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class ExportSimplePaneAttribute : ExportAttribute, IExportSimplePaneMetadata
    {
        //Initiailizes Name's property to 'name' argument and Header's property to the 'header' argument.
        public ExportSimplePaneAttribute(string name, string header, InitialPaneLocation initialPaneLocation)
            : this(name, initialPaneLocation)
        {
            // Header is assigned after the chained constructor has set Name and the defaults.
            this.Header = header;
        }

        //Initiailizes Name's property to 'name' argument and Header's property as value of the string resource value
        //corresponding to the 'header' argument.
        public ExportSimplePaneAttribute(string name, string header, Type resourceType, InitialPaneLocation initialPaneLocation, bool useDefaults = false)
            : this(name, ResourceReader.Read<string>(resourceType, header), initialPaneLocation)
        {
            // Without useDefaults the pane keeps -1 sizes and zero X and Y.
            if (useDefaults)
            {
                this.SetDefaultDimensions();
            }
        }

        /// <summary>
        /// Exports the pane metadata with an initial pane location.
        /// Sets the default visibility to collapsed by way, the default height and width to -1 so that
        /// dynamic sizing is in effect.
        /// </summary>
        /// <param name="name">Pane's unique name. This is used to identify a pane</param>
        /// <param name="initialPaneLocation">Initial location of the pane.</param>
        public ExportSimplePaneAttribute(string name, InitialPaneLocation initialPaneLocation)
            : base("ExportSimplePane", typeof(UserControl))
        {
            // Name identifies the pane. Every other constructor chains down to this one, so these
            // defaults always apply first.
            this.Name = name;
            this.InitialPaneLocation = initialPaneLocation;
            this.DefaultVisibility = Visibility.Collapsed;

            // A size of -1 means no fixed size, so the pane is sized dynamically until
            // SetDefaultDimensions or a setter replaces it.
            this.DefaultHeight = -1;
            this.DefaultWidth = -1;
        }

        /// <summary>
        /// Always floating only; the header is read from resources, and default position and size
        /// are applied before NotPartOfLayout is set.
        /// </summary>
        public ExportSimplePaneAttribute(string name, string header, Type resourceType, bool notPartOfLayout)
            : this(name, ResourceReader.Read<string>(resourceType, header), InitialPaneLocation.FloatingOnly)
        {
            SetDefaultDimensions();
            NotPartOfLayout = notPartOfLayout;
        }

        /// <summary>
        /// The resource strings are parsed with the invariant culture, so they must use '.' as the
        /// decimal mark. A value that is not a number throws FormatException while the attribute is
        /// being constructed.
        /// </summary>
        private void SetDefaultDimensions()
        {
            this.X = Convert.ToDouble(StringResources.ExportPaneX, CultureInfo.InvariantCulture);
            this.Y = Convert.ToDouble(StringResources.ExportPaneY, CultureInfo.InvariantCulture);
            this.DefaultWidth = Convert.ToDouble(StringResources.ExportPaneWidth, CultureInfo.InvariantCulture);
            this.DefaultHeight = Convert.ToDouble(StringResources.ExportPaneHeight, CultureInfo.InvariantCulture);
        }

        public string Name { get; }

        public string Header { get; }

        public InitialPaneLocation InitialPaneLocation { get; }

        public Visibility DefaultVisibility { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pane header should be set as string represented by a resource literal. Header's resource will be looked up.
        /// </summary>
        public bool HeaderAsBindingNotValue { get; set; }

        public double DefaultWidth { get; set; }

        public double DefaultHeight { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public bool NotPartOfLayout { get; set; }

        /// <summary>
        /// Null unless it is set as a named argument on the attribute.
        /// </summary>
        public string ParentSplitPane { get; set; }
    }
}
