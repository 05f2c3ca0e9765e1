/*
 * Defines a directed connection state whose constructors hand the parent connection, endpoint keys
 * and optional sim objects to ConnectionStateDirectedCommon. Its CompileAfterUpdate override does
 * no work, so compiling this connection after an update changes nothing at either end.
 */
using SimCentral.Server.Shared;
using System;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SolutionEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.Connections
{
    [Serializable]
    [Obsolete("Connection is deprecated in perf, there is no replacement")]
    public class ConnectionStateModel : ConnectionStateDirectedCommon
    {
        public ConnectionStateModel(Connection connectionParent, RelativeKey from, RelativeKey to) : base(connectionParent, from, to){
        }

        /// <summary>
        /// This overload also passes the sim objects at both ends, for when they are already at
        /// hand.
        /// </summary>
        public ConnectionStateModel(Connection connectionParent, RelativeKey from, RelativeKey to, ISimObject fromSimObject, ISimObject toSimObject) : base(connectionParent, from, to, fromSimObject, toSimObject) { }

        public override void CompileAfterUpdate(RelativeKey fromKey, RelativeKey toKey)
        {
            // do nothing
        }
    }
}
