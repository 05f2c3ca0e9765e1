// Stand-in for the native LM component library (LibMaint/LibFile) that TDM's libraries were kept
// in: the layout of a library file in this stand-in's own XML format. A library holds banks by
// type; a pure-component bank holds components with their data, a binary bank holds entries
// keyed by several components with named attribute arrays.
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LMLibrary
{
    [XmlRoot("LMLibrary")]
    public class LibraryFile
    {
        public const string FORMAT = "LMLibrary 1";

        [XmlAttribute] public string Format = FORMAT;
        [XmlAttribute] public int LibraryType = 13;
        [XmlAttribute] public int NextCompId = 1;
        public Protection Protection = new Protection();
        [XmlElement("Bank")] public List<Bank> Banks = new List<Bank>();
    }

    /// <summary>Access protection: the level and a salted SHA-256 hash of the password.</summary>
    public class Protection
    {
        [XmlAttribute] public int Level;
        [XmlAttribute] public string Salt;
        [XmlAttribute] public string Hash;
    }

    public class Bank
    {
        [XmlAttribute] public string Type;
        [XmlAttribute] public string Name;
        [XmlAttribute] public short Format;
        [XmlElement("Component")] public List<Component> Components = new List<Component>();
        [XmlElement("Entry")] public List<BinaryEntry> Entries = new List<BinaryEntry>();
    }

    public class Component
    {
        [XmlAttribute] public int Id;
        [XmlAttribute] public string Alias;
        [XmlAttribute] public string Name;
        [XmlAttribute] public string Formula;
        [XmlAttribute] public int CasNo;
        [XmlAttribute] public int Phase;
        [XmlElement("Data")] public List<DataItem> Data = new List<DataItem>();
    }

    /// <summary>One named array of values.</summary>
    public class DataItem
    {
        [XmlAttribute] public string Key;
        /// <summary>Data type code of a binary attribute (0 integer, 1 real).</summary>
        [XmlAttribute] public short Type;
        [XmlElement("V")] public double[] Values;
    }

    /// <summary>A binary bank entry: the keying components and their attribute arrays.</summary>
    public class BinaryEntry
    {
        [XmlElement("Key")] public string[] Keys;
        [XmlElement("Data")] public List<DataItem> Data = new List<DataItem>();
    }

    /// <summary>
    /// The file written by ExportComponentToXML: the bank it came from; first the component, its
    /// id, name, formula, CAS number and phase as attributes and its aliases (space-separated) as
    /// text, as TDM's dialogs read and rewrite it; then its data.
    /// </summary>
    [XmlRoot("LMComponent")]
    public class ComponentExport
    {
        [XmlAttribute] public string Format = LibraryFile.FORMAT;
        [XmlAttribute] public string BankType;
        [XmlAttribute] public string BankName;
        [XmlElement("component")] public ExportedComponent Component;
        [XmlElement("Data")] public List<DataItem> Data = new List<DataItem>();
    }

    public class ExportedComponent
    {
        [XmlAttribute("number")] public int Number;
        [XmlAttribute("name")] public string Name;
        [XmlAttribute("formula")] public string Formula;
        /// <summary>The CAS number as digits or as written (74-82-8); empty for none.</summary>
        [XmlAttribute("casNum")] public string CasNum;
        [XmlAttribute("phase")] public int Phase;
        [XmlText] public string Aliases;
    }
}
