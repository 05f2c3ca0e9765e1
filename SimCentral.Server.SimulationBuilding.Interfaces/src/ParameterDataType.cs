using SimCentral.Server.LibraryManagement.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    /// <summary>
    /// A parameter's data type as the simulation's parameters name it: the older copy of
    /// <see cref="LmParameterDataType"/>, with the same values (the names it shares, and its own
    /// names for the same types, take the library type's value; the rest follow after).
    /// </summary>
    public enum ParameterDataType
    {
        Boolean = (int)LmParameterDataType.Boolean,
        CurveType = (int)LmParameterDataType.CurveType,
        Enum = (int)LmParameterDataType.Enum,
        Enumeration = (int)LmParameterDataType.Enumeration,
        Fluid = (int)LmParameterDataType.Fluid,
        FluidType = (int)LmParameterDataType.FluidType,
        Integer = (int)LmParameterDataType.Integer,
        ModelType = (int)LmParameterDataType.ModelType,
        Number = (int)LmParameterDataType.Number,
        Real = (int)LmParameterDataType.Real,
        String = (int)LmParameterDataType.String,
        StringType = (int)LmParameterDataType.StringType,
        Variable = (int)LmParameterDataType.Variable,
        ldtInteger = (int)LmParameterDataType.ldtInteger,
        ldtReal = (int)LmParameterDataType.ldtReal,
        DoubleType = (int)LmParameterDataType.Real,
        Numeric = (int)LmParameterDataType.Real,
        IntType = (int)LmParameterDataType.Integer,
        Enumerated = (int)LmParameterDataType.Enumeration,
        Curve = (int)LmParameterDataType.CurveType,
        FluidParameter = (int)LmParameterDataType.FluidType,
        ListType = (int)LmParameterDataType.List,
        Fatal = (int)LmParameterDataType.Error,
        ChemicalComponent = (int)LmParameterDataType.ldtStringArray + 1,
        CurveSection = (int)LmParameterDataType.ldtStringArray + 2,
        FluidMixType = (int)LmParameterDataType.ldtStringArray + 3,
        Internal = (int)LmParameterDataType.ldtStringArray + 4,
        ModelConnectorRef = (int)LmParameterDataType.ldtStringArray + 5,
        UserLib = (int)LmParameterDataType.ldtStringArray + 6,
    }
}
