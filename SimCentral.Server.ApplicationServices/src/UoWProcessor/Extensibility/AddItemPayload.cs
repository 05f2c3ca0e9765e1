/*
 * Base for add-item payloads that copies position, size and owner flowsheet from an item message
 * into one GraphicalProperties object. The constructor creates that object once.
 * ParseGraphicalProperties then writes into it from the message's Doubles and Strings, so fields
 * the message lacks keep their earlier values.
 */
using System;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Repository;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    public abstract class AddItemPayload : BaseSimulationData
    {
        #region Constructors

        protected AddItemPayload()
        {
            GraphicalProperties = new GraphicalProperties();
        }

        #endregion Constructors

        #region Properties

        [CLSCompliant(false)]
        public GraphicalProperties GraphicalProperties { get; }


        #endregion Properties

        #region Methods and Functions

        public void ParseGraphicalProperties(ItemMsg item)
        {
            // Doubles is used without a null check, so the message must carry a doubles
            // dictionary.
            var doubleParameters = item.Doubles;
            // When the start-point X key is present, the start point gives the position. The
            // matching Y key must then also exist, because the indexer throws when it is missing.
            // Z and Rotation are reset to 0.
            if (doubleParameters.TryGetValue("GD:ParentCanvas:StartPointPositionX", out var startPointPositionX))
            {
                GraphicalProperties.X = startPointPositionX;
                GraphicalProperties.Y = doubleParameters["GD:ParentCanvas:StartPointPositionY"];
                GraphicalProperties.Z = 0.0;
                GraphicalProperties.Rotation = 0.0;
            }
            else
            {
                // Otherwise X and Y are required keys. Z and Rotation change only when sent.
                GraphicalProperties.X = doubleParameters["X"];
                GraphicalProperties.Y = doubleParameters["Y"];

                if (doubleParameters.TryGetValue("Z", out var z))
                {
                    GraphicalProperties.Z = z;
                }

                if (doubleParameters.TryGetValue("Rotation", out var rotation))
                {
                    GraphicalProperties.Rotation = rotation;
                }
            }


            // Height and Width are optional in both branches and are left unchanged when absent.
            if (doubleParameters.TryGetValue("Height", out var height))
            {
                GraphicalProperties.Height = height;
            }

            if (doubleParameters.TryGetValue("Width", out var width))
            {
                GraphicalProperties.Width = width;
            }

            var strings = item.Strings;

            // Strings may be null or empty, so it is checked before TryGetValue is called.
            if (!CollectionUtilities.IsNullOrEmpty(strings)
             && strings.TryGetValue("OwnerFlowsheetId", out var ownerFlowsheetId))
            {
                GraphicalProperties.OwnerFlowsheetId = ownerFlowsheetId;
            }
        }

        #endregion Methods and Functions
    }
}
