using System.Collections.Generic;

namespace Ixvoto.WWTG.Objects
{
    /// <summary>
    /// What an equation's expansion knows of one variable name: its kind, and for arrays the
    /// index names and values, the port or sub-model it belongs to and its dimension.
    /// </summary>
    public interface IVariableInfo
    {
        VariableVectorType VarType { get; set; }

        List<string> VariableIndices { get; set; }

        List<double> VariableValues { get; set; }

        string PortOrSubModelName { get; set; }

        string Dimension { get; set; }
    }

    public enum VariableVectorType
    {
        Scalar,
        Vertical,
        Component,
        IntegerArray,
        Stream,
        FluidProperty,
        SubModel,
        ModelInstanceOrPort,
        Container,
        ContainerVector,
        ArrayContainer,
        PortContainer,
        SubmodelContainer,
        PartialPropertyContainer
    }
}
