using System;

namespace Ixvoto.Utilities.Utilities
{
    /// <summary>
    /// A tag of an external historian that a tag mapping links to a simulation value: its names
    /// in the historian, the PI point behind it, its type and unit, and its last value.
    /// </summary>
    public class Tag
    {
        /// <summary>The short name (for an AF attribute the part after the last backslash).</summary>
        public string Name { get; set; }

        /// <summary>The full name the historian knows the tag by (for an AF attribute "element path|attribute").</summary>
        public string FullName { get; set; }

        /// <summary>The PI point behind the tag, as "server\point".</summary>
        public string PIPointName { get; set; }

        /// <summary>The unit of the PI point behind the tag.</summary>
        public string PIPointUOM { get; set; }

        public string UOM { get; set; }

        public TagDataType TagDataType { get; set; }

        /// <summary>Whether the historian has the tag, as its last check found.</summary>
        public bool IsTagValid { get; set; }

        /// <summary>The tag's last value, quality and time.</summary>
        public VQTTag VQT { get; } = new VQTTag();
    }

    /// <summary>
    /// Value, quality and time stamp of a tag.
    /// </summary>
    public class VQTTag
    {
        public string Name { get; set; }

        public double? Value { get; set; }

        public Quality Quality { get; set; }

        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Forgets the value: no value, quality not set, no time stamp.
        /// </summary>
        public void Reset()
        {
            Value = null;
            Quality = Quality.NotSet;
            TimeStamp = default(DateTime);
        }
    }
}
