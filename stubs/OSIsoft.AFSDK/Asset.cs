// Stand-in for the OSIsoft AF SDK (OSIsoft.AFSDK.dll), namespace OSIsoft.AF.Asset: elements and
// their attributes as an AF database file describes them (see AFStore), attribute values read
// from the PI point an attribute refers to, and lists of attributes read in one batch.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using OSIsoft.AF.Data;
using OSIsoft.AF.PI;
using OSIsoft.AF.Time;

namespace OSIsoft.AF.Asset
{
    /// <summary>A collection of elements, indexed by name or by a path of names below it.</summary>
    public class AFElements : IEnumerable<AFElement>
    {
        private readonly List<AFElement> elements;

        internal AFElements(IEnumerable<AFElement> elements)
        {
            this.elements = elements.ToList();
        }

        /// <summary>The element at that path ("Area\Pump"), or null.</summary>
        public AFElement this[string path]
        {
            get
            {
                AFElement element = null;
                IEnumerable<AFElement> level = elements;
                foreach (string name in path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    element = level.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (element == null)
                    {
                        return null;
                    }

                    level = element.Elements;
                }

                return element;
            }
        }

        internal IEnumerable<AFElement> Descendants() => elements.SelectMany(e => new[] { e }.Concat(e.Elements.Descendants()));

        public IEnumerator<AFElement> GetEnumerator() => elements.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AFElement
    {
        internal AFElement(AFDatabase database, AFElement parent, XElement definition)
        {
            Database = database;
            Parent = parent;
            Name = (string)definition.Attribute("Name");
            Elements = new AFElements(definition.Elements("Element").Select(e => new AFElement(database, this, e)));
            Attributes = new AFAttributes(definition.Elements("Attribute").Select(a => new AFAttribute(this, null, a)));
        }

        public string Name { get; }

        public AFDatabase Database { get; }

        public AFElement Parent { get; }

        public AFElements Elements { get; }

        public AFAttributes Attributes { get; }

        /// <summary>"\\server\database\parent\element".</summary>
        public string GetPath() => (Parent == null ? Database.GetPath() : Parent.GetPath()) + @"\" + Name;

        /// <summary>
        /// The elements at the given full paths ("\\server\database\element path"); a path that
        /// names no element is left out of the results.
        /// </summary>
        public static AFKeyedResults<string, AFElement> FindElementsByPath(IEnumerable<string> paths)
        {
            var results = new AFKeyedResults<string, AFElement>();
            var systems = new PISystems();
            foreach (string path in paths)
            {
                string[] parts = path.TrimStart('\\').Split(new[] { '\\' }, 3);
                AFElement element = parts.Length == 3 ? systems[parts[0]]?.Databases[parts[1]]?.Elements[parts[2]] : null;
                if (element != null)
                {
                    results.Results[path] = element;
                }
            }

            return results;
        }
    }

    /// <summary>A collection of attributes, indexed by name or by a path of names ("Flow|Sub").</summary>
    public class AFAttributes : IEnumerable<AFAttribute>
    {
        private readonly List<AFAttribute> attributes;

        internal AFAttributes(IEnumerable<AFAttribute> attributes)
        {
            this.attributes = attributes.ToList();
        }

        public int Count => attributes.Count;

        /// <summary>The attribute at that path, or null.</summary>
        public AFAttribute this[string path]
        {
            get
            {
                AFAttribute attribute = null;
                IEnumerable<AFAttribute> level = attributes;
                foreach (string name in path.Split('|'))
                {
                    attribute = level.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (attribute == null)
                    {
                        return null;
                    }

                    level = attribute.Attributes;
                }

                return attribute;
            }
        }

        public IEnumerator<AFAttribute> GetEnumerator() => attributes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AFAttribute
    {
        private readonly string piPointPath;

        internal AFAttribute(AFElement element, AFAttribute parent, XElement definition)
        {
            Element = element;
            Parent = parent;
            Name = (string)definition.Attribute("Name");
            Type = Type.GetType("System." + ((string)definition.Attribute("Type") ?? "Double"), true);
            SourceUOM = UOM.From((string)definition.Attribute("UOM"));
            DisplayUOM = UOM.From((string)definition.Attribute("DisplayUOM"));
            piPointPath = (string)definition.Attribute("PIPoint");
            Attributes = new AFAttributes(definition.Elements("Attribute").Select(a => new AFAttribute(element, this, a)));
        }

        public string Name { get; }

        public AFElement Element { get; }

        public AFAttribute Parent { get; }

        /// <summary>The type of the attribute's values.</summary>
        public Type Type { get; }

        /// <summary>The unit of the values as the data reference keeps them.</summary>
        public UOM SourceUOM { get; }

        /// <summary>The unit to show the values in, when one is set.</summary>
        public UOM DisplayUOM { get; }

        public AFAttributes Attributes { get; }

        public bool HasChildren => Attributes.Count > 0;

        /// <summary>
        /// The PI point the attribute refers to; null when it refers to none. Throws a
        /// <see cref="PIException"/> when the point or its server is not found.
        /// </summary>
        public PIPoint PIPoint => piPointPath == null ? null : PIPoint.FindPIPoint(piPointPath);

        /// <summary>"\\server\database\element path|attribute path".</summary>
        public string GetPath() => (Parent == null ? Element.GetPath() : Parent.GetPath()) + "|" + Name;

        /// <summary>
        /// The current value: the last one recorded up to now. Without one it is the No Data
        /// state; when the PI point can't be read, the error.
        /// </summary>
        public AFValue GetValue()
        {
            try
            {
                PIPoint point = PIPoint;
                AFValue last = point?.RecordedValues(this).LastOrDefault(v => v.Timestamp.UtcTime <= DateTime.UtcNow);
                if (last != null)
                {
                    return last;
                }

                AFValue noData = AFValue.CreateSystemStateValue(AFSystemStateCode.NoData, DateTime.UtcNow);
                noData.Attribute = this;
                noData.PIPoint = point;
                noData.UOM = SourceUOM;
                return noData;
            }
            catch (PIException e)
            {
                return AFValue.ForError(this, e, DateTime.UtcNow);
            }
        }
    }

    /// <summary>Attributes read or written together.</summary>
    public class AFAttributeList : List<AFAttribute>
    {
        public AFListData Data => new AFListData(this);
    }

    public class UOM
    {
        private UOM(string abbreviation)
        {
            Abbreviation = abbreviation;
        }

        public string Abbreviation { get; }

        internal static UOM From(string abbreviation) => string.IsNullOrEmpty(abbreviation) ? null : new UOM(abbreviation);
    }

    public enum AFValueStatus
    {
        Good,
        Questionable,
        Bad
    }

    public enum AFSystemStateCode
    {
        NoData
    }

    /// <summary>A value of an enumeration set, such as a system state.</summary>
    public class AFEnumerationValue
    {
        internal AFEnumerationValue(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString() => Name;
    }

    /// <summary>A value at a time, with its status, the attribute and PI point it belongs to and its unit.</summary>
    public class AFValue
    {
        public AFAttribute Attribute { get; set; }

        public PIPoint PIPoint { get; set; }

        public object Value { get; set; }

        /// <summary>The type of <see cref="Value"/>; null without a value.</summary>
        public Type ValueType => Value?.GetType();

        public AFTime Timestamp { get; set; }

        public UOM UOM { get; set; }

        public bool IsGood { get; set; } = true;

        public bool Questionable { get; set; }

        public AFValueStatus Status => !IsGood ? AFValueStatus.Bad : Questionable ? AFValueStatus.Questionable : AFValueStatus.Good;

        public double ValueAsDouble() => Convert.ToDouble(Value, CultureInfo.InvariantCulture);

        public static AFValue CreateSystemStateValue(AFSystemStateCode code, AFTime timestamp)
        {
            return new AFValue { Value = new AFEnumerationValue("No Data"), Timestamp = timestamp, IsGood = false };
        }

        internal static AFValue ForError(AFAttribute attribute, PIException error, AFTime timestamp)
        {
            return new AFValue { Attribute = attribute, Value = error, Timestamp = timestamp, UOM = attribute.SourceUOM, IsGood = false };
        }
    }

    public class AFValues : List<AFValue>
    {
    }
}
