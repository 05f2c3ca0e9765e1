/*
 * Turns XAML icon markup strings into WPF Viewbox elements for the canvas and for library palette
 * items. ToViewBox parses the markup and requires a Viewbox root. ToCanvasViewBox then sets the
 * box to fill and ignore mouse hits, and SetPaletteItemContent switches it to uniform stretch.
 * Null markup yields null at each level, and parse failures surface as IconException.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Markup;


using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Controls;

namespace SimCentral.Client.ViewModel.Utilities
{
    public static class ViewBoxExtension
    {
        private static Viewbox ToViewBox(this string canvasIconString)
        {
            if (canvasIconString != null)
            {
                try
                {
                    // The as-cast gives null when the markup parses but its root is another
                    // element type, which is reported as an invalid icon.
                    var actualContent = XamlReader.Parse(canvasIconString) as Viewbox;
                    if (actualContent == null)
                    {
                        throw new IconException("Invalid icon");
                    }

                    return actualContent;
                }
                catch (XamlParseException exception)
                {
                    // Only the parser's inner exception is kept, so callers catch IconException
                    // rather than XamlParseException.
                    throw new IconException("Error at loading Icon : {0}", exception.InnerException);
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the Canvas Icons to modify the stretch to fill.
        /// </summary>
        /// <param name="canvasIconString">Canvasicons</param>
        /// <returns>Stretched Canvasicons</returns>
        public static Viewbox ToCanvasViewBox(this string canvasIconString)
        {
            if (canvasIconString != null)
            {
                try
                {
                    var viewbox = ToViewBox(canvasIconString);
                    // Fill lets the icon distort to its host's width and height; with hit testing
                    // off, clicks reach the element beneath.
                    viewbox.Stretch = Stretch.Fill;
                    viewbox.IsHitTestVisible = false;

                    return viewbox;
                }
                catch (XamlParseException exception)
                {
                    throw new IconException("Error at loading Icon : {0}", exception.InnerException);
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the palette item content.
        /// </summary>
        /// <param name="paletteItem">paletteItem.</param>
        /// <param name="container">container.</param>
        public static void SetPaletteItemContent(this LibraryPaletteItem paletteItem, IGraphicalContainer container)
        {
            var content = container.CanvasIcons.ToCanvasViewBox();
            if (content != null)
            {
                // Uniform replaces the Fill set by ToCanvasViewBox and keeps the icon's aspect
                // ratio.
                content.Stretch = Stretch.Uniform;
            }

            paletteItem.Content = content ?? container.CanvasIcons.ToCanvasViewBox();
        }
    }
}
