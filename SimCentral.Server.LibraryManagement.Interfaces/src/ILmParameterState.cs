using System.Xml.Linq;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Holds the different states of the parameter object
    /// </summary>
    public interface ILmParameterState : ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Gets or sets a value indicating whether [allow minimum maximum edit].
        /// </summary>
        /// <value><c>true</c> if [allow minimum maximum edit]; otherwise, <c>false</c>.</value>
        bool AllowMinMaxEdit { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow uom edit].
        /// </summary>
        /// <value><c>true</c> if [allow uom edit]; otherwise, <c>false</c>.</value>
        bool AllowUomEdit { get; set; }

        /// <summary>
        /// Gets or sets the default maximum value.
        /// </summary>
        /// <value>The default maximum value.</value>
        object DefaultMaxValue { get; set; }

        /// <summary>
        /// Gets or sets the default minimum value.
        /// </summary>
        /// <value>The default minimum value.</value>
        object DefaultMinValue { get; set; }

        /// <summary>
        /// Gets or sets the default value.
        /// </summary>
        /// <value>The default value.</value>
        object DefaultValue { get; set; }

        /// <summary>
        /// Gets the fluid class.
        /// </summary>
        /// <value>The fluid class.</value>
        string FluidClass { get; }

        /// <summary>
        /// Gets the get fluid type.
        /// </summary>
        /// <value>The get fluid type.</value>
        IFluidType GetFluidType { get; }

        /// <summary>
        /// Gets or sets the instance value.
        /// </summary>
        /// <value>The instance value.</value>
        object InstanceValue { get; set; }

        /// <summary>
        /// Gets the internal unit.
        /// </summary>
        /// <value>The internal unit.</value>
        string InternalUnit { get; }

        /// <summary>
        /// Gets or sets the invalid minimum maximum tooltip.
        /// </summary>
        /// <value>The invalid minimum maximum tooltip.</value>
        string InvalidMinMaxTooltip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is maximum set by user.
        /// </summary>
        /// <value><c>true</c> if this instance is maximum set by user; otherwise, <c>false</c>.</value>
        bool IsMaxSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is minimum maximum invalid.
        /// </summary>
        /// <value><c>true</c> if this instance is minimum maximum invalid; otherwise, <c>false</c>.</value>
        bool IsMinMaxInvalid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is minimum set by user.
        /// </summary>
        /// <value><c>true</c> if this instance is minimum set by user; otherwise, <c>false</c>.</value>
        bool IsMinSetByUser { get; set; }

        /// <summary>
        /// Gets or sets the type of the invariant.
        /// </summary>
        /// <value>The type of the invariant.</value>
        InvariantType InvariantType { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is parameter enumeration type.
        /// </summary>
        /// <value><c>true</c> if this instance is parameter enumeration type; otherwise, <c>false</c>.</value>
        bool IsParameterEnumerationType { get; }

        /// <summary>
        /// True when the user set the value, so it is overlaid by CompileUpdates.
        /// </summary>
        bool IsSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is user specified value in range.
        /// </summary>
        /// <value><c>true</c> if this instance is user specified value in range; otherwise, <c>false</c>.</value>
        bool IsUserSpecifiedValueInRange { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <value>The maximum value.</value>
        object MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <value>The minimum value.</value>
        object MinValue { get; set; }

        /// <summary>
        /// Data type of the parameter; it decides which LoadInteger or LoadReal min max call
        /// applies.
        /// </summary>
        LmParameterDataType ParameterDataType { get; }

        /// <summary>
        /// Gets or sets the parameter enum values.
        /// </summary>
        /// <value>The parameter enum values.</value>
        string ParameterEnumValues { get; set;}

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        /// <value>The type of the parameter.</value>
        string ParameterType { get; set; }

        /// <summary>
        /// Gets the solver parameter.
        /// </summary>
        /// <value>The solver parameter.</value>
        SimCentral.Server.Solver.Interfaces.ISolnVariable SolverParameter { get; }

        /// <summary>
        /// Gets the units of measure.
        /// </summary>
        /// <value>The units of measure.</value>
        ILmSwitchableValue<string> UnitsOfMeasure { get; }

        /// <summary>
        /// Assigns the parameter type defaults.
        /// </summary>
        void AssignParameterTypeDefaults();

        /// <summary>
        /// Overlays the specified state. The current state is the top and only the values that are set by user are overlaid on top.
        /// </summary>
        /// <param name="state">The state.</param>
        void CompileUpdates(ILmParameterState state);

        /// <summary>
        /// Determines whether [is value in default].
        /// </summary>
        /// <returns><c>true</c> if [is value in default] [the specified new value]; otherwise, <c>false</c>.</returns>
        bool IsValueInDefault();

        /// <summary>
        /// Determines whether [is value in range].
        /// </summary>
        /// <returns><c>true</c> if [is value in range] [the specified new value]; otherwise, <c>false</c>.</returns>
        bool IsValueInRange();

        /// <summary>
        /// Loads from XML parameter data type.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="xmlValue">The XML value.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="xmlMaxValue">The maximum value.</param>
        /// <param name="xmlMinValue">The minimum value.</param>
        /// <param name="isSimulation"></param>
        /// <returns>System.Object.</returns>
        object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns,
            XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation);

        /// <summary>
        /// Loads the value together with its max and min; null means not given in the XML.
        /// </summary>
        void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue);

        /// <summary>
        /// Loads the real minimum maximum value.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="max">The maximum.</param>
        /// <param name="min">The minimum.</param>
        void LoadRealMinMaxValue(double? value, double? max, double? min);

        /// <summary>
        /// Tidies up references before the parameter is deleted.
        /// </summary>
        void PreDelete();

        /// <summary>
        /// Processes the rename.
        /// </summary>
        /// <param name="originator">The originator.</param>
        void ProcessRename(ISimObject originator);

        /// <summary>
        /// Sets the instance value.
        /// </summary>
        void SetInstanceValue(object value);

        /// <summary>
        /// Determines whether [is valid pseudo attribute for equation]
        /// </summary>
        /// <param name="pseudoAttributeName">Pseudo-attribue name, if empty will warn about pseudoattr in parameter instance</param>
        /// <returns>
        ///   <c>true</c> if [is valid pseudo attribute for equation] [the specified pseudo attribute name]; otherwise, <c>false</c>.
        /// </returns>
        bool IsValidPseudoAttributeForEquation(string pseudoAttributeName);
        /// <summary>
        /// Message explaining why validation failed.
        /// </summary>
        string GetValidationErrorMessage();
    }
}
