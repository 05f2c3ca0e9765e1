/*
 * Describes the Profile item type to the front end. It is exported through MEF as a single shared
 * instance. It turns a Profile into the anonymous object that is sent as JSON and hands the
 * profile's graphical objects to the attribute factory. It also names which properties are strings
 * or enums, bools and doubles; categories that return null have no properties of that kind.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    [Export(typeof(IGraphicalEntitySerializer))]
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ProfileEntityDefinition : IGraphicalEntitySerializer, IEntityDefinition
    {
        /// <summary>
        /// Default size on the canvas, the size of a trend icon.
        /// </summary>
        private static readonly (double width, double height) DefaultSize = (36, 32);

        /// <summary>
        /// Returns a read-only reference to the static 36 by 32 default, so callers cannot alter
        /// the shared size.
        /// </summary>
        public ref readonly (double width, double height) GetDefaultSize() => ref DefaultSize;

        public SimObject.ItemTypes RelatedType => SimObject.ItemTypes.Profile;

        public object GetJson(ISimObject simObject)
        {
            // Hard cast: anything that is not a Profile throws InvalidCastException. Owner is
            // dereferenced below without a null check, so the profile must have an owner.
            var profile = (Profile)simObject;
            var handle = profile.HandleKey().Handle;
            // LegendList is read from Plot, not from the profile, so every profile sends the same
            // list.
            return new
            {
                ItemType = profile.ItemTypeString,
                ObjectKey = handle,
                profile.Revision,
                profile.Name,
                profile.SequenceId,
                OwnerId = profile.Owner.ObjectId,
                profile.Description,
                profile.Title,
                profile.XAxisLabel,
                profile.Legend,
                profile.BackgroundColor,
                profile.GridLineColor,
                profile.GridLineStyle,
                profile.MarkerStyle,
                profile.LinePattern,
                LegendList = Server.SimulationBuilding.Engineering.Trends.Plot.LegendList,
                profile.TimeInterval,
                profile.ShowLabels
            };
        }

        public object GetGraphicalObjects(IGraphicalContainer simObject)
        {
            // Unlike the plot reference items, this passes no default size; the factory works from
            // the container's graphical object dictionary alone.
            return IBrowseImplementation.ObjectFactories.AttributeObjectFactoryHelper.GetGraphicalObjects(simObject.GraphicalObjectsDictionary);
        }

        public string Name => "Profile";

        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // Each name matches a field emitted by GetJson, whose anonymous member names come from
            // the property names. Renaming a Profile property means changing both places.
            return new List<string> { "Name", "Title", "XAxisLabel", "Legend", "BackgroundColor", "GridLineColor", "GridLineStyle", "MarkerStyle" };
        }

        public IReadOnlyCollection<string> GetIntProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetBoolProperties()
        {
            // ShowLabels is the only bool the profile declares, and TimeInterval below is its only
            // double.
            return new[] { "ShowLabels" };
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
            return new List<string> { "TimeInterval" };
        }

        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }

        public GraphicalObjectDefinition GraphicalObjectDefinition =>
            GraphicalObjectDefinition.GraphicalContainer;
    }
}
