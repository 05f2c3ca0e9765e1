/*
 * Moves fluid component data between an IFluidComponent and an ItemMsg in both directions.
 * LoadFrom applies an inbound message by passing a running update count through the string,
 * double, integer and boolean appliers in that order. It then writes the component's current
 * status, flags and evaluated reference values back into the same message. AssembleItemMsg builds
 * a full outbound message with Add calls and hands the Petro values to
 * AssembleComponentProperties, which relies on the Doubles and Bools dictionaries already being
 * created. Both directions share AddCalculatedValues.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using System;
    using System.Collections.Generic;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    using Ixvoto.Utilities;

    public static class FluidComponentUnitOfWorkProcessor
    {
        /// <summary>
        /// Loads the fluid component member data.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        /// <param name="message">The parameter message.</param>
        /// <returns>The fluid component number of updates </returns>
        public static int LoadFrom(IFluidComponent fluidComponent, ItemMsg message)
        {
            // Each Update method adds to the count it receives and returns the new total, so the
            // result is the number of fields applied; a message with FullName and PetroSG yields
            // 2.
            var updateCount = 0;
            updateCount = UpdateStrings(fluidComponent, message, updateCount);
            updateCount = UpdateDoubles(fluidComponent, message, updateCount);
            updateCount = UpdateIntegers(fluidComponent, message, updateCount);
            updateCount = UpdateBooleans(fluidComponent, message, updateCount);
            // Must run before the three Bools writes below: it creates message.Bools when the
            // inbound message had none, and the indexer writes would otherwise hit a null
            // dictionary. Those writes replace whatever the sender put in with the component's
            // current flags.
            AddCalculatedValues(fluidComponent, message);
            message.Bools["HenrysSolute"] = fluidComponent.HenrysSolute;
            message.Bools["HenrysActivity"] = fluidComponent.HenrysActivity;
            message.Bools["Solid"] = fluidComponent.Solid;

            // The evaluated reference temperature, enthalpy and phase-change temperature are
            // echoed only when the message carried an EnthalpyRoute key, whether or not that value
            // parsed.
            if (message.Strings != null && message.Strings.ContainsKey("EnthalpyRoute"))
            {
                if (message.Doubles == null)
                {
                    message.Doubles = new Dictionary<string, double>();
                }

                // Indexer assignment rather than Add, because the message may already carry
                // RefT, RefH or PhaseChangeT alongside EnthalpyRoute.
                message.Doubles["RefT"] = fluidComponent.EvaluatedRefT;
                message.Doubles["RefH"] = fluidComponent.EvaluatedRefH;
                message.Doubles["PhaseChangeT"] = fluidComponent.EvaluatedPhaseChangeT;
            }

            // The three type flags are reported only when the inbound message carried CompType;
            // they use Add, so message.Bools must not already hold these keys, and nothing above
            // adds them.
            if (message.Ints != null && message.Ints.ContainsKey("CompType"))
            {
                message.Bools.Add("IsLibrary", fluidComponent.CompType == FluidComponentCompTypes.Library);
                message.Bools.Add("IsPetro", fluidComponent.CompType == FluidComponentCompTypes.Generic);
                message.Bools.Add("IsUser", fluidComponent.CompType == FluidComponentCompTypes.User);
            }

            // Only fields applied from the message are counted; the values written back into it
            // are not.
            return updateCount;
        }

        /// <summary>
        /// Writes the computed Error, Warning and ToolTip values for both directions, creating
        /// Bools and Strings when missing; the indexer overwrites existing keys instead of
        /// throwing.
        /// </summary>
        private static void AddCalculatedValues(IFluidComponent fluidComponent, ItemMsg message)
        {
            if (message.Bools == null)
            {
                message.Bools = new Dictionary<string, bool>();
            }

            message.Bools["Error"] = fluidComponent.Error;
            message.Bools["Warning"] = fluidComponent.Warning;

            if (message.Strings == null)
            {
                message.Strings = new Dictionary<string, string>();
            }

            message.Strings["ToolTip"] = fluidComponent.ToolTip;
        }
        
        /// <summary>
        /// Assembles the fluid component message.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        /// <param name="item">The parameter reference item.</param>
        public static void AssembleItemMsg(IFluidComponent fluidComponent, ItemMsg item)
        {
            // Called first so Bools and Strings exist and already hold Error, Warning and ToolTip,
            // which the Add calls below never repeat.
            AddCalculatedValues(fluidComponent, item);

            if (item.Strings == null)
            {
                item.Strings = new Dictionary<string, string>();
            }

            item.Strings.Add("FullName", fluidComponent.FullName);
            item.Strings.Add("Bank", fluidComponent.Bank);
            item.Strings.Add("Formula", fluidComponent.Formula);
            item.Strings.Add("CasNum", fluidComponent.CasNum);
            // Enums and Charge go out as strings that UpdateStrings reads back by enum member name
            // and int.TryParse; Charge -1 is sent as "-1" and parses back to -1.
            item.Strings.Add("KeyComponent", fluidComponent.KeyComponent.ToString());
            item.Strings.Add("EnthalpyRoute", fluidComponent.EnthalpyRoute.ToString());
            item.Strings.Add("Charge", fluidComponent.Charge.ToString());

            if (item.Bools == null)
            {
                item.Bools = new Dictionary<string, bool>();
            }

            item.Bools.Add("HenrysSolute", fluidComponent.HenrysSolute);
            item.Bools.Add("HenrysActivity", fluidComponent.HenrysActivity);
            item.Bools.Add("Solid", fluidComponent.Solid);
            item.Bools.Add("IsLibrary", fluidComponent.CompType == FluidComponentCompTypes.Library);
            item.Bools.Add("IsPetro", fluidComponent.CompType == FluidComponentCompTypes.Generic);
            item.Bools.Add("IsUser", fluidComponent.CompType == FluidComponentCompTypes.User);

            // Included appears only when the component is excluded, so an outbound message without
            // the key describes an included component.
            if (!fluidComponent.Included)
            {
                item.Bools.Add("Included", fluidComponent.Included);
            }

            if (item.Ints == null)
            {
                item.Ints = new Dictionary<string, int>();
            }

            // CompType goes out both as its integer value and as the IsLibrary, IsPetro and IsUser
            // flags above; UpdateIntegers casts the integer back to the enum.
            item.Ints.Add("CompType", (int)fluidComponent.CompType);

            if (item.Doubles == null)
            {
                item.Doubles = new Dictionary<string, double>();
            }

            item.Doubles.Add("Composition", fluidComponent.Composition);
            item.Doubles.Add("RefT", fluidComponent.EvaluatedRefT);
            item.Doubles.Add("RefH", fluidComponent.EvaluatedRefH);
            item.Doubles.Add("PhaseChangeT", fluidComponent.EvaluatedPhaseChangeT);

            // Must follow the creation of Doubles and Bools above, because
            // AssembleComponentProperties adds to both without a null check.
            AssembleComponentProperties(fluidComponent, item);
        }

        /// <summary>
        /// Each Petro value goes in Doubles when it has a value; when null, a Clear flag goes in
        /// Bools instead, so only one of the pair appears per property.
        /// </summary>
        private static void AssembleComponentProperties(IFluidComponent fluidComponent, ItemMsg item)
        {
            if (fluidComponent.PetroNBP.HasValue)
            {
                item.Doubles.Add("PetroNBP", fluidComponent.PetroNBP.Value);
            }
            else
            {
                item.Bools.Add("ClearNBP", true);
            }

            if (fluidComponent.PetroSG.HasValue)
            {
                item.Doubles.Add("PetroSG", fluidComponent.PetroSG.Value);
            }
            else
            {
                item.Bools.Add("ClearSG", true);
            }
            
            if (fluidComponent.PetroMW.HasValue)
            {
                item.Doubles.Add("PetroMW", fluidComponent.PetroMW.Value);
            }
            else
            {
                item.Bools.Add("ClearPetroMW", true);
            }
        }

        /// <summary>
        /// Charge counts only when int.TryParse succeeds, so a value such as "abc" is ignored and
        /// not counted.
        /// </summary>
        private static int UpdateStrings(IFluidComponent fluidComponent, ItemMsg message, int updateCount)
        {
            if (message.Strings != null)
            {
                if (message.Strings.TryGetValue("FullName", out var value))
                {
                    fluidComponent.FullName = value;
                    updateCount += 1;
                }

                if (message.Strings.TryGetValue("Charge", out value))
                {
                    if (int.TryParse(value, out var charge))
                    {
                        fluidComponent.Charge = charge;
                        updateCount += 1;
                    }
                }

                if (message.Strings.TryGetValue("KeyComponent", out value))
                {
                    // Enum.IsDefined with a string matches member names exactly and
                    // case-sensitively, so a numeric string such as "1" or a differently cased
                    // name is rejected and nothing changes.
                    if (Enum.IsDefined(typeof(FluidComponentKeyComponent), value))
                    {
                        var returnComponent = fluidComponent.UpdateKeyComponentAndValidateFluidType((FluidComponentKeyComponent)Enum.Parse(typeof(FluidComponentKeyComponent), value));

                        // A non-null result is another item changed by the key component update;
                        // it is pushed at once through the session service in its own
                        // WorkInProgress. The count rises either way.
                        if (returnComponent != null)
                        {
                            var workInProgress = new WorkInProgress();
                            workInProgress.AddDirtyItem(returnComponent);
                            SimObject.SessionService.SendUpdate(workInProgress);
                        }

                        updateCount += 1;
                    }
                }
                
                if (message.Strings.TryGetValue("EnthalpyRoute", out value))
                {
                    if (Enum.IsDefined(typeof(FluidComponentEnthalpyRoute), value))
                    {
                        fluidComponent.EnthalpyRoute =
                            (FluidComponentEnthalpyRoute)Enum.Parse(typeof(FluidComponentEnthalpyRoute), value);

                        updateCount += 1;
                    }
                }
            }

            return updateCount;
        }

        /// <summary>
        /// Each key that is present sets its property and counts one; values are not compared with
        /// the current ones, so resending an unchanged value still counts.
        /// </summary>
        private static int UpdateDoubles(IFluidComponent fluidComponent, ItemMsg message, int updateCount)
        {
            if (message.Doubles != null)
            {
                if (message.Doubles.TryGetValue("PetroNBP", out var value))
                {
                    fluidComponent.PetroNBP = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("PetroSG", out value))
                {
                    fluidComponent.PetroSG = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("PetroMW", out value))
                {
                    fluidComponent.PetroMW = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("Composition", out value))
                {
                    fluidComponent.Composition = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("RefT", out value))
                {
                    fluidComponent.RefT = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("RefH", out value))
                {
                    fluidComponent.RefH = value;
                    updateCount += 1;
                }

                if (message.Doubles.TryGetValue("PhaseChangeT", out value))
                {
                    fluidComponent.PhaseChangeT = value;
                    updateCount += 1;
                }
            }

            return updateCount;
        }

        /// <summary>
        /// Counts only a real change: a CompType equal to the current one adds nothing.
        /// </summary>
        private static int UpdateIntegers(IFluidComponent fluidComponent, ItemMsg message, int updateCount)
        {
            if (message.Ints != null)
            {
                if (message.Ints.TryGetValue("CompType", out var value))
                {
                    var compType = (FluidComponentCompTypes)value;
                    if (fluidComponent.CompType != compType)
                    {
                        fluidComponent.CompType = (FluidComponentCompTypes)value;
                        updateCount += 1;
                    }
                }
            }

            return updateCount;
        }

        /// <summary>
        /// The Clear and Default keys act on presence alone via ContainsKey, so ClearSG=false
        /// clears PetroSG just as true does. This runs after UpdateDoubles.
        /// </summary>
        private static int UpdateBooleans(IFluidComponent fluidComponent, ItemMsg message, int updateCount)
        {
            if (message.Bools != null)
            {
                if (message.Bools.ContainsKey("ClearNBP"))
                {
                    fluidComponent.PetroNBP = null;
                    updateCount += 1;
                }
                
                if (message.Bools.ContainsKey("ClearSG"))
                {
                    fluidComponent.PetroSG = null;
                    updateCount += 1;
                }

                if (message.Bools.ContainsKey("ClearMW"))
                {
                    fluidComponent.PetroMW = null;
                    updateCount += 1;
                }
                
                // The default composition is copied into Composition and echoed in Doubles, so the
                // message carries the resulting value.
                if (message.Bools.ContainsKey("DefaultComposition"))
                {
                    fluidComponent.Composition = fluidComponent.DefaultComposition;

                    if (message.Doubles == null)
                    {
                        message.Doubles = new Dictionary<string, double>();
                    }

                    message.Doubles.Add("Composition", fluidComponent.DefaultComposition);

                    updateCount += 1;
                }

                // RefT is set to null to drop the override, and EvaluatedRefT is read only after
                // that reset, so the echoed value is the one now in effect; RefH and PhaseChangeT
                // below follow the same pattern.
                if (message.Bools.ContainsKey("DefaultRefT"))
                {
                    fluidComponent.RefT = null;

                    if (message.Doubles == null)
                    {
                        message.Doubles = new Dictionary<string, double>();
                    }

                    message.Doubles.Add("RefT", fluidComponent.EvaluatedRefT);

                    updateCount += 1;
                }

                if (message.Bools.ContainsKey("DefaultRefH"))
                {
                    fluidComponent.RefH = null;

                    if (message.Doubles == null)
                    {
                        message.Doubles = new Dictionary<string, double>();
                    }

                    message.Doubles.Add("RefH", fluidComponent.EvaluatedRefH);

                    updateCount += 1;
                }

                if (message.Bools.ContainsKey("DefaultPhaseChangeT"))
                {
                    fluidComponent.PhaseChangeT = null;

                    if (message.Doubles == null)
                    {
                        message.Doubles = new Dictionary<string, double>();
                    }

                    message.Doubles.Add("PhaseChangeT", fluidComponent.EvaluatedPhaseChangeT);

                    updateCount += 1;
                }

                if (message.Bools.TryGetValue("HenrysSolute", out var value))
                {
                    fluidComponent.HenrysSolute = value;
                    updateCount += 1;
                }

                if (message.Bools.TryGetValue("HenrysActivity", out value))
                {
                    fluidComponent.HenrysActivity = value;
                    updateCount += 1;
                }

                if (message.Bools.TryGetValue("Solid", out value))
                {
                    fluidComponent.Solid = value;
                    updateCount += 1;
                }

                // A change to Included is also passed to the owner's UpdateAllComponentsIncluded;
                // the direct cast to IFluidType throws InvalidCastException if the owner is not
                // one.
                if (message.Bools.TryGetValue("Included", out value))
                {
                    fluidComponent.Included = value;
                    ((IFluidType)fluidComponent.Owner).UpdateAllComponentsIncluded(fluidComponent.Included);
                    updateCount += 1;
                }
            }

            return updateCount;
        }
    }
}
