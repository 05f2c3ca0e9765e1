/*
 * Gives each parameter data type one implicit, sequential value and maps every alternative
 * spelling onto it, so Enum.Parse of any spelling yields the same value.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// The data type of a library model's parameter. The code names several types more than one
    /// way (the library's own names, the parameter kinds, the data layer's ldt names); those are
    /// aliases of one member.
    /// </summary>
    public enum LmParameterDataType
    {
        /// <summary>
        /// None is 0, so an unset field of this type reads as None.
        /// </summary>
        None,
        Unknown,
        Error,

        /// <summary>
        /// Implicit numbering continues from the last member's value. Real is 3, and after its
        /// aliases Integer is 4, String 5 and Boolean 6.
        /// </summary>
        Real,
        Double = Real,
        Float = Real,
        Decimal = Real,
        Number = Real,
        TinyDouble = Real,
        RealParameter = Real,
        RealType = Real,
        SimScalarDouble = Real,
        ldtReal = Real,
        /// <summary>
        /// Aliases share a value, so ToString on Real may return any of its names; compare values,
        /// not names.
        /// </summary>
        Variable = Real,

        Integer,
        Int = Integer,
        IntParameter = Integer,
        IntegerParameter = Integer,
        IntegerType = Integer,
        SimScalarInt = Integer,
        ldtInteger = Integer,

        String,
        StringParameter = String,
        StringType = String,
        ldtString = String,

        Boolean,
        Bool = Boolean,

        Enumeration,
        Enum = Enumeration,
        EnumParameter = Enumeration,
        EnumerationType = Enumeration,
        ldtEnumeration = Enumeration,

        FluidType,
        Fluid = FluidType,
        FluidTypeParameter = FluidType,
        LmFluidType = FluidType,
        FluidString = FluidType,
        FluidCategory = FluidType,

        CurveType,
        CurveTypeParameter = CurveType,
        GenericCurve = CurveType,

        ModelType,
        ModelTypeParameter = ModelType,
        UnitOp = ModelType,
        SimObject = ModelType,
        Name = ModelType,

        DateTime,
        Datetime = DateTime,
        ldtDateTime = DateTime,

        FilePath,
        Filename = FilePath,

        /// <summary>
        /// These members have no aliases and run on from FilePath's 12 up to ldtStringArray at 35.
        /// Inserting a member earlier shifts every later value.
        /// </summary>
        XssltransformFile,
        LibraryRef,
        Table,
        ThermoTable,
        Range,
        List,
        Array,
        Link,
        Object,
        Switch,
        Time,
        Event,
        Expression,
        Constant,
        ConnectorDouble,
        ConnectorInteger,
        RelativeConn,
        LmScalar,
        LmMatrix,
        SetpointValueDataType,
        DoubleParameterValueDataType,
        ldtBlob,
        ldtStringArray,
    }
}
