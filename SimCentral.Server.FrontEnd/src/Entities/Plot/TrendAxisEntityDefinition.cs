/*
 * Describes the TrendAxis item type, which has no graphical representation. It is a shared MEF
 * export that lists the axis's string, bool and double properties and serializes an axis to an
 * anonymous JSON object.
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
    public class TrendAxisEntityDefinition : IEntitySerializer, IEntityDefinition
    {
        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.TrendAxis;

        public string Name => "TrendAxis";

        /// <summary>
        /// None: axes are serialized as data only and, unlike the plot references, expose no
        /// default size or graphical objects.
        /// </summary>
        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.None;

        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // Each list names fields emitted by GetJson: Auto and Flipped here, Min and Max as
            // doubles, and AxisName and AxisTitle as strings.
            return new List<string> { "Auto", "Flipped" };
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            return new List<string> { "Min", "Max" };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            return new List<string> { "AxisName", "AxisTitle" };
        }

        /// <summary>
        /// Explicit interface implementation, so it is called only through an IEntitySerializer
        /// reference.
        /// </summary>
        object IEntitySerializer.GetJson(ISimObject simObject)
        {
            // An object that is not a TrendAxis still gets minimal browse data: type, ObjectKey and
            // Name only.
            var trendAxis = simObject as TrendAxis;
            if (trendAxis == null)
            {
                // The fallback uses ObjectId as ObjectKey, whereas a real axis sends its handle,
                // so the key comes from a different source in the two shapes.
                return new { ItemType = simObject.ItemTypeString, ObjectKey = simObject.ObjectId, Name = simObject.Name };
            }

            return new
            {
                ItemType = trendAxis.ItemTypeString,
                ObjectKey = trendAxis.HandleKey().Handle,
                trendAxis.AxisName,
                trendAxis.AxisTitle,
                trendAxis.Auto,
                trendAxis.Min,
                trendAxis.Max,
                trendAxis.Flipped
            };
        }
    }
}
