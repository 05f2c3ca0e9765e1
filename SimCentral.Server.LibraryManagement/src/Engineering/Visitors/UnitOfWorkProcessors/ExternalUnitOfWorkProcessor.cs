/*
 * Copies external DLL settings between a unit-of-work ItemMsg and an IExternalDllInterface.
 * LoadFrom applies the name, class and parameter keys, and returns how many it found. It writes
 * back the tooltip, notifies the owner model when something changed, and always reports the error
 * flag. AssembleItemMsg fills an outgoing message with the current values.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;

    /// <summary>
    /// Class that contains functionality to process a ExternalDll object with a UnitOfWork message.
    /// </summary>
    public static class ExternalUnitOfWorkProcessor
    {
        /// <summary>
        /// Loads the specified external DLL interface.
        /// </summary>
        /// <param name="externalDllInterface">The external DLL interface.</param>
        /// <param name="message">The message.</param>
        /// <returns></returns>
        public static int LoadFrom(IExternalDllInterface externalDllInterface, ItemMsg message)
        {
            int updateCount = 0;

            // With no Strings, nothing is applied and the method returns 0 after setting the error
            // flag.
            if (message.Strings != null)
            {
                string dllName;
                // A key counts as one update whenever it is present, even if the value is null or
                // unchanged.
                if (message.Strings.TryGetValue("DllName", out dllName))
                {
                    externalDllInterface.DllName = dllName;
                    updateCount++;
                }

                string className;
                if (message.Strings.TryGetValue("ClassName", out className))
                {
                    externalDllInterface.ClassName = className;
                    updateCount++;
                }

                string parameters;
                if (message.Strings.TryGetValue("Parameters", out parameters))
                {
                    externalDllInterface.Parameters = parameters;
                    updateCount++;
                }

                // The tooltip is written after the assignments, so it reflects the new settings.
                message.Strings["ToolTip"] = externalDllInterface.ToolTip;

                var model = (ILmModelBase)externalDllInterface.Owner;
                if (model != null)
                {
                    // A "ConditionName" key triggers propagation even though this method applies
                    // no value for it and does not count it.
                    if (updateCount > 0 || message.Strings.ContainsKey("ConditionName"))
                    {
                        if (model.NeedPropagation)
                        {
                            model.UpdateReference(PropagationReason.ItemRemoveItem, PropagationTarget.ExternalDll, externalDllInterface.ObjectId);
                        }
                    }
                }
            }

            // The ??= operator creates Bools only when it is null, keeping any flags the sender
            // already set.
            message.Bools ??= new System.Collections.Generic.Dictionary<string, bool>();
            message.Bools["Error"] = externalDllInterface.Error;

            return updateCount;
        }

        /// <summary>
        /// Assembles the item MSG.
        /// </summary>
        /// <param name="externalDllInterface">The external DLL interface.</param>
        /// <param name="item">The item.</param>
        public static void AssembleItemMsg(IExternalDllInterface externalDllInterface, ItemMsg item)
        {
            // Dictionary.Add throws on a duplicate key, so the item must not already contain these
            // keys.
            item.Strings ??= new System.Collections.Generic.Dictionary<string, string>();
            item.Strings.Add("DllName", externalDllInterface.DllName);
            item.Strings.Add("ClassName", externalDllInterface.ClassName);
            item.Strings.Add("Parameters", externalDllInterface.Parameters);
            item.Strings.Add("ToolTip", externalDllInterface.ToolTip);
            item.Bools ??= new System.Collections.Generic.Dictionary<string, bool>();
            item.Bools.Add("Error", externalDllInterface.Error);
        }
    }
}
