/*
 * Payload that carries a predicate over ISimObject. The caller fixes the condition at
 * construction, and ToBeDeleted returns it unchanged to whatever processes the payload.
 */
using System;
using SimCentral.Server.Repository;using SimCentral.Server.Shared;

namespace SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility
{
    public class FlowsheetChildrenConditionDelete : BaseSimulationData
    {
        #region Constructors

        public FlowsheetChildrenConditionDelete(Func<ISimObject, bool> toBeDeleted)
        {
            ToBeDeleted = toBeDeleted;
        }

        #endregion Constructors

        #region Properties

        public Func<ISimObject, bool> ToBeDeleted { get; }

        #endregion Properties
    }
}
