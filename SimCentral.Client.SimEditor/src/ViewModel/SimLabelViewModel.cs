using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// The name label of a canvas node: shows the name of the object it labels, renames the object
    /// on the server when the user edits it, and keeps its place (offset, margin, alignment) in the
    /// graphical object's label strings.
    /// </summary>
    internal abstract class SimLabelViewModel : SimCustomizableLabelViewModel, INotifyPropertyChanged
    {
        internal static readonly Point DefaultOffset = new Point(0.5, 1);

        protected SimLabelViewModel(IGraphicalObject graphicalObject, IDictionary resourceDictionary, IClientDataAccess dataAccess)
            : base(HorizontalAlignment.Center, VerticalAlignment.Top)
        {
            graphicalObject.ThrowIfNullArgument(nameof(graphicalObject));
            GraphicalObject = graphicalObject;
            DataAccess = dataAccess;
            Content = this;
            UnitHeight = double.NaN;
            UnitWidth = double.NaN;
            LabelWidth = double.NaN;
            Offset = ParseOffset(graphicalObject.Offset);
            ViewTemplate = resourceDictionary?["SimLabelViewTemplate"] as DataTemplate;
            EditTemplate = resourceDictionary?["SimLabelEditTemplate"] as DataTemplate;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the graphical object that holds the label's place.
        /// </summary>
        public IGraphicalObject GraphicalObject { get; private set; }

        protected IClientDataAccess DataAccess { get; }

        /// <summary>
        /// Gets the object whose name the label shows and renames.
        /// </summary>
        protected abstract ISimObject LabelledObject { get; }

        /// <summary>
        /// Gets or sets the label; a new, non-empty text renames the labelled object on the server.
        /// </summary>
        public string Label
        {
            get => LabelledObject.Name;
            set
            {
                if (string.IsNullOrWhiteSpace(value) || value == Label)
                {
                    return;
                }

                _ = UowUtilities.RequestChangeViaUnitOfWork(LabelledObject, "Rename", value);
            }
        }

        /// <summary>
        /// Leaves edit mode; the label shows the object's name again until the server renames it.
        /// </summary>
        public void RevertToViewModeOnNoEdit(string text)
        {
            Mode = ContentEditorMode.View;
            OnPropertyChanged(nameof(Mode));
            if (string.IsNullOrWhiteSpace(text) || text == Label)
            {
                OnPropertyChanged(nameof(Label));
            }
        }

        /// <summary>
        /// Commits the text left in the editor when it closes.
        /// </summary>
        public void DoPostEdit(string text)
        {
            RevertToViewModeOnNoEdit(text);
            Label = text;
        }

        /// <summary>
        /// Puts the label back in its default place, here and on the server.
        /// </summary>
        public void ResetPosition()
        {
            Offset = DefaultOffset;
            Margin = new Thickness(0);
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Top;
            OnPropertyChanged(nameof(Offset));
            GraphicalObject.UpdateGraphicalProperties(new Dictionary<string, string>
            {
                { "Offset", DefaultOffset.ToString(CultureInfo.InvariantCulture) },
                { "Margin", "0,0,0,0" },
                { "HorizontalAlignment", nameof(HorizontalAlignment.Center) },
                { "VerticalAlignment", nameof(VerticalAlignment.Top) }
            });
        }

        /// <summary>
        /// Whether the label is out of the default place that <see cref="ResetPosition"/> puts it back in.
        /// </summary>
        public bool IsPositionChanged()
        {
            return Offset != DefaultOffset || Margin != new Thickness(0)
                || HorizontalAlignment != HorizontalAlignment.Center || VerticalAlignment != VerticalAlignment.Top;
        }

        /// <summary>
        /// Keeps the place the label was dragged to, on the server.
        /// </summary>
        public override void UpdateLabelPositionOnDragDrop()
        {
            GraphicalObject.UpdateGraphicalProperties(new Dictionary<string, string>
            {
                { "Offset", Offset.ToString(CultureInfo.InvariantCulture) },
                { "Margin", string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", Margin.Left, Margin.Top, Margin.Right, Margin.Bottom) }
            });
        }

        /// <summary>
        /// Tells the view that the labelled object has a new name.
        /// </summary>
        protected void OnLabelledObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Name")
            {
                OnPropertyChanged(nameof(Label));
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private static Point ParseOffset(string offset)
        {
            try
            {
                return string.IsNullOrEmpty(offset) ? DefaultOffset : Point.Parse(offset);
            }
            catch (System.FormatException)
            {
                return DefaultOffset;
            }
        }

        protected internal override void Dispose()
        {
            base.Dispose();
            EditTemplate = null;
            GraphicalObject = null;
        }
    }

    /// <summary>
    /// The label of a plot on the canvas: the name of the trend or profile the plot reference shows.
    /// </summary>
    internal class SimPlotLabelViewModel : SimLabelViewModel
    {
        public SimPlotLabelViewModel(IPlotReference plotReference, IDictionary resourceDictionary, IClientDataAccess dataAccess)
            : base(plotReference, resourceDictionary, dataAccess)
        {
            PlotReference = plotReference;
            PlotReference.Owner.PropertyChanged += OnLabelledObjectPropertyChanged;
        }

        public IPlotReference PlotReference { get; private set; }

        protected override ISimObject LabelledObject => PlotReference.Owner;

        protected internal override void Dispose()
        {
            PlotReference.Owner.PropertyChanged -= OnLabelledObjectPropertyChanged;
            PlotReference = null;
            base.Dispose();
        }
    }

    /// <summary>
    /// The label of an element that is itself a graphical object on the canvas, such as a table.
    /// </summary>
    internal class SimElementLabelViewModel : SimLabelViewModel
    {
        public SimElementLabelViewModel(IGraphicalObject element, IDictionary resourceDictionary, IClientDataAccess dataAccess)
            : base(element, resourceDictionary, dataAccess)
        {
            Element = element;
            Element.PropertyChanged += OnLabelledObjectPropertyChanged;
        }

        public IGraphicalObject Element { get; private set; }

        protected override ISimObject LabelledObject => Element;

        protected internal override void Dispose()
        {
            Element.PropertyChanged -= OnLabelledObjectPropertyChanged;
            Element = null;
            base.Dispose();
        }
    }
}
