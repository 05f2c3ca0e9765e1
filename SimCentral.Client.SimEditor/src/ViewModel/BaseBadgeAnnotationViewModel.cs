/*
 * Holds the state of a diagram node annotation as plain auto-properties that satisfy the
 * Syncfusion INodeAnnotation and IAnnotation contracts. None of the setters raises a change event.
 * The constructor fills in only the alignments and the mode, so callers must assign Content, the
 * templates and the rest themselves.
 */
using System.Windows;
using System.Windows.Media;

using SimCentral.Client.DataServices.Interfaces;

using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;
using Diag = Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel
{
    internal class BaseBadgeAnnotationViewModel : INodeAnnotation, IAnnotation
    {
        /// <summary>
        /// Stores both alignments as given. Every other property stays at its default until
        /// assigned: null for references such as Content and the templates, and zero-valued for
        /// numbers, enums and structs such as Offset.
        /// </summary>
        public BaseBadgeAnnotationViewModel(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment) 
        {
            // Starts in View rather than Edit mode, and nothing in this class switches it.
            this.Mode = ContentEditorMode.View;
            this.HorizontalAlignment = horizontalAlignment;
            this.VerticalAlignment = verticalAlignment;            
        }

        #region INodeAnnotation members
        public AnnotationConstraints Constraints { get; set; }

        public object Content { get; set; }

        public DataTemplate EditTemplate { get; set; }


        public DataTemplate ViewTemplate { get; set; }
        public ContentEditorMode Mode { get; set; }

        public TextWrapping WrapText { get; set; }
        public double LabelWidth { get; set; }

        public Point Offset { get; set; }
        public Thickness Margin { get; set; }

        public bool ReadOnly { get; set; }

        public double RotateAngle { get; set; }

        public HorizontalAlignment HorizontalAlignment { get; set; }

        public VerticalAlignment VerticalAlignment { get; set; }

        public AnnotationRelativeMode AnnotationRelativeMode { get; set; }

        public Thickness DragLimit { get; set; }

        public RotationReference RotationReference { get; set; }

        public TextAlignment TextHorizontalAlignment { get; set; }
        public VerticalAlignment TextVerticalAlignment { get; set; }

        public double UnitHeight { get; set; }

        public double UnitWidth { get; set; }

        public Point Pivot { get; set; }

        public double Displacement { get; set; }

        public double Length { get; set; }

        public FontWeight FontWeight { get; set; }

        public FontStyle FontStyle { get; set; }

        public FontFamily FontFamily { get; set; }

        public double FontSize { get; set; }

        public Brush Background { get; set; }

        public TextDecorationCollection TextDecorations { get; set; }

        public TextTrimming TextTrimming { get; set; }

        public Brush Foreground { get; set; }

        #endregion

        #region Clean-up methods Dispose Pattern
        /// <summary>
        /// Clears only the ViewTemplate reference and leaves Content, EditTemplate, brushes and
        /// fonts set. It is virtual so subclasses can extend it. The class does not implement
        /// IDisposable, so nothing calls this automatically.
        /// </summary>
        protected internal virtual void Dispose()
        {
            this.ViewTemplate = null;
        }
        #endregion
    }
}
