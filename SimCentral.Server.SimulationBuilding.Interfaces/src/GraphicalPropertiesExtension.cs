/*
 * Reads the first canvas graphical object of a container into a new GraphicalProperties, copying
 * only the keys that are present, so missing values stay zero or null. Position comes from one of
 * two places: when any double key ends in StartPointPositionX, the object is read as a BVLE
 * variable whose start point gives X and Y; otherwise X, Y, Z and Rotation are read by name. Size
 * values and a few strings are then copied in the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public static class GraphicalPropertiesExtension
    {
        public static GraphicalProperties GetGraphicalProperties(this IGraphicalContainer smInstance)
        {
            var lsCanvasGoInstance = smInstance.FirstCanvasGraphicalObject();
            var graphicalProperties = new GraphicalProperties();

            double doubleValue;


            // The test matches by suffix, but the reads below use the exact keys
            // StartPointPositionX and StartPointPositionY, so both must be present under those
            // names or the indexer throws KeyNotFoundException.
            if (lsCanvasGoInstance.DoublesDictionary.Keys.Any(d => d.EndsWith("StartPointPositionX", StringComparison.Ordinal)))
            {
                // BVLE Variable
                graphicalProperties.X = lsCanvasGoInstance.DoublesDictionary["StartPointPositionX"];
                graphicalProperties.Y = lsCanvasGoInstance.DoublesDictionary["StartPointPositionY"];
                // Z and Rotation are set to zero here, so any Z or Rotation keys in the dictionary
                // are ignored on this path.
                graphicalProperties.Z = 0;
                graphicalProperties.Rotation = 0;
            }
            else
            {
                // TryGetValue leaves a property at its default when its key is absent; a
                // dictionary holding only X = 10 gives X 10, Y 0, Z 0 and Rotation 0.
                if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("X", out doubleValue))
                {
                    graphicalProperties.X = doubleValue;
                }

                if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("Y", out doubleValue))
                {
                    graphicalProperties.Y = doubleValue;
                }

                if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("Z", out doubleValue))
                {
                    graphicalProperties.Z = doubleValue;
                }

                if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("Rotation", out doubleValue))
                {
                    graphicalProperties.Rotation = doubleValue;
                }
            }

            // The size values are read on both position paths.
            if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("Height", out doubleValue))
            {
                graphicalProperties.Height = doubleValue;
            }

            if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("Width", out doubleValue))
            {
                graphicalProperties.Width = doubleValue;
            }

            if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("InitialHeight", out doubleValue))
            {
                graphicalProperties.InitialHeight = doubleValue;
            }

            if (lsCanvasGoInstance.DoublesDictionary.TryGetValue("InitialWidth", out doubleValue))
            {
                graphicalProperties.InitialWidth = doubleValue;
            }

            ParseGraphicalStrings(graphicalProperties, lsCanvasGoInstance.StringsDictionary);

            return graphicalProperties;
        }

        /// <summary>
        /// Copies the Obstacle, FlipX, FlipY and OwnerFlowsheetId strings as they are, without
        /// parsing them; the Obstacle key fills IsObstacle, and absent keys leave their properties
        /// null.
        /// </summary>
        private static void ParseGraphicalStrings(GraphicalProperties gp, IReadOnlyDictionary<string, string> strings)
        {
            if (strings == null)
            {
                return; //strings dictionary will be null in unit tests
            }

            string stringValue;
            const string flipX = "FlipX";
            const string flipY = "FlipY";
            const string obstacle = "Obstacle";
            const string ownerFlowsheetId = "OwnerFlowsheetId";

            if (strings.TryGetValue(obstacle, out stringValue))
            {
                gp.IsObstacle = stringValue;
            }

            if (strings.TryGetValue(flipX, out stringValue))
            {
                gp.FlipX = stringValue;
            }

            if (strings.TryGetValue(flipY, out stringValue))
            {
                gp.FlipY = stringValue;
            }

            if (strings.TryGetValue(ownerFlowsheetId, out stringValue))
            {
                gp.OwnerFlowsheetId = stringValue;
            }

            if (strings.TryGetValue(ownerFlowsheetId, out stringValue))
            {
                gp.OwnerFlowsheetId = stringValue;
            }
        }
    }
}
