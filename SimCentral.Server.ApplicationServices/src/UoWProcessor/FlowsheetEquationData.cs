/*
 * Request data for a flowsheet equation, holding its name, rename target, formula, mode and active
 * flag. ParseGraphicalProperties copies position and size from an incoming ItemMsg into
 * GraphicalProperties. Only keys present in the message overwrite values; absent keys leave what
 * GraphicalProperties already holds.
 */
using System.Runtime.CompilerServices;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class FlowsheetEquationData : BaseSimulationData
    {
        public string PropertyType { get; set; }
        public string Name { get; set; }
        public string Rename { get; set; }
        public string Formula { get; set; }
        public GraphicalProperties GraphicalProperties { get; set; } = new GraphicalProperties();
        public long ObjectId { get; set; }
        public string Mode { get; set; }
        public bool IsActive { get; set; }

        public void ParseGraphicalProperties(ItemMsg item)
        {
            // Doubles is used without a null check, so the message must carry a doubles map;
            // Strings below is checked first.
            var doubles = item.Doubles;

            // The parent canvas start point takes precedence over the local position properties.
            if (doubles.TryGetValue("GD:ParentCanvas:StartPointPositionX", out var followerAlgoInputStartPointPositionX))
            {
                GraphicalProperties.X = followerAlgoInputStartPointPositionX;
                // Once the X key is found, the Y key is read through the indexer and must also be
                // present; Z and Rotation are reset to zero.
                GraphicalProperties.Y = doubles["GD:ParentCanvas:StartPointPositionY"];
                GraphicalProperties.Z = 0.0;
                GraphicalProperties.Rotation = 0.0;
            }
            else
            {
                // Without a parent canvas point, X, Y, Z and Rotation are each taken on their own;
                // a message with only X=5 sets X to 5 and leaves Y, Z and Rotation unchanged.
                if (doubles.TryGetValue("X", out var value))
                {
                    GraphicalProperties.X = value;
                }

                if (doubles.TryGetValue("Y", out var value2))
                {
                    GraphicalProperties.Y = value2;
                }

                if (doubles.TryGetValue("Z", out var value3))
                {
                    GraphicalProperties.Z = value3;
                }

                if (doubles.TryGetValue("Rotation", out var value4))
                {
                    GraphicalProperties.Rotation = value4;
                }
            }

            // Height and Width are applied whichever branch set the position.
            if (doubles.TryGetValue("Height", out var value5))
            {
                GraphicalProperties.Height = value5;
            }

            if (doubles.TryGetValue("Width", out var value6))
            {
                GraphicalProperties.Width = value6;
            }

            var strings = item.Strings;
            // The owner flowsheet id is copied only when the strings map passes the emptiness
            // check and contains the key.
            if (!CollectionUtilities.IsNullOrEmpty(strings) && strings.TryGetValue("OwnerFlowsheetId", out var value7))
            {
                GraphicalProperties.OwnerFlowsheetId = value7;
            }
        }
    }
}
