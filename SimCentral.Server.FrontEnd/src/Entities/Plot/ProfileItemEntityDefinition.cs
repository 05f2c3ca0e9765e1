/*
 * Describes the ProfileItem type as a shared MEF export. It serializes an item to an anonymous
 * JSON object and lists which of its properties are strings or enums and which are bools. It is
 * exported only as an entity serializer and definition, not as a graphical one, so it offers no
 * default size or graphical objects.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    [Export("Entity", typeof(IEntitySerializer))]
    [Export(typeof(IEntityDefinition))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfileItemEntityDefinition : IEntitySerializer, IEntityDefinition
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.ProfileItem;

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IEntitySerializer
        /// reference. The cast throws InvalidCastException for anything that is not a ProfileItem.
        /// </summary>
        object IEntitySerializer.GetJson(ISimObject simObject)
        {
            var pi = (ProfileItem)simObject;
            // Runs before any property is read, so whatever this re-evaluation changes on the item
            // is already in place when the values below are captured. Moving it after the object
            // is built would send the values from before the re-evaluation.
            pi.ReevaluateVariableItemsErrors();
            return new
            {
                ItemType = pi.ItemTypeString,
                ObjectKey = pi.HandleKey().Handle,
                pi.Name,
                pi.Description,
                pi.Label,
                pi.Axis,
                pi.XAxisVariableName,
                pi.DisplayUnits,
                pi.XAxisLabelDisplayUnits,
                pi.XAxisVarInternalUnit,
                pi.InternalUnit,
                pi.IsUnitsSetByUser,
                pi.IsXAxisLabelUnitsSetByUser,
                pi.VarType,
                pi.XAxisVarType,
                pi.SimObjectDisplayUnits,
                pi.XAxisLabelSimObjectDisplayUnits,
                pi.SeriesColor,
                pi.GridLineStyle,
                pi.MarkerStyle,
                pi.LinePattern,
                pi.XAxisVariableStatus
            };
        }

        public string Name => "ProfileItem";

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // Every entry names a field emitted by GetJson. The x-axis counterparts, such as
            // XAxisLabelDisplayUnits, XAxisVarType and XAxisVarInternalUnit, are listed alongside
            // their main-axis fields.
            return new List<string> { "DisplayUnits",
                                    "XAxisLabelDisplayUnits",
                                    "Axis",
                                    "XAxisVariableName",
                                    "XAxisVarType",
                                    "Description",
                                    "SeriesColor",
                                    "GridLineStyle",
                                    "MarkerStyle",
                                    "LinePattern",
                                    "VarType",
                                    "SimObjectDisplayUnits",
                                    "XAxisLabelSimObjectDisplayUnits",
                                    "XAxisVarInternalUnit",
                                    "InternalUnit",
                                    "Label",
                                    "XAxisVariableStatus"
            };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // The two user-set unit flags are the only bools; every numeric category returns null.
            return new List<string> { "IsUnitsSetByUser", "IsXAxisLabelUnitsSetByUser" };
        }

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition { get; }
    }
}
