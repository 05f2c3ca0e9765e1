/*
 * Automation peer for connectors, dock ports and annotation editors that supplies a screen
 * bounding box when the base peer reports one that is empty or 0 by 0. It takes the element's
 * model BoundingRectangle, maps its corners to screen coordinates and, for connectors and dock
 * ports, widens any side under one pixel to the stroke thickness centred on the line. Any other
 * owner, or a base box with some size, gets the base result unchanged.
 */
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.View.Automation
{
    public class SimCanvasElementAutomationPeer : UIElementAutomationPeer
    {
        public SimCanvasElementAutomationPeer(UIElement control) : base(control)
        {

        }

        // provide a bounding box for small connector and dock port elements
        protected override Rect GetBoundingRectangleCore()
        {
            // call base version to get native values
            var baseResult = base.GetBoundingRectangleCore();

            // These stay Rect.Empty and null when the owner is none of the three handled types,
            // which leads to returning baseResult.
            Rect modelBound = Rect.Empty;
            ConnectorBase modelElement = null;

            // check for null type after each cast

            var connector = this.Owner as Connector;
            if (connector != null)
            {
                modelElement = connector;
                modelBound = connector.BoundingRectangle;
            }
            else
            {
                var dockPort = this.Owner as DockPort;
                if (dockPort != null)
                {
                    modelElement = dockPort;
                    modelBound = dockPort.BoundingRectangle;
                }
                else
                {
                    // An annotation editor is not a ConnectorBase, so it gets screen mapping but
                    // no stroke widening below.
                    var annotationEditor = this.Owner as AnnotationEditor;
                    if (annotationEditor != null)
                    {
                        // note modelElement stays null
                        modelBound = annotationEditor.BoundingRectangle;
                    }
                }
            }

            // base result may be Rect.Empty or infinitesimal dimensions
            // for a connector/port, and our modelBound may be valid
            if (baseResult.Size.IsEmpty || baseResult.Size == default(Size))
            {
                if (!modelBound.IsEmpty)
                {
                    // PointToScreen maps the model corners into screen space, the coordinate
                    // system UI Automation bounding rectangles use.
                    Point TL = this.Owner.PointToScreen(modelBound.TopLeft);
                    Point BR = this.Owner.PointToScreen(modelBound.BottomRight);
                    double left = TL.X;
                    double top = TL.Y;
                    double width = BR.X - TL.X;
                    double height = BR.Y - TL.Y;

                    // A horizontal or vertical line maps to a box with near-zero height or width;
                    // an annotation editor's thin box is returned as is.
                    if (width < 1 || height < 1)
                    {
                        if (modelElement != null)
                        {
                            // it's too small, see the connector styles for the thickness
                            double strokeWidth = 1;
                            // Reads StrokeThickness from the geometry style; with no style, no
                            // setter or an unparsable value the width stays 1, and a parsed 0 also
                            // becomes 1.
                            var setter = modelElement.ConnectorGeometryStyle?.Setters.Cast<Setter>().FirstOrDefault(a => a.Property.Name == "StrokeThickness");
                            double parsedWidth;
                            if (setter != null && double.TryParse(setter.Value.ToString(), out parsedWidth))
                            {
                                strokeWidth = parsedWidth != 0 ? parsedWidth : 1;
                            }

                            // Example: a vertical line at screen x 100 with stroke 2 gets left 99
                            // and width 2, centring the box on the line.
                            if (width < 1)
                            {
                                left -= 0.5 * strokeWidth;
                                width = strokeWidth;
                            }

                            if (height < 1)
                            {
                                top -= 0.5 * strokeWidth;
                                height = strokeWidth;
                            }
                        }
                    }

                    // Returned whenever a model bound exists, whether or not it was widened.
                    return new Rect(left, top, width, height);
                }
            }

            // Reached when the base box has a size or no model bound was found.
            return baseResult;
        }
    }
}
