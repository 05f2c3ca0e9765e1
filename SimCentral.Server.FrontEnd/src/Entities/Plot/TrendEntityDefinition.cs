/*
 * Describes the trend entity to browse, auto-complete and the entity factory, as a single shared
 * instance exported under three contracts. GetJson flattens a Trend into an anonymous object. The
 * typed property lists name which of that object's members are strings or enums, ints, bools or
 * doubles. Because the definition is a graphical container, GetGraphicalObjects hands the trend's
 * graphical object dictionary to a shared helper for browse. DefaultSize gives the canvas size of
 * a trend icon.
 */
namespace SimCentral.Server.FrontEnd.Entities.Plot
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;

    using SimCentral.Server.FrontEnd.IBrowseImplementation;
    using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    using Ixvoto.Utilities;

    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using static SimCentral.Server.FrontEnd.Entities.GraphicalObjectDefinition;
    using static SimCentral.Server.Shared.SimObject;

    [Export(typeof(IGraphicalEntitySerializer))] // This is used by Browse to get the json
    [Export("Entity", typeof(IEntitySerializer))] // This is used by Auto-Complete to get the json
    [Export(typeof(IEntityDefinition))] // This is used by the Entities Factory and Manager, to collect the definition
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TrendEntityDefinition : IGraphicalEntitySerializer, IEntitySerializer, IEntityDefinition
    {
        /// <summary>
        /// Default size on the canvas, the size of a trend icon.
        /// </summary>
        private static readonly (double width, double height) DefaultSize = (36, 32);

        /// <summary>
        /// Returns a readonly reference to the static tuple, so callers read (36, 32) through it
        /// and cannot change it.
        /// </summary>
        public ref readonly (double width, double height) GetDefaultSize() => ref DefaultSize;

        /// <inheritdoc />
        public SimObject.ItemTypes RelatedType => ItemTypes.TrendNew;

        /// <inheritdoc />
        public string Name => "Trend";

        /// <inheritdoc />
        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalContainer;

        /// <inheritdoc />
        public object GetGraphicalObjects(IGraphicalContainer simObject)
        {
            // The trend's graphical objects are serialized by the helper from the container's
            // dictionary; this class adds nothing of its own.
            return AttributeObjectFactoryHelper.GetGraphicalObjects(simObject.GraphicalObjectsDictionary);
        }

        public object GetJson(ISimObject simObject)
        {
            // Throws InvalidCastException for objects that are not a Trend.
            var trend = (Trend)simObject;
            var id = trend.ObjectId;
            // ObjectKey is the raw ObjectId here, unlike definitions that use HandleKey().Handle.
            // Flowsheet reads the owner's ObjectId, so the trend must have an owner. LegendList
            // comes from a static member of Trend, so every trend serializes the same list.
            return new
            {
                ItemType = trend.ItemTypeString,
                ObjectKey = id,
                trend.Revision,
                trend.Name,
                trend.SequenceId,
                trend.Description,
                Flowsheet = trend.Owner.ObjectId,

                TimeSpan = trend.TimeSpan,
                trend.Title,
                trend.BackgroundColor,
                trend.GridLineColor,
                trend.GridLineStyle,
                trend.IsReference,
                trend.Legend,
                trend.TickFormat,
                trend.TimeDisplayUnit,
                trend.TimeInterval,
                LegendList = Trend.LegendList,
                trend.ShowLabels,
                trend.ExcelTimeInterval
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetStringAndEnumProperties()
        {
            // LegendList is listed as a string or enum property even though GetJson takes it from
            // the static Trend.LegendList rather than from the instance.
            return new[]
            {
                "Name", "Title", "Legend", "TickFormat", "BackgroundColor", "GridLineColor", "GridLineStyle",
                "TimeDisplayUnit", "LegendList"
            };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetIntProperties()
        {
            return new[] { "SequenceId" };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetBoolProperties()
        {
            return new[] { "IsReference", "ShowLabels" };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetArrayObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetObjectProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDoubleProperties()
        {
            // TimeSpan, TimeInterval and ExcelTimeInterval name the numeric timing members that
            // GetJson copies from the trend.
            return new[] { "TimeSpan", "TimeInterval", "ExcelTimeInterval" };
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetLongProperties()
        {
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyCollection<string> GetDictionaryProperties()
        {
            return null;
        }
    }
}
