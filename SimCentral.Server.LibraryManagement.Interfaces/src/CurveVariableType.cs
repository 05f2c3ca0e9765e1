/*
 * Roles a curve variable can play; ParameterVariable shares Parametric's value.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public enum CurveVariableType
    {
        Independent,
        Dependent,
        Parametric,

        ParameterVariable = Parametric,
    };
}
