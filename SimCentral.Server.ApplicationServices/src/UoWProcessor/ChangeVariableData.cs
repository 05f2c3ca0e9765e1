/*
 * Request data for changing a variable inside a model, holding the new value, bounds, units, flags
 * and identity.
 */
using System.Collections.Generic;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public class ChangeVariableData : BaseSimulationData
    {
        public string ModelName { get; set; }
        public string VariableFlattenName { get; set; }
        public string PropertyType { get; set; }
        /// <summary>
        /// Value is a double while MinValue and MaxValue are strings, and these three and
        /// ArrayIndexName are public fields rather than properties.
        /// </summary>
        public double Value;
        public string MinValue;
        public string MaxValue;
        public string DisplayUnits { get; set; }
        public bool IsFixed { get; set; }
        public bool IsSetByUser { get; set; }
        public string ParentModel { get; set; }
        public bool IsUomSetByUser { get; set; }
        public string ArrayIndexName;
        public long ObjectId { get; set; }
        public string VarType { get; set; }
        public string NewName { get; set; }
        public Dictionary<string, bool> BoolProperties = new Dictionary<string, bool>();
    }
}
