/*
 * Reads curve XML into mock curve-type objects that answer the members a curve consumer reads: the
 * independent, dependent and parametric variables, and tables tied to a dependent variable and a
 * curve set. CreateFromXml first maps each curve set name to a mock holding its parameter values.
 * It then parses each table's data into points and links the table to its curve set by name, so a
 * table naming an unknown set throws KeyNotFoundException. The class is exported through MEF so it
 * can be found in the composed container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Moq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.Engineering.CompressorMap.Tests
{
    /// <summary>
    /// The host's curve type factory (073's, exported through MEF) reads a library curve: this one
    /// reads the same XML (independent and dependent variables, curve sets with their parameters,
    /// tables of "x,y;x,y" data) into the curve type members the plug-in reads.
    /// </summary>
    [Export(typeof(ICurveTypeFactory))]
    public class CurveTypeFactory : ICurveTypeFactory
    {
        /// <summary>
        /// Every element lookup is qualified with this namespace; an unqualified name finds
        /// nothing, and the next call on the null result throws.
        /// </summary>
        private static readonly XNamespace Ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

        public ICurveType CreateFromXml(ISimObject owner, XElement element)
        {
            // Each parameter's value is its element text, keyed by its Name attribute, e.g. Speed
            // maps to 3000.
            var curveSets = element.Element(Ns + "CurveSets").Elements(Ns + "CurveSet").ToDictionary(
                s => (string)s.Element(Ns + "Name"),
                s => Mock.Of<ICurveTypeCurveSet>(c => c.Parameters == s.Elements(Ns + "Parameter").ToDictionary(p => (string)p.Attribute("Name"), p => (double)p)));
            var tables = element.Element(Ns + "Tables").Elements(Ns + "Table").Select(t =>
            {
                // Invariant culture keeps "68.75" parsing the same under any culture;
                // "1000,75;1500,68.75" gives (1000, 75) and (1500, 68.75).
                var points = ((string)t.Element(Ns + "Data")).Split(';').Select(p => p.Split(','))
                    .Select(p => Tuple.Create(double.Parse(p[0], CultureInfo.InvariantCulture), double.Parse(p[1], CultureInfo.InvariantCulture))).ToList();
                // The sorted copy orders points by x, while CurveTableItems keeps the order in
                // which they were written.
                return Mock.Of<ICurveTypeTable>(c => c.DependentVariableName == (string)t.Element(Ns + "Dependent") && c.CurveTableItems == points &&
                                                     c.CurveTableItemsSorted == points.OrderBy(p => p.Item1).ToList() &&
                                                     c.CurveSet == curveSets[(string)t.Element(Ns + "CurveSet")]);
            }).ToList();

            var curve = new Mock<ICurveType>();
            curve.Setup(c => c.IndependentVariable).Returns(Variable(element.Element(Ns + "Independent")));
            curve.Setup(c => c.DependentVariablesDictionary).Returns(Dictionary(element.Element(Ns + "Dependents").Elements(Ns + "Dependent").Select(Variable)));
            curve.Setup(c => c.ParametricVariableDictionary).Returns(Dictionary(element.Element(Ns + "Parameters").Elements(Ns + "Parameter").Select(Variable)));
            curve.Setup(c => c.CurveTables).Returns(Dictionary(tables));
            return curve.Object;
        }

        private static ICurveTypeVariable Variable(XElement element)
        {
            // A variable with no Interpolation element, such as the independent Flow, defaults to
            // Spline.
            var interpolation = (string)element.Element(Ns + "Interpolation") ?? nameof(InterpolationType.Spline);
            return Mock.Of<ICurveTypeVariable>(v => v.Name == (string)element.Element(Ns + "Name") &&
                                                    v.InterpolationType == (InterpolationType)Enum.Parse(typeof(InterpolationType), interpolation));
        }

        private static ILmReadOnlySimObjectDictionary<T> Dictionary<T>(IEnumerable<T> items) where T : class, ISimObject
        {
            var list = items.ToList();
            var dictionary = new Mock<ILmReadOnlySimObjectDictionary<T>>();
            // The lambda builds a new enumerator on each call, so every enumeration starts again
            // at the first item.
            dictionary.Setup(d => d.GetEnumerator()).Returns(() => list.GetEnumerator());
            dictionary.As<ICollection>().Setup(d => d.Count).Returns(list.Count);
            // The indexer returns the first item with that name and throws if none matches.
            dictionary.Setup(d => d[It.IsAny<string>()]).Returns((string name) => list.First(i => i.Name == name));
            return dictionary.Object;
        }
    }
}
