/*
 * Routes a dirty item message to the strategy registered for its changed attribute: both methods
 * ask UnitOfWorkStrategyShared.GetDirtyItemProcessAttribute for the first changed key that matches
 * a dictionary key, then call that key's strategy.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    public class ItemTypeStrategyBase
    {
        protected virtual bool IsAnalyzeAndSolveRequired(
            ItemMsg dirtyItemMsg,
            IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies)
        {
            string dirtyItemAttribute =
                UnitOfWorkStrategyShared.GetDirtyItemProcessAttribute(dirtyItemMsg, attributeStrategies.Keys);

            // With no matching attribute, analysis is assumed to be needed and no strategy is
            // consulted.
            return string.IsNullOrEmpty(dirtyItemAttribute) || attributeStrategies[dirtyItemAttribute].IsAnalyzeAndSolveRequired(dirtyItemMsg);
        }

        protected virtual bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work,
            ItemMsg dirtyItemMsg, IDictionary<string, IUnitOfWorkStrategy<ISimObject>> attributeStrategies)
        {
            string dirtyItemAttribute =
                UnitOfWorkStrategyShared.GetDirtyItemProcessAttribute(dirtyItemMsg, attributeStrategies.Keys);

            // Without a match, nothing is processed and false is returned.
            return !string.IsNullOrEmpty(dirtyItemAttribute) &&
                   attributeStrategies[dirtyItemAttribute].ProcessDirtyItem(simObject, work, dirtyItemMsg);
        }
    }
}
