using System;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using Ixvoto.Utilities;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    /// <summary>
    /// Sim Object Change Processor.
    /// </summary>
    public static class SimObjectUnitOfWorkProcessor
    {
        /// <summary>
        /// Loads the sim object member data.
        /// </summary>
        /// <param name="simObject">The local sim object instance.</param>
        /// <param name="message">The parameter message.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="message" /> is <see langword="null" />.</exception>
        /// <exception cref="System.ArgumentException">The name of item and revision in message and local variable mismatch. 
        /// Or the item type in message and local variable mismatch.</exception>
        /// <returns> The number of updates.</returns>
        public static int LoadFrom(ISimObject simObject, ItemMsg message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message), "The message can't be null.");
            }

            // The name is compared ignoring case; message.Name being null throws
            // NullReferenceException.
            if (!message.Name.Equals(simObject.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(StringUtilities.FormatWith("Item name mismatch: Message is {0} and server version is {1}", message.Name, simObject.Name));
            }

            // Runs before any field is applied, so a revision mismatch leaves the object
            // unchanged.
            simObject.CheckVersionNumbers(message.ObjectRevision);

            // The message type is compared to ItemTypeString, while the error text reports
            // ItemType.
            if (message.ItemType != simObject.ItemTypeString)
            {
                throw new ArgumentException(StringUtilities.FormatWith("Item type mismatch: Message is {0} and server version is {1}", message.ItemType, simObject.ItemType));
            }

            var changeCnt = 0;
            if (message.Strings != null)
            {
                if (message.Strings.TryGetValue("Description", out var description))
                {
                    simObject.Description = description;
                    changeCnt++;
                }

                if (message.Strings.TryGetValue("ConditionName", out var cond))
                {
                    // ConditionName counts only on a real change, while Description and SequenceId
                    // count whenever present.
                    if (simObject.ConditionName != cond)
                    {
                        simObject.ConditionName = cond;
                        changeCnt++;
                    }
                }
            }

            if (message.Ints != null)
            {
                if (message.Ints.TryGetValue("SequenceId", out var seqId))
                {
                    simObject.SequenceId = seqId;
                    changeCnt++;
                }
            }

            return changeCnt;
        }

        /// <summary>
        /// Assembles the Sim Object item message.
        /// </summary>
        /// <param name="simObject">The common component.</param>
        /// <param name="item">The server message.</param>
        public static void AssembleItemMsg(ISimObject simObject, ItemMsg item)
        {
            item.ObjectId = simObject.ObjectId;
            item.Name = simObject.Name;
            item.ObjectRevision = simObject.Revision;
            // Strings is replaced, not merged, so this must run before any other assembler adds
            // strings.
            item.ItemType = simObject.ItemTypeString ?? SimObject.ItemTypeName(simObject.ItemType);
            item.MessageVersion = simObject.Revision;

            item.Strings = new Dictionary<string, string>() { { "Name", simObject.Name }, { "Description", simObject.Description } };
            if (simObject.ConditionName != null)
            {
                item.AddString("ConditionName", simObject.ConditionName);
            }

            // A SequenceId of zero is omitted, so the receiver reads a missing key as zero.
            if (simObject.SequenceId != 0)
            {
                if (item.Ints == null)
                {
                    item.Ints = new Dictionary<string, int>();
                }

                item.Ints.Add("SequenceId", simObject.SequenceId);
            }
        }
    }
}
