/*
 * Base for request data built from an ItemMsg, keeping the message and reading typed values from
 * its maps. Each getter defaults its key to the calling member's name through CallerMemberName, so
 * a derived property can call GetString() to read the entry named after itself.
 */
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    public abstract class ItemMsgBasedSimulationData : BaseSimulationData
    {
        protected ItemMsg ItemMsgWithPayload;

        protected ItemMsgBasedSimulationData([NotNull] ItemMsg message)
        {
            ItemMsgWithPayload = message;
        }

        protected bool? GetBool([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // Returns null both when the map is absent and when the key is missing, so callers
            // cannot tell these cases apart.
            return ItemMsgWithPayload.Bools != null && ItemMsgWithPayload.Bools.TryGetValue(propertyName, out var result) ? (bool?)result : null;
        }

        protected string GetString([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            // When Strings is null, the null-conditional lookup compared with true is false, so
            // the result is null like the other getters.
            return ItemMsgWithPayload.Strings?.TryGetValue(propertyName, out var result) == true ? result : null;
        }

        protected int? GetInt([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            return ItemMsgWithPayload.Ints != null && ItemMsgWithPayload.Ints.TryGetValue(propertyName, out var result) ? (int?)result : null;
        }

        protected double? GetDouble([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            return ItemMsgWithPayload.Doubles != null && ItemMsgWithPayload.Doubles.TryGetValue(propertyName, out var result) ? (double?)result : null;
        }
    }
}
