/*
 * Plain data holder for an external equation set error: the name of the object involved, a
 * severity and a message.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations
{
    public class ExternalEquationSetTypeError : IExternalEquationSetTypeError
    {
        public string SimObjName { get; set; }

        public Severity Severity { get; set; }

        public string Message { get; set; }
    }
}
