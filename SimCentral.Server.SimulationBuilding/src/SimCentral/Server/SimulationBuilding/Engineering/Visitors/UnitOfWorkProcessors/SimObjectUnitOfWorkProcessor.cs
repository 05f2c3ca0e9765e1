using SimCentral.Server.Shared;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Visitors.UnitOfWorkProcessors
{
    /// <summary>
    /// The Unit Of Work Processor for SimObject
    /// </summary>
    public static class SimObjectUnitOfWorkProcessor
    {
        /// <summary>
        /// Utilize the processor to load the SimObject from a UnitOfWork
        /// </summary>        
        /// <param name="simObject">the instance of SimObject of Engineering</param>
        /// <param name="message">UnitOfWork to update within the instance</param>
        /// <returns>The number of simObject updated</returns>
        public static int LoadFrom(ISimObject simObject, ItemMsg message)
        {
            // Null is checked before the name and type comparisons so they never dereference a
            // missing message.
            if (message == null)
            {
                throw new ArgumentNullException("message", "The message can't be null.");
            }

            // The name match ignores case, so "Pump1" and "PUMP1" refer to the same object.
            if (!message.Name.Equals(simObject.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Item name mismatch: Message is {0} and server version is {1}".FormatWith(message.Name, simObject.Name));
            }

            if (simObject.HasItemTypeMismatch(message.ItemType))
            {
                throw new ArgumentException("Item type mismatch: Message is {0} and server version is {1}".FormatWith(message.ItemType, simObject.ItemType));
            }

            int updateCount = 0;

            string messageValue;

            if (message.Strings != null)
            {
                if (message.Strings.TryGetValue("Description", out messageValue))
                {
                    simObject.Description = messageValue;

                    updateCount++;
                }
                
                if (message.Strings.TryGetValue("ConditionName", out messageValue))
                {
                    simObject.ConditionName = messageValue;

                    updateCount++;
                }
            }

            int intervalMessageValue;

            // Each dictionary is optional; a missing one simply contributes no updates.
            if (message.Ints != null && message.Ints.TryGetValue("SequenceId", out intervalMessageValue))
            {
                simObject.SequenceId = intervalMessageValue;

                updateCount++;
            }

            return updateCount;
        }

        /// <summary>
        /// Processor for SimObject to Assemble an UnitOfWork of the SimObject
        /// </summary>        
        /// <param name="simObject">the instance of SimObject</param>
        /// <param name="item">UnitOfWork of the SimObject</param>
        public static void AssembleItemMsg(ISimObject simObject, ItemMsg item)
        {
            item.ObjectId = simObject.ObjectId;
            item.Name = simObject.Name;
            item.ObjectRevision = simObject.Revision;
            // The item type goes out as the enum member's first-declared name, not its number.
            item.ItemType = SimObject.ItemTypeName(simObject.ItemType);
            // The message version mirrors the object revision.
            item.MessageVersion = simObject.Revision;
            // Strings is replaced, not merged, so this must run before any other processor adds
            // strings to the same item.
            item.Strings = new Dictionary<string, string>
            {
                { "Name", simObject.Name },
                { "Description", simObject.Description }
            };

            // ConditionName is omitted when blank and SequenceId when zero, so the client sees
            // absence rather than empty or zero.
            if (!string.IsNullOrWhiteSpace(simObject.ConditionName))
            {
                item.AddString("ConditionName", simObject.ConditionName);
            }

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
