using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams
{
    /// <summary>
    /// Serializes a flowsheet's thermo diagram for the browse front end: its item type (the client's name of it), key,
    /// name, title and graphics, and the specification properties its interface <typeparamref name="T"/> marks for JSON
    /// and its composition basis, under those names, which are the client diagram's; a fluid's composition (the heat
    /// curve's and phase envelope's <c>FluidComponentDictionary</c>) as <c>FluidComponents</c>, its components' names,
    /// as the client reads them. Its graphics are compared as a whole, so a diagram moved on the canvas goes to the
    /// clients that have its flowsheet open.
    /// Its plot goes as its IData value (<see cref="VariantFromThermoDiagramStrategyV2"/>).
    /// </summary>
    public abstract class ThermoDiagramEntityDefinition<T> : IEntitySerializer, IEntityDefinition
        where T : ICanvasGraphicalObject, IInternalThermoDiagrams
    {
        // The composition basis too, which the BVLE's and ternary's interfaces do not mark (their clients read it,
        // the ternary's editor shows it).
        private static readonly PropertyInfo[] Marked = typeof(T).GetInterfaces().Concat(new[] { typeof(T) })
            .SelectMany(t => t.GetProperties()).Where(p => p.IsDefined(typeof(JsonPropertyAttribute)) || p.Name == "CompositionBasis").ToArray();

        private static readonly PropertyInfo Composition =
            Marked.FirstOrDefault(p => p.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName == "FluidComponentDictionary");

        private static readonly PropertyInfo[] Specification = Marked.Where(p => p != Composition).ToArray();

        private static readonly (string Name, Type Type)[] Properties = new[] { ("Name", typeof(string)), ("Title", typeof(string)) }
            .Concat(Specification.Select(p => (p.Name, p.PropertyType)))
            .Concat(Composition == null ? new (string, Type)[0] : new[] { ("FluidComponents", typeof(string[])) }).ToArray();

        protected ThermoDiagramEntityDefinition(string name, SimObject.ItemTypes relatedType)
        {
            Name = name;
            RelatedType = relatedType;
        }

        public string Name { get; }

        public SimObject.ItemTypes RelatedType { get; }

        public object GetJson(ISimObject simObject)
        {
            var diagram = (T)simObject;
            var json = new Dictionary<string, object> { ["ItemType"] = Name, ["ObjectKey"] = diagram.ObjectId, ["Name"] = diagram.Name, ["Title"] = diagram.Title };
            foreach (var property in Specification)
            {
                json[property.Name] = property.GetValue(diagram);
            }

            if (Composition?.GetValue(diagram) is IEnumerable<KeyValuePair<string, (double, bool)>> composition)
            {
                json["FluidComponents"] = composition.Select(c => c.Key).ToArray();
            }

            json["GraphicObject"] = diagram.Trim();
            return json;
        }

        public IReadOnlyCollection<string> GetStringAndEnumProperties() => Names(t => t == typeof(string) || t.IsEnum);

        public IReadOnlyCollection<string> GetIntProperties() => Names(t => t == typeof(int));

        public IReadOnlyCollection<string> GetBoolProperties() => Names(t => t == typeof(bool));

        public IReadOnlyCollection<string> GetArrayObjectProperties() => Names(t => t != typeof(string) && typeof(IEnumerable).IsAssignableFrom(t));

        public IReadOnlyCollection<string> GetObjectProperties() => null;

        public IReadOnlyCollection<string> GetDoubleProperties() => Names(t => t == typeof(double));

        public IReadOnlyCollection<string> GetLongProperties() => null;

        public IReadOnlyCollection<string> GetDictionaryProperties() => new[] { "GraphicObject" };

        public GraphicalObjectDefinition GraphicalObjectDefinition => GraphicalObjectDefinition.GraphicalObject;

        private static IReadOnlyCollection<string> Names(Func<Type, bool> kind)
        {
            var names = Properties.Where(p => kind(p.Type)).Select(p => p.Name).ToList();
            return names.Count == 0 ? null : names;
        }
    }

    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HeatCurveEntityDefinition : ThermoDiagramEntityDefinition<IHeatCurve>
    {
        public HeatCurveEntityDefinition() : base("HeatCurve", SimObject.ItemTypes.HeatCurve)
        {
        }
    }

    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PhaseEnvelopeEntityDefinition : ThermoDiagramEntityDefinition<IPhaseEnvelope>
    {
        public PhaseEnvelopeEntityDefinition() : base("PhaseEnvelope", SimObject.ItemTypes.PhaseEnvelope)
        {
        }
    }

    /// <summary>The BVLE diagram's (its item type as its constructor makes it; the server names no string for that).</summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BVLEDiagramEntityDefinition : ThermoDiagramEntityDefinition<IBVLEDiagram>
    {
        public BVLEDiagramEntityDefinition()
            : base("BVLEDiagram", SimObject.ItemTypes.ThermoDiagram | SimObject.ItemTypes.BvleThermoDiagram | SimObject.ItemTypes.CompositionalPlot)
        {
        }
    }

    /// <summary>The ternary diagram's (its item type as its constructor makes it; the server names no string for that).</summary>
    [Export(typeof(IEntityDefinition))]
    [Export("Entity", typeof(IEntitySerializer))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TernaryPhaseDiagramEntityDefinition : ThermoDiagramEntityDefinition<ITernaryPhaseDiagram>
    {
        public TernaryPhaseDiagramEntityDefinition()
            : base("TernaryPhaseDiagram", SimObject.ItemTypes.ThermoDiagram | SimObject.ItemTypes.TernaryPhaseDiagram)
        {
        }
    }
}
