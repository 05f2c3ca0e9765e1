using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    /// <summary>
    /// Helpers the processor uses on a unit of work's message and on its graphical keys.
    /// </summary>
    public static class UowMessageExtensions
    {
        /// <summary>
        /// A new unit of work with the header of this one (who, where and what), without its items.
        /// </summary>
        public static UnitOfWorkMsg CreateUowMsgHeader(this UnitOfWorkMsg work)
        {
            return new UnitOfWorkMsg
            {
                MessageId = work.MessageId,
                UserName = work.UserName,
                Namespace = work.Namespace,
                TopObjectId = work.TopObjectId,
                ObjectId = work.ObjectId,
                OwnersId = work.OwnersId,
                NameKey = work.NameKey,
                ItemType = work.ItemType,
            };
        }

        /// <summary>
        /// The graphical object the graphical keys ("GD:ParentCanvas:X") name: the first one's middle part,
        /// else the flowsheet's canvas.
        /// </summary>
        public static string GetGraphicalObjectName(this IEnumerable<string> keys)
        {
            var parts = keys.Where(k => k.StartsWith("GD:", System.StringComparison.Ordinal))
                .Select(k => k.Split(':'))
                .FirstOrDefault(p => p.Length > 2);
            return parts?[1] ?? "ParentCanvas";
        }
    }
}
