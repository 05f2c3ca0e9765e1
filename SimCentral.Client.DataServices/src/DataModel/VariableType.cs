/*
 * Plain data holders describing a variable type, grouped by the members used by the variable
 * editor, the units-of-measure service and the scaling settings, plus a small unit-name pairing
 * class. Nothing is validated; every value is stored exactly as assigned.
 */
using System.Collections.ObjectModel;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// DataModel class to represent the variable type.
    /// </summary>
    public class VariableType : IVariableType
    {
        #region Constructor
        

        public VariableType()
        {
        }

        #endregion

        #region Public Properties

        #region IForVariableEditor members

        public string DisplayName { get; set; }        
        public string SortName { get; set; }        
        public string Category { get; set; }        
        public string Description { get; set; }        
        public string DataType { get; set; }        
        public string Dimension { get; set; }        
        public string InternalUnit { get; set; }        
        public string DisplayUnit { get; set; }        
        /// <summary>
        /// Default, Min and Max are nullable, so null stands for a value that was never set, as
        /// distinct from zero.
        /// </summary>
        public double? Default { get; set; }        
        public double? Min { get; set; }        
        public double? Max { get; set; }        
        public string Format { get; set; }        
        public string VarType { get; set; }

        #endregion

        #region IForUomService members
        public string Name { get; set; }
        /// <summary>
        /// The three collections are get-only and created up front, so they are never null; callers
        /// fill them with Add instead of replacing them.
        /// </summary>
        public Collection<string> Units { get; } = new Collection<string>();
        public Collection<UomDisplayUnit> UomDisplayUnits { get; } = new Collection<UomDisplayUnit>();
        public Collection<ConversionFactor> ConversionFactors { get; } = new Collection<ConversionFactor>();
        #endregion

        #region IForRtn members
        public bool IsAdditionConstantScaling { get; set; }
        public string AdditionConstantScalingType { get; set; }
        public bool IsMultiplicationConstantScaling { get; set; }
        public string MultiplicationConstantScalingType { get; set; }

        #endregion
        #endregion

    }

    /// <summary>
    /// Pairs a unit's name with the name shown for it; both are free strings with no checks.
    /// </summary>
    public class UomDisplayUnit
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
    }
}
