/*
 * Builds the SVG picture on a thread-pool task, so callers await the returned task to see a
 * failure from reading or saving. The simulation file is loaded as XML from the export's
 * simulations folder, and every element is looked up in the root's namespace. A first pass places
 * the boxes and records each model name's corner in a dictionary. A second pass reads the
 * connections and uses only that dictionary, so boxes must be placed first. The result is saved in
 * the SVG output folder under the simulation's name.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using SimCentral.Client.ObveRo.Builder;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// Draws the flowsheet of an exported simulation: each model of the main flowsheet as a box
    /// with its name and type, laid out in rows in the file's order, and each port connection as a
    /// line between the boxes of the two models it joins, with the connection's name.
    /// </summary>
    [Export(typeof(ISVGHelper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SVGHelper : ISVGHelper
    {
        /// <summary>
        /// Layout in pixels: four boxes per row, with the gap used both between boxes and as the
        /// outer margin.
        /// </summary>
        private const int Columns = 4;
        private const int BoxWidth = 160;
        private const int BoxHeight = 50;
        private const int Gap = 60;

        public Task GenerateSVG(string simulationName, string exportFolderPath)
        {
            return Task.Run(() =>
            {
                string simxFile = Path.Combine(ConfigUtilities.GetSimulationsFolder(exportFolderPath), simulationName);
                var root = XDocument.Load(simxFile).Root;
                XNamespace ns = root.Name.Namespace;
                var flowsheet = root.Element(ns + "FlowSheet");
                var models = flowsheet?.Element(ns + "Models")?.Elements(ns + "Model").ToList() ?? new List<XElement>();

                XNamespace svg = "http://www.w3.org/2000/svg";
                var position = new Dictionary<string, (int X, int Y)>();
                var shapes = new List<XElement>();
                for (int i = 0; i < models.Count; i++)
                {
                    string name = (string)models[i].Element(ns + "Name");
                    // Column is i mod 4 and row is i div 4; for example i = 5 gives x = 60 + 1·220
                    // = 280 and y = 60 + 1·110 = 170.
                    int x = Gap + (i % Columns) * (BoxWidth + Gap);
                    int y = Gap + (i / Columns) * (BoxHeight + Gap);
                    // A model with no Name is keyed under the empty string, and a repeated name
                    // overwrites the earlier box, so lines go to the last one.
                    position[name ?? string.Empty] = (x, y);
                    shapes.Add(new XElement(svg + "g",
                        new XElement(svg + "rect", new XAttribute("x", x), new XAttribute("y", y), new XAttribute("width", BoxWidth),
                            new XAttribute("height", BoxHeight), new XAttribute("fill", "white"), new XAttribute("stroke", "black")),
                        Text(svg, x + BoxWidth / 2, y + 22, name),
                        Text(svg, x + BoxWidth / 2, y + 40, (string)models[i].Element(ns + "Type"))));
                }

                var lines = new List<XElement>();
                foreach (var connection in flowsheet?.Element(ns + "Connections")?.Elements(ns + "Connection") ?? Enumerable.Empty<XElement>())
                {
                    // Only the text before the first '.' is kept, so "Feed.Out" gives "Feed"; a
                    // missing element gives the empty string.
                    string from = ((string)connection.Element(ns + "From") ?? string.Empty).Split('.')[0];
                    string to = ((string)connection.Element(ns + "To") ?? string.Empty).Split('.')[0];
                    // A connection is drawn only when both ends name placed models; any other
                    // connection is skipped.
                    if (position.TryGetValue(from, out var a) && position.TryGetValue(to, out var b))
                    {
                        // The line runs from the middle of the source box's right edge to the
                        // middle of the target's left edge; boxes at (60,60) and (280,60) give
                        // (220,85) to (280,85).
                        int x1 = a.X + BoxWidth, y1 = a.Y + BoxHeight / 2, x2 = b.X, y2 = b.Y + BoxHeight / 2;
                        lines.Add(new XElement(svg + "line", new XAttribute("x1", x1), new XAttribute("y1", y1), new XAttribute("x2", x2),
                            new XAttribute("y2", y2), new XAttribute("stroke", "blue")));
                        // The name sits 4 pixels above the line's midpoint.
                        lines.Add(Text(svg, (x1 + x2) / 2, (y1 + y2) / 2 - 4, (string)connection.Element(ns + "Name")));
                    }
                }

                // Rounds up, so 5 models give 2 rows; no models gives 0 rows and a height of 60,
                // while the width stays 940.
                int rows = (models.Count + Columns - 1) / Columns;
                var document = new XElement(svg + "svg",
                    new XAttribute("width", Gap + Columns * (BoxWidth + Gap)),
                    new XAttribute("height", Gap + rows * (BoxHeight + Gap)),
                    lines, shapes);

                string svgFolder = ConfigUtilities.GetSVGOutputFolder(exportFolderPath);
                Directory.CreateDirectory(svgFolder);
                // The simulation file's extension is replaced by .svg.
                document.Save(Path.Combine(svgFolder, Path.ChangeExtension(simulationName, "svg")));
            });
        }

        /// <summary>
        /// Centred 12-point text; a null value becomes empty text.
        /// </summary>
        private static XElement Text(XNamespace svg, int x, int y, string text) =>
            new XElement(svg + "text", new XAttribute("x", x.ToString(CultureInfo.InvariantCulture)), new XAttribute("y", y),
                new XAttribute("text-anchor", "middle"), new XAttribute("font-size", 12), text ?? string.Empty);
    }
}
