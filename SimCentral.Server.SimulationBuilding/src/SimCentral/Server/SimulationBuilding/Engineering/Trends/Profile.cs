/*
 * Keeps a profile plot's lines (ProfileItems) and the references that show it elsewhere, and
 * builds the numeric series the plot draws. Unit-of-work messages first add or remove this
 * profile's own items, then are passed on to every remaining item so each can update its
 * variables; renames are passed on the same way. Every structural change bumps Revision. The
 * static AddProfile and RemoveProfile register a profile with its flowsheet and drop it, together
 * with its references' primary keys, from the simulation's primary key dictionary.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
    /// <summary>
    /// A profile plot of a flowsheet: each of its items plots the elements of an array variable (Y)
    /// against another variable's elements or against their position (X). Its references show it on
    /// other canvases.
    /// </summary>
    [DebuggerDisplay("{Name} Profile")]
    public class Profile : Plot
    {
        /// <summary>
        /// Used both as the stem for new item names and to pick this profile's entries out of
        /// unit-of-work messages.
        /// </summary>
        private const string ProfileItemType = "ProfileItem";

        public Profile(ISimObject owner, string name) : base(owner, name, ItemTypes.Profile)
        {
        }

        /// <summary>
        /// Copy constructor used by CopyItem; the references stay with the source.
        /// </summary>
        internal Profile(ISimObject owner, string name, Profile source)
            : base(owner, name, source, ItemTypes.Profile)
        {
            this.Title = source.Title;
            this.Legend = source.Legend;
            this.ShowLabels = source.ShowLabels;
            // Each source line is rebuilt as a new item with its own unique name; its variables
            // are re-added by their cached reference names, so the copy finds the same variables
            // by name instead of sharing item objects.
            foreach (ProfileItem item in source.ProfileItems)
            {
                var copy = this.AddProfileItem();
                foreach (ProfileVariableItem variableItem in item.VariableItems)
                {
                    copy.AddVariableItem(variableItem.CachedReferenceName);
                }

                // The X variable is optional; without one, GetProfileData plots against positions.
                if (item.XAxisVariableItem != null)
                {
                    copy.AddXVariableItem(item.XAxisVariableItem.CachedReferenceName);
                }

                copy.Label = item.Label;
                copy.Axis = item.Axis;
                copy.SeriesColor = item.SeriesColor;
                copy.GridLineStyle = item.GridLineStyle;
                copy.MarkerStyle = item.MarkerStyle;
                copy.LinePattern = item.LinePattern;
            }
        }

        /// <summary>The profile's lines, in the order they are plotted.</summary>
        public List<ProfileItem> ProfileItems { get; } = new List<ProfileItem>();

        /// <summary>Where the profile is shown on other canvases.</summary>
        public List<ProfileReference> ProfileReferenceList { get; } = new List<ProfileReference>();

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            return new Profile(parent, newName, this);
        }

        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            (visitor as ISimObjectVisitor)?.VisitProfile(this);
        }

        /// <summary>Adds an empty line to the profile.</summary>
        public ProfileItem AddProfileItem()
        {
            // Each added item bumps Revision, so a copy with three lines bumps it three times.
            var item = new ProfileItem(this, this.UniqueName(ProfileItemType));
            this.ProfileItems.Add(item);
            this.Revision++;
            return item;
        }

        /// <summary>
        /// The profile's points, one series per item: the item's axis (0 left, 1 right), then X and Y of
        /// each of its variable elements in turn. X is the X variable's element at the same position,
        /// or the position (from 1) when the item has no X variable or the X variable is not valid.
        /// </summary>
        public List<List<double>> GetProfileData(Profile profile, bool includeInvalidPoints)
        {
            // Reads the items of the profile passed in, not necessarily this one.
            var data = new List<List<double>>();
            foreach (ProfileItem item in profile.ProfileItems)
            {
                // Any axis other than the default, including null, is flagged 1 (right).
                var series = new List<double> { string.Equals(item.Axis, ProfileItem.DefaultAxis, StringComparison.OrdinalIgnoreCase) ? 0d : 1d };
                // An X variable that no longer resolves falls back to positions rather than
                // yielding NaN points.
                var xItem = item.XAxisVariableItem != null && item.XAxisVariableItem.IsValidSimObject ? item.XAxisVariableItem : null;
                for (int i = 0; i < item.VariableItems.Count; i++)
                {
                    double y = ValueOf(item.VariableItems[i]);
                    // With three Y variables and no X variable the series is [0, 1, y1, 2, y2, 3,
                    // y3] for a left-axis item.
                    double x = xItem == null ? i + 1 : ValueOf(xItem, i);
                    // Skipped points keep the positions of the rest: if y2 is NaN the series
                    // becomes [0, 1, y1, 3, y3].
                    if (!includeInvalidPoints && (double.IsNaN(x) || double.IsNaN(y)))
                    {
                        continue;
                    }

                    series.Add(x);
                    series.Add(y);
                }

                // A series is added even with no points, so the result always has one list per
                // item, holding just the axis flag when empty.
                data.Add(series);
            }

            return data;
        }

        public Stream GenerateExcelFile()
        {
            // Each call builds a fresh stream; nothing is kept on the profile between exports.
            using (var generator = new ProfileExcelGenerator(this))
            {
                return generator.GenerateTableExcel();
            }
        }

        public void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work)
        {
            // One new item per ProfileItem message; its name comes from UniqueName, not from the
            // message.
            foreach (ItemMsg item in work.NewItems.Where(i => i.ItemType == ProfileItemType))
            {
                // The colour the profile window picked for its next item.
                var profileItem = this.AddProfileItem();
                // A message without strings or without a colour leaves the new item's default
                // colour.
                if (item.Strings != null && item.Strings.TryGetValue("SeriesColor", out var seriesColor))
                {
                    profileItem.SeriesColor = seriesColor;
                }
            }

            // Runs after the additions, so items just created also receive this work.
            foreach (ProfileItem item in this.ProfileItems)
            {
                item.UpdateFromUnitOfWorkNewItems(work);
            }
        }

        public void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work)
        {
            foreach (ItemMsg removed in work.RemovedItems.Where(i => i.ItemType == ProfileItemType))
            {
                // Matches either the full primary key or the short name, ignoring case; only the
                // first match is removed per message.
                var item = this.ProfileItems.FirstOrDefault(p => p.PrimaryKey.FullName.Equals(removed.Name, StringComparison.OrdinalIgnoreCase) || p.Name.Equals(removed.Name, StringComparison.OrdinalIgnoreCase));
                if (item != null)
                {
                    this.ProfileItems.Remove(item);
                    // The dictionary may be absent; the item is then only taken out of the list.
                    this.PrimaryKeyDictionary?.RemoveItem(item);
                    this.Revision++;
                }
            }

            // Runs after removal, so removed items are not asked to process the work.
            foreach (ProfileItem item in this.ProfileItems)
            {
                item.UpdateFromUnitOfWorkRemovedItems(work);
            }
        }

        public void UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work)
        {
            foreach (ProfileItem item in this.ProfileItems)
            {
                item.UpdateFromUnitOfWorkDirtyItems(work);
            }
        }

        public void RenameVariableItemsWhenVariableIsRenamed(string existingName, string newName)
        {
            foreach (ProfileItem item in this.ProfileItems)
            {
                item.ProcessFlowSheetVariableName(existingName, newName);
            }
        }

        public void RenameVariableItemsWhenModelIsRenamed(string oldName, string newName, bool isConnector)
        {
            foreach (ProfileItem item in this.ProfileItems)
            {
                item.ProcessModelRename(oldName, newName, isConnector);
            }
        }

        public override bool IsNameInUse(string name)
        {
            // A name is taken if the base says so or any item or reference already uses it,
            // ignoring case.
            return base.IsNameInUse(name)
                || this.ProfileItems.Exists(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                || this.ProfileReferenceList.Exists(r => r.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public override void PreDelete()
        {
            base.PreDelete();
            this.ProfileItems.Clear();
            this.DeleteAxes();
            this.ProfileReferenceList.Clear();
        }

        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            // Items are searched before references, then axes, all ignoring case.
            child = (ISimObject)this.ProfileItems.Find(p => p.Name.Equals(childName, StringComparison.OrdinalIgnoreCase))
                ?? this.ProfileReferenceList.Find(r => r.Name.Equals(childName, StringComparison.OrdinalIgnoreCase));
            if (child != null)
            {
                return true;
            }

            child = this.FindPlotAxis(childName);
            return child != null;
        }

        public override bool RemoveReference(string referenceName)
        {
            // The lookup below compares names with exact case, unlike TryGetChildByName.
            var reference = (ProfileReference)this.FindPlotReference(referenceName);
            if (reference != null)
            {
                this.ProfileReferenceList.Remove(reference);
                this.PrimaryKeyDictionary?.RemoveItem(reference);
                this.Revision++;
            }

            // Reports true whether or not a reference was found.
            return true;
        }

        public override IPlotReference FindPlotReference(string trendReferenceName)
        {
            return this.ProfileReferenceList.Find(r => r.Name == trendReferenceName);
        }

        public override IPointSeries FindPointSeries(string variableName)
        {
            // Profiles keep no point series, so this lookup always yields null.
            return null;
        }

        /// <summary>
        /// Adds a new profile to the flowsheet (a unique name when none is given).
        /// </summary>
        public static Profile AddProfile(IFlowsheet flowsheet, string name)
        {
            // A null or empty name is replaced with a unique one based on "Profile".
            if (string.IsNullOrEmpty(name))
            {
                name = flowsheet.UniqueName("Profile");
            }

            var profile = new Profile(flowsheet, name);
            profile.Revision++;
            ((IInternalFlowsheet)flowsheet).AddToGraphicalContainerCollection(profile);
            return profile;
        }

        /// <summary>
        /// The variable's name below the simulation and its main flowsheet (a primary key such as
        /// "Sim:S1.FS.Pump1.W" gives "Pump1.W"), as the profile's items keep it.
        /// </summary>
        public static string GetVariableShortName(string variablePrimaryKey)
        {
            if (string.IsNullOrEmpty(variablePrimaryKey))
            {
                return variablePrimaryKey;
            }

            // Fewer than two dots leave the key unchanged, e.g. "Pump1.W" stays "Pump1.W"; for
            // "Sim:S1.FS.Pump1.W" the dots sit at 6 and 9, giving "Pump1.W".
            int first = variablePrimaryKey.IndexOf('.');
            int second = first < 0 ? -1 : variablePrimaryKey.IndexOf('.', first + 1);
            return second < 0 ? variablePrimaryKey : variablePrimaryKey.Substring(second + 1);
        }

        private static double ValueOf(ProfileVariableItem item, int elementIndex = -1)
        {
            switch (item.AssociatedFirstSimObject)
            {
                // Taken only for X values: an indexed read by position when the item names no
                // element and the array is long enough; otherwise the next case reads by element
                // name.
                case IVariableInstance variable when elementIndex >= 0 && string.IsNullOrEmpty(item.ArrayElementName) && variable.ArraySize > elementIndex:
                    return variable.GetArrayElementValue(elementIndex);
                case IVariableInstance variable:
                    return ProfileHelper.GetValue(variable, item.ArrayElementName);
                case IParameterInstance parameter:
                    double value = double.NaN;
                    // A failed parameter read becomes NaN, which GetProfileData can then skip.
                    return ProfileHelper.GetValue(parameter, item.ArrayElementName, ref value) ? value : double.NaN;
                default:
                    // Null or any other object type yields NaN, as type patterns never match null.
                    return double.NaN;
            }
        }

        /// <summary>Set when the profile is shown through a profile reference (as for a trend).</summary>
        public bool IsReference { get; set; }

        /// <summary>
        /// Takes the profile off its flowsheet and drops its own and its references' primary keys.
        /// </summary>
        public static void RemoveProfile(Profile profile)
        {
            // The owner must be a NewCode.Flowsheet or this cast throws.
            var flowsheet = (NewCode.Flowsheet)profile.Owner;
            var sim = flowsheet.Simulation;
            flowsheet.RemoveFromGraphicalContainerCollection(profile);
            // Only the references' primary keys are dropped; the reference list itself is left as
            // is.
            foreach (var profileReference in profile.ProfileReferenceList)
            {
                sim.PrimaryKeyDictionary.RemoveItem(profileReference);
            }
            sim.PrimaryKeyDictionary.RemoveItem(profile);
        }
    }
}
