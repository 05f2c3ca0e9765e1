/*
 * Copies a value from one parameter to another along a directed connection when CompileAfterUpdate
 * runs after an update. The override first checks that both keys exist, that both resolve to
 * Parameter objects of the same data type, and that the source holds a non-empty value. It then
 * passes the value on as user-set or as a default, following how the source got it.
 */
using SimCentral.Server.Shared;
using System;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SolutionEngine;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    [Obsolete("Connection is deprecated in perf, there is no replacement")]

    public class ConnectionStateParameter : ConnectionStateDirectedCommon
    {
        public ConnectionStateParameter(Connection connectionParent, RelativeKey from, RelativeKey to) : base(connectionParent, from, to){
        }

        public ConnectionStateParameter(Connection connectionParent, RelativeKey from, RelativeKey to, ISimObject fromSimObject, ISimObject toSimObject) : base(connectionParent, from, to, fromSimObject, toSimObject) { }

        public override void CompileAfterUpdate(RelativeKey fromKey, RelativeKey toKey)
        {
            if (fromKey is null || toKey is null)
            {
                return;
            }
            
            Parameter toParam = toKey.SimObject as Parameter;
            if (toParam is null)
            {
                return;
            }

            Parameter fromParam = fromKey.SimObject as Parameter;

            // A missing source parameter or a data type mismatch leaves the target unchanged.
            if ((fromParam is null) || (fromParam.ParameterDataType != toParam.ParameterDataType))
            {
                return;
            }

            // Emptiness is tested on the value's string form, so any value whose ToString gives an
            // empty string counts as having nothing to pass on.
            if (string.IsNullOrEmpty(fromParam.InstanceValue.ToString()))
            {   //nothing to connect to
                return;
            }
            else if (fromParam.IsSetByUser) //if the user has set value then propagate this value
            {   
                toParam.SetValueByUserPropagate(fromParam.InstanceValue);
            }
            else //push the value through as default
            {   
                // A source value not set by the user reaches the target as its default value.
                toParam.SetDefaultValuePropagate(fromParam.InstanceValue);
            }

        }

    }
}
