namespace SimCentral.Client.DataServices
{
    using System.Collections.ObjectModel;
    using SimCentral.Client.DataServices.DataModel;
    /// <summary>
    /// PSim VariableType interface
    /// </summary>
    public interface IVariableType
    {
        /// <summary>
        /// Gets or sets display Name that exposed to user
        /// </summary>
        /// <value>
        /// The display name.
        /// </value>
        string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the sort name.
        /// </summary>
        /// <value>
        /// The sort name.
        /// </value>
        string SortName { get; set; }

        /// <summary>
        /// Gets or sets the category.
        /// </summary>
        /// <value>
        /// The category.
        /// </value>
        string Category { get; set; }

        /// <summary>
        /// Gets the collection of units associated with this variable type--each unit should be a valid unit in the dimension represented by UomType
        /// </summary>
        /// <value>
        /// The units.
        /// </value>
        Collection<string> Units { get; }

        /// <summary>
        /// Gets the Collection of Preferred Units 
        /// A subset of supported Units that is provided in the slate workbook and hence becomes easy for user selection
        /// </summary>
        Collection<UomDisplayUnit> UomDisplayUnits { get; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        /// <value>
        /// The data type.
        /// </value>
        string DataType { get; set; }

        /// <summary>
        /// Gets or sets the dimension.
        /// </summary>
        /// <value>
        /// The dimension.
        /// </value>
        string Dimension { get; set; }

        /// <summary>
        /// Gets or sets the internal unit.
        /// </summary>
        /// <value>
        /// The internal unit.
        /// </value>
        string InternalUnit { get; set; }

        /// <summary>
        /// Gets or sets the display unit.
        /// </summary>
        /// <value>
        /// The display unit.
        /// </value>
        string DisplayUnit { get; set; }

        /// <summary>
        /// Gets or sets the default.
        /// </summary>
        /// <value>
        /// The default.
        /// </value>
        double? Default { get; set; }

        /// <summary>
        /// Gets or sets the min.
        /// </summary>
        /// <value>
        /// The minimum.
        /// </value>
        double? Min { get; set; }

        /// <summary>
        /// Gets or sets the max.
        /// </summary>
        /// <value>
        /// The maximum.
        /// </value>
        double? Max { get; set; }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        string Format { get; set; }

        /// <summary>
        /// Gets or sets the type of the var.
        /// </summary>
        /// <value>
        /// The type of the variable.
        /// </value>
        string VarType { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the conversion factors.
        /// </summary>
        /// <value>
        /// The conversion factors.
        /// </value>
        Collection<ConversionFactor> ConversionFactors { get; }

        /// <summary>
        ///  Flag for Addition constant scaling.
        /// </summary>
        bool IsAdditionConstantScaling { get; set; }

        /// <summary>
        /// Field to hold ConstantScaling value of Addition constant type.
        /// </summary>
        string AdditionConstantScalingType { get; set; }

        /// <summary>
        /// Flag for Multiplication constant scaling.
        /// </summary>
        bool IsMultiplicationConstantScaling { get; set; }

        /// <summary>
        /// Field to hold ConstantScaling value of Multiplication constant type.
        /// </summary>
        string MultiplicationConstantScalingType { get; set; }
    }

}
