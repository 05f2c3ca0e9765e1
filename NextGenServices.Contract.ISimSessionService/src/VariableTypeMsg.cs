/*
 * Describes a variable type: its names and category, the units it can be shown in, internal and
 * display units, an optional default and limits, a format string, conversion factors, and two
 * scaling flags each paired with a type string. The two collections are created when the object is
 * built locally and have private setters, so callers add to them and only the serializer replaces
 * them. Default, Min and Max are nullable, so a missing value stays distinct from zero.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System.Collections.Generic;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response messages from a call to "Engine.GetVariableTypes" and "Engine.GetVariableType" commands
    /// </summary>
    [DataContractAttribute(Name = "VariableTypeMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/VariableTypeMsg")]
    public class VariableTypeMsg : System.Runtime.Serialization.IExtensibleDataObject {

        /// <summary>
        /// Created in the constructor; only the serializer replaces it, so callers add units
        /// instead of replacing the collection.
        /// </summary>
        private System.Collections.ObjectModel.Collection<string> units;

        /// <summary>
        /// Initialized inline, so ConversionFactors is never null on an instance built locally.
        /// </summary>
        private List<ConversionFactor> conversionFactors = new List<ConversionFactor>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public VariableTypeMsg() {
            // The serializer does not run this constructor, so on a received message Units holds
            // whatever was read and is null when the member was not sent; code reading Units
            // should allow for that.
            this.units = new System.Collections.ObjectModel.Collection<string>();
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayName {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SortName {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Category {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.ObjectModel.Collection<string> Units {
            get { return this.units; }
            // Private, yet the serializer sets members through reflection, so it can still assign
            // the collection it reads.
            private set { this.units = value; }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DataType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Dimension {
            get;
            set;
        }
        
        /// <summary>
        /// InternalUnit and DisplayUnit are separate strings; nothing here checks that either one
        /// appears in Units.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string InternalUnit {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DisplayUnit {
            get;
            set;
        }
        
        /// <summary>
        /// Null means no value was given; nothing here checks that Default lies between Min and
        /// Max, or that Min is not above Max.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<double> Default {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<double> Min {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<double> Max {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Format {
            get;
            set;
        }

        /// <summary>
        /// The inline initializer is also skipped on deserialization, so a received message without
        /// conversion factors has null here rather than an empty list.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public List<ConversionFactor> ConversionFactors {
            get { return this.conversionFactors; }
            private set { this.conversionFactors = value; }
        }
        
        /// <summary>
        /// Each Is flag and its Type string are set independently; nothing here requires the string
        /// when the flag is true.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAdditionConstantScaling {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdditionConstantScalingType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsMultiplicationConstantScaling {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MultiplicationConstantScalingType {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
