/*
 * Port or flow direction: In, Out or None, with every other name an alias, such as Inlet for In.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public enum DirectionType
    {
        In,
        Out,
        None,
        Input = In,
        Inlet = In,
        FromOutsideToInside = In,
        PORTACCEPTTYPE = In,
        Output = Out,
        Outlet = Out,
        FromInsideToOutside = Out,
        PORTPROVIDETYPE = Out,
        Source = Out,
        OutBoundPort = Out,
        InBoundPort = In
    }
}
