/*
 * Holds a user role: three simulation-mode flags, four permission flags and two filter strings, on
 * top of the base name, type and description. AssembleItemMsg always sends the full set of strings
 * and booleans. LoadFrom runs the base validation and Description load, then SetSimulationModes,
 * SetFilters and SetBools in turn, passing the running count of loaded fields through each.
 */
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using System;
using System.Diagnostics;

namespace SimCentral.Server.ApplicationServices.UserRole
{
    [DebuggerDisplay("{Name} {ItemType}")]
    public class Role : RoleObject
    {
        public string RoleType { get; set; }
        public bool Process { get; set; }
        public bool FluidFlow { get; set; }
        public bool Dynamics { get; set; }
        public bool Favorites { get; set; }
        public bool CanEditLibraryHelp { get; set; }
        public bool CanHideModel { get; set; }
        public bool CanEditLibrary { get; set; }
        public string SimulationManagerFilter { get; set; }
        public string ModelLibraryFilter { get; set; }

        /// <summary>
        /// No owner is passed, so Owner is null for every Role built here. The item type is fixed
        /// at UserRole, and RoleType starts as Custom.
        /// </summary>
        public Role(String name) : base(null, name, "UserRole")
        {
            RoleType = "Custom";
        }
        /// <summary>
        /// Unlike the base, this always sends Strings and Bools with every key. A blank Description
        /// goes out as an empty string, null filters go out as null values, and the Type entry
        /// carries RoleType.
        /// </summary>
        public override ItemMsg AssembleItemMsg()
        {
            return new ItemMsg()
            {
                Name = Name,
                ObjectRevision = Revision,
                ItemType = ItemType,
                MessageVersion = Revision,
                Strings = new Dictionary<string, string>()
                {
                    { "Description", !string.IsNullOrWhiteSpace(Description) ? Description : string.Empty },
                    { "Type",        RoleType                                               },
                    { "SimulationManagerFilter", SimulationManagerFilter },
                    { "ModelLibraryFilter", ModelLibraryFilter }
                },
                Bools = new Dictionary<string, bool>()
                {
                    { "Process", Process },
                    { "FluidFlow", FluidFlow },
                    { "Dynamics", Dynamics },
                    { "Favorites", Favorites },
                    { "CanEditLibraryHelp", CanEditLibraryHelp },
                    { "CanHideModel", CanHideModel },
                    { "CanEditLibrary", CanEditLibrary }
                }
            };
        }

        public override int LoadFrom(ItemMsg message)
        {
            // The base call throws on a name, revision or type mismatch, so a rejected message
            // changes none of the flags or filters below.
            int retval = base.LoadFrom(message);
            retval = SetSimulationModes(message, retval);
            retval = SetFilters(message, retval);
            retval = SetBools(message, retval);

            return retval;
        }

        /// <summary>
        /// Every key of Strings is read, so one message may set both filters. An empty dictionary
        /// sets neither.
        /// </summary>
        private int SetFilters(ItemMsg message, int retval)
        {
            // Only the two filter keys are applied. Description and Type are skipped here, so
            // LoadFrom never changes RoleType even though AssembleItemMsg sends it.
            if (message.Strings != null)
            {
                foreach (String key in message.Strings.Keys)
                {
                    switch (key)
                    {
                        case "ModelLibraryFilter":
                            // The count goes to the helper by reference, so anything the helper
                            // adds carries into the value this method returns.
                            ModelLibraryFilter = ItemMessageUtilities.GetValue(message.Strings, key, ref retval);
                            break;
                        case "SimulationManagerFilter":
                            SimulationManagerFilter = ItemMessageUtilities.GetValue(message.Strings, key, ref retval);
                            break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// The same every-key rule applies to Bools: all three modes may be set by one
        /// message.
        /// </summary>
        private int SetSimulationModes(ItemMsg message, int retval)
        {
            if (message.Bools != null)
            {
                // Only keys present in the message are assigned; absent flags keep their current
                // values.
                foreach (String key in message.Bools.Keys)
                {
                    switch (key)
                    {
                        case "Process":
                            Process = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                        case "FluidFlow":
                            FluidFlow = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                        case "Dynamics":
                            Dynamics = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// This reads the same keys as SetSimulationModes, so across both methods a message
        /// may set every flag.
        /// </summary>
        private int SetBools(ItemMsg message, int retval)
        {
            // This handles the four permission keys, none of which SetSimulationModes reads. Each
            // Bools key is therefore applied and counted by at most one of the two methods.
            if (message.Bools != null)
            {
                foreach (String key in message.Bools.Keys)
                {
                    switch (key)
                    {
                        case "CanEditLibraryHelp":
                            CanEditLibraryHelp = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                        case "Favorites":
                            Favorites = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                        case "CanHideModel":
                            CanHideModel = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                        case "CanEditLibrary":
                            CanEditLibrary = ItemMessageUtilities.GetValue(message.Bools, key, ref retval);
                            break;
                    }
                }
            }

            return retval;
        }

        public override RoleObject CopyItem(RoleObject parent, string newName)
        {
            return null;
        }
    }
}
