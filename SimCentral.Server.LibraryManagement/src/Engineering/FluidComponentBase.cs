/*
 * Keeps the fluid components owned by a fluid container, tracks which of them are included, and
 * builds cached views from them. Adding, removing or renaming a component, or changing its
 * inclusion, sets staleFluidComponents and raises Revision. The Revision setter drops the cached
 * dictionary, so the next read of FluidComponentDictionary rebuilds the reduced collections from
 * the included components. ComponentSum is then recomputed and sent as a dirty item through
 * SessionService unless a SuppressUOW scope is active. Non-graphical children are routed through
 * AddSimObject, while graphical objects go to GraphicalObjectsDictionary.
 */
using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    public partial class FluidComponentBase : GraphicalContainer, IFluidComponentBase
    {
        public List<int> ComponentOrders { get; set; }

        /// <summary>
        /// Case-insensitive ordinal comparison, so componentNames treats "H2O" and "h2o" as the
        /// same entry.
        /// </summary>
        protected static readonly StringComparer CiComparer = StringComparer.OrdinalIgnoreCase;
        private readonly HashSet<string> componentNames = new HashSet<string>(CiComparer);
        /// <summary>
        /// Default units; the setters fall back to these values when given null or an empty string.
        /// </summary>
        private string selectedNBPUnit = "K";
        private string selectedSGUnit = "SG";
        /// <summary>
        /// The solids, ions, henry and solvents views are set to null on every rebuild of the
        /// reduced collections, so anything derived from them has to be recomputed after a rebuild.
        /// </summary>
        protected LmFCObjectDictionary<IFluidComponent> solidsFluidComponentDictionary;
        protected LmFCObjectDictionary<IFluidComponent> ionsFluidComponentDictionary;
        protected LmFCObjectDictionary<IFluidComponent> henryFluidComponentDictionary;
        protected LmFCObjectDictionary<IFluidComponent> solventsFluidComponentDictionary;
        /// <summary>
        /// Holds every component, included or not, in order. It is readonly so the same instance
        /// lives as long as the container; renames use its index to keep a component's position.
        /// </summary>
        protected readonly LmFCObjectDictionary<IFluidComponent> fluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
        /// <summary>
        /// Holds only the included components. Each rebuild replaces it with a new instance, so a
        /// reference taken before a rebuild keeps showing the old contents.
        /// </summary>
        protected LmFCObjectDictionary<IFluidComponent> reducedFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
        /// <summary>
        /// Null means the dictionary must be recomputed on the next read of
        /// FluidComponentDictionary; the Revision setter resets it.
        /// </summary>
        private ILmReadOnlySimObjectDictionary<IFluidComponent> fluidComponentDictionaryCache;
        public List<string> ReducedComponentNames { get; private set; } = new List<string>();
        public IReadOnlyList<Tuple<string, string>> UserAddedElements { get; internal set; } = new List<Tuple<string, string>>();
        /// <summary>
        /// Three states: true when every component is included, false when none is, and null when
        /// the flags are mixed.
        /// </summary>
        public bool? AllComponentsIncluded { get; set; } = true;
        /// <summary>
        /// When true, the reduced collections and componentNames no longer match the included flags
        /// and must be rebuilt before use.
        /// </summary>
        protected bool staleFluidComponents;
        protected string thermoType = string.Empty;
        protected bool suppressUOW;
        /// <summary>
        /// Snapshot of the reduced components taken just before the reduced collections are cleared
        /// and rebuilt.
        /// </summary>
        public List<IFluidComponent> OldReducedComponents { get; private set; }
        /// <summary>
        /// Non-graphical children keyed by name, which includes the fluid components.
        /// </summary>
        protected readonly LmSimObjectDictionary<ISimObject> children = new LmSimObjectDictionary<ISimObject>();
        public List<(string name, int order)> ExcludedComponentsCache { get; set; }

        public List<(string name, int order)> IncludedComponentsCache { get; set; }

        /// <summary>
        /// index mapping of reducedComponents on all components { substreamComposition(includedComponents).*IndexMapping} = allComponents
        /// </summary>
        public List<(int source, int target)> IndexMapping { get; set; }

        public ILmReadOnlySimObjectDictionary<IFluidComponent> ReducedFluidComponentDictionary
        {
            get { return reducedFluidComponentDictionary; }
        }

        /// <summary>
        /// Any revision change also invalidates the cached FluidComponentDictionary. This is why
        /// callers bump Revision after marking components stale.
        /// </summary>
        public virtual int Revision
        {
            get => base.Revision;
            set
            {
                base.Revision = value;
                fluidComponentDictionaryCache = null;
            }
        }

        // FluidComponents
        /// <summary>
        /// Returns true if there is at least one error in FluidComponents.
        /// </summary>
        public bool HasComponentSectionError => HasComponentError;

        // FluidComponents
        /// <summary>
        /// Returns true if there are no FluidComponent errors and at least one FluidComponent has a warning.
        /// </summary>
        public bool HasComponentSectionWarning => HasComponentWarning;

        public bool HasComponentError
        {
            get
            {
                // An empty visible dictionary counts as an error. For example, when
                // ComponentVisibility is false, FluidComponentDictionary is the shared empty
                // dictionary, so this returns true.
                return FluidComponentDictionary.Count == 0 || FluidComponentDictionary.Any(item => item.Error);
            }
        }

        public bool HasComponentWarning
        {
            get
            {
                // Only warnings on liquid components count, and only when there is no component
                // error.
                return !HasComponentSectionError && FluidComponentDictionary.Any(item => item.CompType == FluidComponentCompTypes.Liquid && item.Warning);
            }
        }

        public double ComponentSum { get; set; }

        public string SelectedNBPUnit
        {
            get => selectedNBPUnit;
            set
            {
                selectedNBPUnit = string.IsNullOrEmpty(value) ? "K" : value;
                SetErrorMessage();
            }
        }

        public string SelectedSGUnit
        {
            get => selectedSGUnit;
            set
            {
                selectedSGUnit = string.IsNullOrEmpty(value) ? "SG" : value;
                SetErrorMessage();
            }
        }

        /// <summary>
        /// Walks all liquid components, including excluded ones, so a unit change refreshes every
        /// message that may show that unit.
        /// </summary>
        private void SetErrorMessage()
        {
            foreach (var item in AllFluidComponentDictionary.Where(b => b.CompType == FluidComponentCompTypes.Liquid))
            {
                item.SetErrorMessage();
            }
        }

        [NotNull]
        public ILmReadOnlySimObjectDictionary<IFluidComponent> FluidComponentDictionary
        {
            get
            {
                // Computed once and reused until Revision changes. When the thermo type hides
                // components, the shared empty dictionary is returned and no rebuild happens.
                return fluidComponentDictionaryCache ??=
                    ComponentVisibility ?
                        GetReducedFluidComponentDictionary() :
                        EmptyFluidComponentDictionary;
            }
        }

        /// <summary>
        /// One instance shared by every container, returned wherever there is nothing to show.
        /// </summary>
        public static readonly ILmReadOnlySimObjectDictionary<IFluidComponent> EmptyFluidComponentDictionary = new LmSimObjectDictionary<IFluidComponent>();

        /// <summary>
        /// Return true if the mode (thermoType) has a same named attribute in a neron class "visibility" table.
        /// This is used to tell the UI whether to show or hide components maintenance panel.
        /// </summary>
        public bool ComponentVisibility => ThermoTypeManager.Visibility(thermoType, "Components");

        public ISet<string> ComponentNames
        {
            get
            {
                // Reading the names forces a pending rebuild first, so the set matches the current
                // included flags.
                if (staleFluidComponents)
                {
                    BuildReducedComponentsCollections();
                }

                return componentNames;
            }
        }

        public ILmReadOnlySimObjectDictionary<IFluidComponent> AllFluidComponentDictionary
        {
            get
            {
                // Not cached and not filtered by inclusion. Only visibility decides between the
                // full dictionary and the empty one.
                return ComponentVisibility ? fluidComponentDictionary : EmptyFluidComponentDictionary;
            }
        }

        public IEnumerable<ISimObject> Children => children;

        public string UserAddedDataBank
        {
            get
            {
                // Takes the first entry tagged "ComponentList" and removes a ".cmp" suffix in any
                // case. For example, "Mix.CMP" becomes "Mix", and a missing entry gives an empty
                // string.
                var componentList = UserAddedElements?.FirstOrDefault(b => b.Item1 == "ComponentList")?.Item2;

                if (componentList == null)
                {
                    return string.Empty;
                }

                if (componentList.EndsWith(".cmp", StringComparison.OrdinalIgnoreCase))
                {
                    componentList = componentList.Substring(0, componentList.Length - ".cmp".Length);
                }

                return componentList;
            }
        }

        public bool IsChildRename { get; set; }
        public string OldChildName { get; set; }
        public string NewChildName { get; set; }

        protected FluidComponentBase([NotNull] ISimObject owner, string name, ItemTypes type) : base(owner, name, type)
        {
        }

        protected FluidComponentBase([NotNull] ISimObject owner, string name, IGraphicalContainer source, ItemTypes type) : base(owner, name, source, type)
        {
        }

        public bool IsChildExists(string childName)
        {
            return children.Contains(childName);
        }

        /// <summary>
        /// Sums over FluidComponentDictionary, so only visible components count, and only included
        /// ones when the flags are mixed. Reading the dictionary may trigger a rebuild.
        /// </summary>
        public void SumCompositions()
        {
            var sum = 0.0;

            foreach (var item in FluidComponentDictionary)
            {
                sum += item.Composition;
            }

            ComponentSum = sum;

            // Inside a SuppressUOW scope the sum is still stored, but no update is sent to the
            // session.
            if (!suppressUOW)
            {
                var uow = new WorkInProgress();
                uow.AddDirtyItem(this);
                SessionService.SendUpdate(uow);
            }
        }

        /// <summary>
        /// Pushes the container-wide flag down to every component. When the flag is null (mixed),
        /// individual flags are left as they are and only the cache is invalidated.
        /// </summary>
        public void UpdateIndividualComponentsIncluded()
        {
            if (AllComponentsIncluded != null)
            {
                foreach (var item in AllFluidComponentDictionary)
                {
                    if (item.Included != AllComponentsIncluded.Value)
                    {
                        item.Included = AllComponentsIncluded.Value;
                    }
                }
            }

            staleFluidComponents = true;
            ++Revision; // change the revision to force the fluidComponentDictionaryToBasis to be updated
            SumCompositions();
        }

        public void UpdateAllComponentsIncluded(bool included)
        {
            // The flag becomes the given value when no component differs from it, otherwise null.
            // For example, three components with one excluded and included = true gives null. An
            // empty or hidden dictionary gives included.
            AllComponentsIncluded = AllFluidComponentDictionary.FirstOrDefault(b => b.Included != included) == null ? included : default(bool?);

            staleFluidComponents = true;
            ++Revision; // change the revision to force the fluidComponentDictionaryToBasis to be updated
            SumCompositions();
        }

        /// <summary>
        /// This method updates reducedComponentDictionary to handle components those are included or excluded from PropertyGrid view.
        /// reducedComponentDictionary is used to get fluid characteristics.
        /// </summary>
        /// <param name="reducedComponentNames"></param>
        /// <param name="reducedComponentDictionary"></param>
        public void UpdateOldReducedFluidDictionary(List<string> reducedComponentNames, ILmReadOnlySimObjectDictionary<IFluidComponent> reducedComponentDictionary)
        {
            // Copies the current contents by name into a list, because the reduced dictionary is
            // about to be replaced.
            OldReducedComponents = new List<IFluidComponent>(reducedComponentNames.Count);

            foreach (var componentName in reducedComponentNames)
            {
                OldReducedComponents.Add(reducedComponentDictionary[componentName]);
            }
        }

        public IFluidComponent AddFluidComponent(string name, string uniqueName = "Comp")
        {
            // The name is replaced with a generated one when it is empty, already used by a child,
            // or rejected by the component naming rule. For example, this gives "Comp1" if that
            // name is free.
            if (string.IsNullOrEmpty(name) || children.Contains(name) || DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance).GetComponentNameRule().Validate(name).IsInvalid)
            {
                name = UniqueName(uniqueName);
            }

            var fluidComponentModel = new FluidComponent(this, name);
            AddChild(fluidComponentModel);

            // The new component's own Included flag decides whether the container still counts as
            // all-included, all-excluded or mixed.
            UpdateAllComponentsIncluded(fluidComponentModel.Included);

            ++Revision; // change revision to update the fluidComponentDictionaryToBasis

            return fluidComponentModel;
        }

        public void AddChild(ISimObject simObject)
        {
            // A child must already name this container as its owner; a mismatch throws before
            // anything is stored.
            if (simObject != null && this != simObject.Owner)
            {
                throw new ArgumentException(
                    "FluidType.AddChild this owner {0} does not match the child owner {1}".FormatWith(PrimaryKey.FullName,
                        simObject.Owner.PrimaryKey.FullName));
            }

            var graphicalObject = simObject as LmGraphicalObject;
            if (graphicalObject == null)
            {
                AddSimObject(simObject);
                return;
            }

            GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);
        }

        public void AddSimObject(ISimObject simObject)
        {
            AddSimObject(simObject, false, -1);
        }

        public void RemoveSimObject(ISimObject simObject)
        {
            RemoveSimObject(simObject, false);
        }

        /// <summary>
        /// With renameComponent true, the object is only unlinked by name. The tree and references
        /// stay intact, and the inclusion flags are not recomputed, because the same object is
        /// re-added under a new name.
        /// </summary>
        public virtual void RemoveSimObject(ISimObject simObject, bool renameComponent)
        {
            children.Remove(simObject.Name);

            if (simObject is IFluidComponent fluidComponent)
            {
                fluidComponentDictionary.Remove(fluidComponent.Name);
                componentNames.Remove(simObject.Name);

                if (!renameComponent)
                {
                    // With no components left this passes true. Otherwise the first component's
                    // flag is used as the reference and every other component is compared against
                    // it.
                    UpdateAllComponentsIncluded(!fluidComponentDictionary.Any() || fluidComponentDictionary.First().Included);
                }
            }

            if (renameComponent)
            {
                return;
            }

            PrimaryKeyDictionary.RemoveTree(simObject);
            simObject.ClearReference();
        }

        /// <summary>
        /// Counts up from 1 and returns the first root+number not used by a child or a graphical
        /// object. For example, with Comp1 and Comp2 taken, the result is Comp3.
        /// </summary>
        public override string UniqueName(string root)
        {
            var ii = 0;
            string name = null;

            do
            {
                ++ii;
                var tempName = "{0}{1}".FormatWith(root, ii);

                var isNameValid = !children.Contains(tempName) && !GraphicalObjectsDictionary.ContainsKey(tempName);

                if (isNameValid)
                {
                    name = tempName;
                }
            } while (name == null);

            return name;
        }

        public override ISimObject GetChildByName(string childName)
        {
            // Non-graphical children are checked first; names not found there are looked up by the
            // base class.
            return children.TryGetSimObject(childName, out var ret) == false ? base.GetChildByName(childName) : ret;
        }

        public bool TryGetSimObject(string name, out ISimObject simObject)
        {
            return children.TryGetSimObject(name, out simObject);
        }

        private void UpdateSimObjectSequenceId(ISimObject fluidComponent)
        {
            // Only components without a sequence id get one: the largest id among the current
            // components plus one. For example, ids 1, 2 and 5 give 6, and no components gives 1.
            if (fluidComponent is FluidComponent && fluidComponent.SequenceId == 0)
            {
                var compList = children.OfType<IFluidComponent>();
                var max = !compList.Any() ? 0 : compList.Max(comp => comp.SequenceId);

                fluidComponent.SequenceId = max + 1;
            }
        }

        [NotNull]
        private ILmReadOnlySimObjectDictionary<IFluidComponent> GetReducedFluidComponentDictionary()
        {
            // Brings the reduced collections up to date before choosing which dictionary to
            // expose.
            BuildReducedComponentsCollections();

            // Mixed flags expose only the included components, all excluded exposes the empty
            // dictionary, and all included exposes the full dictionary.
            return AllComponentsIncluded == null
                ? reducedFluidComponentDictionary
                : AllComponentsIncluded == false
                    ? EmptyFluidComponentDictionary
                    : fluidComponentDictionary;
        }

        public void BuildReducedComponentsCollections()
        {
            if (!staleFluidComponents)
            {
                // The dictionary that orders the fluid components preserving their
                // old order is expensive to update, because we add the most likely
                // missing components one at a time in order to preserve the value while
                // we update it.  Updating only when staleFluidComponents is true
                // speeds up performance 25 times compared to updating it every time
                // fluidComponentDictionaryToBasis is accessed.
                return;
            }

            // The flag is cleared before rebuilding so that the SumCompositions call at the end,
            // which reads FluidComponentDictionary, returns here early instead of rebuilding
            // again.
            staleFluidComponents = false;

            // The snapshot must be taken before ClearCachedComponentData replaces the reduced
            // dictionary and empties the names.
            UpdateOldReducedFluidDictionary(ReducedComponentNames, reducedFluidComponentDictionary);
            ClearCachedComponentData();

            // Iterating the full dictionary keeps the reduced collections in the same order as all
            // components.
            foreach (var fluidComponent in fluidComponentDictionary)
            {
                if (fluidComponent.Included)
                {
                    reducedFluidComponentDictionary.Add(fluidComponent.Name, fluidComponent);
                    componentNames.Add(fluidComponent.Name);
                    ReducedComponentNames.Add(fluidComponent.Name);
                }
            }

            SumCompositions();
        }

        /// <summary>
        /// Resets every view derived from the included set. ClearCachedComponentData is called only
        /// at the start of a rebuild, which refills the reduced dictionary and the name lists.
        /// </summary>
        private void ClearCachedComponentData()
        {
            reducedFluidComponentDictionary = new LmFCObjectDictionary<IFluidComponent>();
            componentNames.Clear();
            ReducedComponentNames.Clear();

            solidsFluidComponentDictionary = null;
            ionsFluidComponentDictionary = null;
            henryFluidComponentDictionary = null;
            solventsFluidComponentDictionary = null;

            ClearIndexMappingAndComponentCacheData();
        }

        /// <summary>
        /// The index mapping and the included/excluded caches describe the old included set, so
        /// they are dropped and must be rebuilt by their users.
        /// </summary>
        public void ClearIndexMappingAndComponentCacheData()
        {
            IndexMapping = null;
            IncludedComponentsCache = null;
            ExcludedComponentsCache = null;
        }

        public void SetFluidComponentsAreStale()
        {
            staleFluidComponents = true;
            // The flag alone is not enough, because FluidComponentDictionary returns its cached
            // value until Revision changes.
            ++Revision; // The revision must change to make FluidComponentDictionary update.
        }

        public bool HaveSimObject(string name)
        {
            AssertUtilities.IsNotNullOrEmpty(name);
            return children.Contains(name);
        }

        public virtual ISimObject UpdateFromUnitOfWorkDirtyItemRename(ISimObject child, ItemMsg itemMsg, string newName)
        {
            // The child is renamed only when the new name passes the model's rename validation;
            // otherwise the given child is returned unchanged.
            if (ModelValidateMethods.ValidateNewNameRename(this, newName, itemMsg.Name, itemMsg.ItemType))
            {
                child = RenameChild(itemMsg.Name, newName);
            }

            return child;
        }

        public ISimObject RenameChild([NotNull] string oldName, [NotNull] string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                throw new ArgumentNullException(nameof(oldName), "RenameChild: oldName is null");
            }

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException(nameof(newName), "RenameChild: newName is null");
            }

            // True for names that match ignoring case, including identical names. In that case
            // only the Name property changes, so the component keeps its place.
            var isCaseDifferentName = newName.Equals(oldName, StringComparison.OrdinalIgnoreCase);
            var child = GetChildBySubmodelName(oldName) ?? throw new KeyNotFoundException();
            // An invalid new name is handled by the validator before the child is touched.
            RuleValidator.ValidateNameRule(DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance).GetComponentNameRule(), newName);

            if (isCaseDifferentName)
            {
                child.Name = newName;
            }
            else
            {
                var oldSimObject = GetSimObject(oldName);
                var index = -1;

                if (oldSimObject is IFluidComponent)
                {
                    // Records the component's position so that it is re-added at the same place in
                    // the ordered dictionary. Non-component children keep -1.
                    index = fluidComponentDictionary.GetIndexOfComponent(oldSimObject);
                }

                // Removed with renameComponent set, so the object stays intact and inclusion flags
                // are not recomputed while it is briefly absent.
                RemoveSimObject(oldSimObject, true);

                child.Name = newName;

                AddSimObject(child, true, index);
            }

            // The old and new names are kept for later consumers of the rename; IsChildRename
            // stays set until something resets it.
            OldChildName = oldName;
            NewChildName = newName;
            IsChildRename = true;

            return child;
        }

        public ISimObject GetSimObject(string name)
        {
            // The name must exist among the children; the assertion checks this before indexing.
            AssertUtilities.IsTrue(HaveSimObject(name));
            return children[name];
        }

        public void CopyComponents(IFluidComponentBase source)
        {
            // Each item is copied with this container as owner, so AddChild's owner check passes.
            foreach (var item in GetSimObjectOrderable(source))
            {
                var newItem = item.CopyItem(this, item.Name);
                AddChild(newItem);
            }
        }

        protected virtual IEnumerable<ISimObject> GetSimObjectOrderable(IFluidComponentBase source)
        {
            // Ordered by SequenceId so that the copies are added in the source's component order.
            return source.Children.AsQueryable().OrderBy(item => item.SequenceId);
        }

        #region IGraphicalContainer
        /// <summary>
        /// The explicit interface members below forward directly to the base implementation.
        /// </summary>
        string IGraphicalContainer.ErrorHistory => base.ErrorHistory;

        void IGraphicalContainer.SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            base.SetNeedsSolveAnalyzeForTopObject(solveRequired, analyzeRequired, validateFlowsheetEquationsRequired);
        }

        void IGraphicalContainer.AddErrorMessage(string message)
        {
            base.AddErrorMessage(message);
        }

        bool IGraphicalContainer.StopIntegratingTopObject()
        {
            return base.StopIntegratingTopObject();
        }

        T IGraphicalContainer.GetDescendent<T>(string path)
        {
            return base.GetDescendent<T>(path);
        }
        #endregion

        #region SuppressUOW
        /// <summary>
        /// Use this class with a using(new FluidComponentBase.SuppressUOW(fluidComponentBase)) syntax to temporarily suppress UOW in this class.
        /// Normally, changing a component also changes fluidType.ComponentSum, and causes the UI FluidType composition grid to refresh.
        /// When many component properties are updated, this behavior is undesirable.  Use this class to temporarily suppress it.
        /// </summary>
        public class SuppressUOW : IDisposable
        {
            /// <summary>
            /// The container whose update sending is paused while this object is alive.
            /// </summary>
            private readonly FluidComponentBase fluidType;

            public SuppressUOW(FluidComponentBase fluidType)
            {
                this.fluidType = fluidType;
                this.fluidType.suppressUOW = true;
            }

            /// <summary>
            /// Sets the flag to false rather than restoring an earlier value, so with nested
            /// scopes, updates resume when the inner scope ends.
            /// </summary>
            public void Dispose()
            {
                fluidType.suppressUOW = false;
            }

        }
        #endregion
    }
}
