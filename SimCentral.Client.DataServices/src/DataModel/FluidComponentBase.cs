/*
 * Holds a fluid's component list together with the flags and units that decide which
 * component-related fields are shown, and keeps them in step with the server. Marshal-keyed scalar
 * properties are filled from item messages by a marshaler shared by all instances, and each
 * type-specific handler runs the base handler first. Unit-of-work new, dirty and removed batches
 * are filtered down to FluidComponent messages, which add, update or drop entries in
 * FluidComponents. CanEditModelLibrary lazily subscribes to a role service, and CleanReferences
 * must run to undo that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidComponentBase : GraphicalContainer, IFluidComponentBase
    {
        /// <summary>
        /// Fetched on the first CanEditModelLibrary read that reaches the service check, and kept
        /// so the change handler is attached only once. It stays null for objects that never reach
        /// that check, which CleanReferences relies on.
        /// </summary>
        private IFluidTypeRoleCanEdit fluidTypeRoleCanEdit;

        protected bool componentVisibility;
        private bool henrySoluteVisibility;
        private bool henryActivityVisibility;
        protected bool userAddedThermoFieldVisibility;
        private bool keyComponentVisibility;
        private bool enthalpyRouteVisibility;
        private bool refTVisibility;
        private bool refHVisibility;
        private bool phaseChangeTVisibility;
        private bool solidVisibility;
        private double componentSum;
        /// <summary>
        /// Starts as true; null stands for the mixed state set through AllComponentsIncludedString.
        /// </summary>
        private bool? allComponentsIncluded = true;
        private string fluidClass;
        private string selectedNBPUnit;
        private string selectedSGUnit;
        private bool hasComponentSectionError;
        private bool hasComponentSectionWarning;

        [NotNull]
        public SimObjectCollection<IFluidComponent> FluidComponents { get; } = new SimObjectCollection<IFluidComponent>();

        protected FluidComponentBase(ISimObject owner, string name, string type)
            : base(owner, name, type)
        { }

        protected FluidComponentBase(ISimObject owner, string type, Messages.ItemMsg item)
            : base(owner, type, item)
        { }

        [MarshalKey]
        public bool HasComponentSectionError
        {
            get { return hasComponentSectionError; }
            set { SetProperty(ref hasComponentSectionError, value, nameof(HasComponentSectionError)); }
        }
        [MarshalKey]
        public bool HasComponentSectionWarning
        {
            get { return hasComponentSectionWarning; }
            set { SetProperty(ref hasComponentSectionWarning, value, nameof(HasComponentSectionWarning)); }
        }

        [MarshalKey]
        public bool ComponentVisibility
        {
            get { return componentVisibility; }
            set { SetProperty(ref componentVisibility, value, nameof(ComponentVisibility)); }
        }

        [MarshalKey]
        public bool HenrySoluteVisibility
        {
            get { return henrySoluteVisibility; }
            set { SetProperty(ref henrySoluteVisibility, value, nameof(HenrySoluteVisibility)); }
        }

        [MarshalKey]
        public bool HenryActivityVisibility
        {
            get { return henryActivityVisibility; }
            set { SetProperty(ref henryActivityVisibility, value, nameof(HenryActivityVisibility)); }
        }

        [MarshalKey]
        public bool SolidVisibility
        {
            get { return solidVisibility; }
            set { SetProperty(ref solidVisibility, value, nameof(SolidVisibility)); }
        }

        [MarshalKey]
        public bool UserAddedThermoFieldVisibility
        {
            get { return userAddedThermoFieldVisibility; }
            set { SetProperty(ref userAddedThermoFieldVisibility, value, nameof(UserAddedThermoFieldVisibility)); }
        }

        [MarshalKey]
        public bool KeyComponentVisibility
        {
            get { return keyComponentVisibility; }
            set { SetProperty(ref keyComponentVisibility, value, nameof(KeyComponentVisibility)); }
        }
        [MarshalKey]
        public bool EnthalpyRouteVisibility
        {
            get { return enthalpyRouteVisibility; }
            set { SetProperty(ref enthalpyRouteVisibility, value, nameof(EnthalpyRouteVisibility)); }
        }

        [MarshalKey]
        public bool RefTVisibility
        {
            get { return refTVisibility; }
            set { SetProperty(ref refTVisibility, value, nameof(RefTVisibility)); }
        }
        [MarshalKey]
        public bool RefHVisibility
        {
            get { return refHVisibility; }
            set { SetProperty(ref refHVisibility, value, nameof(RefHVisibility)); }
        }
        [MarshalKey]
        public bool PhaseChangeTVisibility
        {
            get { return phaseChangeTVisibility; }
            set { SetProperty(ref phaseChangeTVisibility, value, nameof(PhaseChangeTVisibility)); }
        }

        [MarshalKey]
        public double ComponentSum
        {
            get { return componentSum; }
            set { SetProperty(ref componentSum, value, nameof(ComponentSum)); }
        }

        /// <summary>
        /// Tri-state: true, false or null. Only this assembly can set it, either directly or
        /// through the Bool and String wrappers below.
        /// </summary>
        public bool? AllComponentsIncluded
        {
            get { return allComponentsIncluded; }

            internal set
            {
                SetProperty(ref allComponentsIncluded, value, nameof(AllComponentsIncluded));
            }
        }

        /// <summary>
        /// Counts included components only, so five components of which three are included gives 3;
        /// it is evaluated on each read, not stored.
        /// </summary>
        public int ComponentCount => FluidComponents.Count(a => a.Included);

        /// <summary>
        /// Bool messages carry this value under the AllComponentsIncluded key and land here;
        /// reading maps null to false.
        /// </summary>
        [MarshalKey(nameof(AllComponentsIncluded))]
        public bool AllComponentsIncludedBool
        {
            get { return AllComponentsIncluded.GetValueOrDefault(); }
            internal set
            {
                AllComponentsIncluded = value;
            }
        }

        [MarshalKey]
        public string AllComponentsIncludedString
        {
            // Not implemented for get
            get { return string.Empty; }
            // Only a null or empty string has an effect, turning AllComponentsIncluded to null;
            // any other string leaves it unchanged.
            internal set
            {
                if (String.IsNullOrEmpty(value))
                {
                    AllComponentsIncluded = null;
                }
            }
        }

        [MarshalKey]
        public string FluidClass
        {
            get { return fluidClass; }
            set { SetProperty(ref fluidClass, value, nameof(FluidClass)); }
        }

        [MarshalKey]
        public string SelectedNBPUnit
        {
            get { return selectedNBPUnit; }
            set { SetProperty(ref selectedNBPUnit, value, nameof(SelectedNBPUnit)); }
        }

        [MarshalKey]
        public string SelectedSGUnit
        {
            get { return selectedSGUnit; }
            set { SetProperty(ref selectedSGUnit, value, nameof(SelectedSGUnit)); }
        }

        /// <summary>
        /// Static, so the key-to-property map for this type is built once and reused by every
        /// instance.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(FluidComponentBase));
        /// <summary>
        /// Each of the four handlers runs the base handler before applying this class's keys, so if
        /// both handle the same key, the value set here is the one left.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgBooleans(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgStrings(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
        }

        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgDoubles(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
        }

        public override void ClearChildren()
        {
            base.ClearChildren();
            FluidComponents.Clear();
        }

        public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
        {
            // Matches are gathered first and removed in one RemoveRange call with the Remove
            // action after the loop, so the collection changes once per batch.
            List<IFluidComponent> fluidComponentsToRemove = new List<IFluidComponent>();
            base.ProcessUnitOfWorkRemovedItems(items);
            foreach (Messages.ItemMsg itemMsg in items)
            {
                if (itemMsg.ItemType == "FluidComponent")
                {
                    // Looks up by object id and falls back to name; a message matching neither is
                    // skipped. For example, a message whose id is unknown but whose name equals an
                    // existing component still removes that component.
                    IFluidComponent fluidComponent = FluidComponents.GetSimObject(itemMsg.ObjectId) ?? FluidComponents.GetSimObject(itemMsg.Name);
                    if (fluidComponent != null)
                    {
                        fluidComponentsToRemove.Add(fluidComponent);
                        // Both the component's primary key info and the component itself are
                        // released from unit-of-work tracking before it leaves the list.
                        ServerFactory.ClientDataAccess.ReleaseUnitOfWork(fluidComponent.PrimaryKeyInfo);
                        ServerFactory.ClientDataAccess.ReleaseUnitOfWork(fluidComponent);
                    }
                }
            }

            if (fluidComponentsToRemove.Any())
            {
                FluidComponents.RemoveRange(fluidComponentsToRemove, NotifyCollectionChangedAction.Remove);
            }
        }

        public override void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);
            foreach (Messages.ItemMsg itemMsg in items)
            {
                if (itemMsg.ItemType == "FluidComponent")
                {
                    // Only FluidComponent messages are routed to the collection, which handles the
                    // matching entry; all other item types are handled by the base call alone.
                    this.FluidComponents.ProcessUnitOfWorkDirtyItems(itemMsg);
                }
            }
        }

        public override void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);
            List<IFluidComponent> fluidComponentsToAdd = new List<IFluidComponent>();
            foreach (Messages.ItemMsg itemMsg in items)
            {
                // The check looks at the collection as it was before this batch, so two new-item
                // messages with the same id in one batch each produce a component.
                if (itemMsg.ItemType == "FluidComponent" && FluidComponents.GetSimObject(itemMsg.ObjectId) == null)
                {
                    // A new-item message builds a fresh component only when no entry with the same
                    // id is already in the collection.
                    FluidComponent existingItem = new FluidComponent(this, itemMsg);
                    // Properties from the message are applied before the component is added, so it
                    // enters the collection already filled.
                    existingItem.ProcessDirtyItemMsg(itemMsg);
                    fluidComponentsToAdd.Add(existingItem);
                }
            }

            if (fluidComponentsToAdd.Any())
            {
                FluidComponents.AddRange(fluidComponentsToAdd);
            }
        }

        public async Task CreateFluidComponent(Dictionary<string, string> strings, Dictionary<string, bool> bools)
        {
            // Sends a create request for a FluidComponent with the given strings and bools.
            // Nothing is added to FluidComponents here; within this class the list grows only
            // through ProcessUnitOfWorkNewItems.
            Messages.UnitOfWorkMsg uow = GenerateUowForCreate("FluidComponent", null, null, strings, bools, null);
            await ServerFactory.ClientDataAccess.UpdateUnitOfWork(uow);
        }

        public bool CanEditModelLibrary
        {
            get
            {
                // A component with no owner, or whose owner has an owner of its own, is always
                // editable without asking the service. Only one whose owner has no owner goes
                // through the role check.
                if (this.Owner == null || this.Owner.Owner != null)
                {
                    return true;
                }

                if (fluidTypeRoleCanEdit == null)
                {
                    fluidTypeRoleCanEdit = ServiceProvider.Instance.GetService<IFluidTypeRoleCanEdit>();
                    // A missing service registration throws here instead of failing later at the
                    // event subscription.
                    fluidTypeRoleCanEdit.ThrowIfNullArgument(nameof(fluidTypeRoleCanEdit), "");
                    // The handler is attached once, guarded by the null check above, and detached
                    // in CleanReferences.
                    fluidTypeRoleCanEdit.CanEditLibraryChanged += FluidTypeRoleCanEditChanged;
                }

                return fluidTypeRoleCanEdit.CanEditLibrary();
            }
        }

        /// <summary>
        /// Re-raises the service's change as a change of CanEditModelLibrary, so listeners read the
        /// property again.
        /// </summary>
        internal void FluidTypeRoleCanEditChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(CanEditModelLibrary));
        }

        public override void CleanReferences()
        {
            // This is null when CanEditModelLibrary never reached the service, in which case there
            // is nothing to detach.
            if (fluidTypeRoleCanEdit != null)
            {
                fluidTypeRoleCanEdit.CanEditLibraryChanged -= FluidTypeRoleCanEditChanged;
            }
            base.CleanReferences();
        }
    }
}
