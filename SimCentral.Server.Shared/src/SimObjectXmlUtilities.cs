/*
 * Converts between object members and LINQ to XML elements. Insert adds an element for a member:
 * simple types go in as content, enums and nullable enums as their text, and any other type adds
 * nothing. GraphMeasure writes each dictionary entry as an element named after the value type,
 * with the key in a Name attribute. TypeObject works the other way: it picks a namespace prefix
 * from an element's local name and resolves the CLR type with a case-insensitive Type.GetType that
 * returns null on failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace SimCentral.Server.Shared
{
    public static class SimObjectXmlUtilities
    {
        public const string Namespace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
        /// <summary>
        /// These prefixes end with a dot so that TypeObject can append an element's local name
        /// directly.
        /// </summary>
        public const string SimObjectNamespace = "NextGenPrototypeServiceLibrary.Engineering.";
        public const string GraphicalObjectNamespace = "NextGenPrototypeServiceLibrary.Engineering.Graphical.";
        public const string ModelNamespace = "NextGenPrototypeServiceLibrary.Engineering.Models.";
        public const string VariableNamespace = "NextGenPrototypeServiceLibrary.Engineering.Variables.";
 
        public const string XName = "Name";
        public const string XLibrary = "Library";
        public const string XModel = "Model";
        public const string XModels = "Models";
        public const string XVariable = "Variable";
        public const string XVariables = "Variables";
        public const string XParameters = "Parameters";
        public const string XEquations = "Equations";
        public const string XVariableDataCollection = "VariableDataColln";
        public const string XVariableData = "VariableData";
        public const string XGraphicalObjects = "GraphicalObjects";
        public const string XGraphicalObject = "GraphicalObject";
        public const string XInts = "Ints";
        public const string XDoubles = "Doubles";
        public const string XStrings = "Strings";
        public const string XSubmodels = "Submodels";
        public const string XPorts = "Ports";

        /// <summary>
        /// Matched by exact type, so types not listed, such as long, short or Guid, are not treated
        /// as simple and fall through to the enum check.
        /// </summary>
        private static readonly IEnumerable<Type> ValueTypes = new ReadOnlyCollection<Type>(new[] { typeof(int), typeof(string), typeof(bool), typeof(float), typeof(double), typeof(uint), typeof(ulong), typeof(uint), typeof(ushort), typeof(DateTime), typeof(int?), typeof(bool?), typeof(float?), typeof(double?), typeof(uint?), typeof(ulong?), typeof(uint?), typeof(ushort?), typeof(DateTime?), typeof(decimal?), typeof(decimal) });

        /// <summary>
        /// The element is named after the member in the given namespace. A simple type's value
        /// becomes the element content; a null item gives an empty element.
        /// </summary>
        public static void Insert(this XContainer container, XNamespace ns, MemberInfo memberInfo, Type propertyType, Object item)
        {
            if (IsValueType(propertyType))
            {
                container.Add(new XElement(ns + memberInfo.Name, item));
                return;
            }
            // Enumerations have to be done with a ToString.
            if (propertyType.IsEnum || IsNullableEnum(propertyType))
            {
                container.Add(new XElement(ns + memberInfo.Name, item == null ? null : item.ToString()));
            }
            
        }

        private static bool IsValueType(Type propertyType)
        {
            return ValueTypes.Contains(propertyType);
        }

        /// <summary>
        /// A null dictionary adds nothing. With T as double, the entry {"a": 1.5} becomes a Double
        /// element with Name="a" and content 1.5.
        /// </summary>
        public static void GraphMeasure<T>(this XElement element, Dictionary<string, T> dictionary, XNamespace ns)
        {
            if (dictionary != null)
            {
                foreach (var key in dictionary.Keys)
                {
                    element.Add(new XElement(ns + typeof(T).Name,
                        new XAttribute(XName, key),
                        dictionary[key]));
                }
            }
        }

        private static bool IsNullableEnum(Type t)
        {
            var u = Nullable.GetUnderlyingType(t);
            return (u != null) && u.IsEnum;
        }

        public static Type TypeObject(this XElement element)
        {
            var ns = SimObjectNamespace;
            if (element == null) return null;

            // This is a substring test, so both GraphicalObject and GraphicalObjects elements get
            // the graphical prefix. Model and Variable must match exactly; every other name uses
            // the general prefix.
            if (element.Name.LocalName.Contains(XGraphicalObject))
            {
                ns = GraphicalObjectNamespace;
            }
            else if (element.Name.LocalName == XModel)
            {
                ns = ModelNamespace;
            }
            else if (element.Name.LocalName == XVariable)
            {
                ns = VariableNamespace;
            }

            // Without an assembly name, Type.GetType searches only the calling assembly and the
            // core library. It returns null instead of throwing when nothing matches, and it
            // ignores case.
            return Type.GetType(ns + element.Name.LocalName, false, true);
        }
    }
}
