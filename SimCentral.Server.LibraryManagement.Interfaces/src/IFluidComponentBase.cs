using System.Collections;
using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface for classes implementing a fluidtype, fluid component list, or materialstream
    /// </summary>
    public interface IFluidComponentBase : IGraphicalContainer
    {
        /// <summary>
        /// Gets the value, between 0 and 1, of the sum of the components mole fractions/flows
        /// It is the responsibility of the owner of this object to validate and set it, since
        /// the meaning of the sum will be different depending on the context (fluid type vs MSTRM?)
        /// </summary>
        /// <value>
        /// The component sum.
        /// </value>
        double ComponentSum { get; set; }

        /// <summary>
        /// Store the state of all components being included or not. We need to store this
        /// even for the fluid type, because the fluid type is what is loaded into a flowsheet
        /// and the state must be transferred on loading.
        /// </summary>
        /// <value>
        /// The all components included.
        /// </value>
        bool? AllComponentsIncluded { get; set; }

        /// <summary>
        /// Gets the dictionary of all the fluid components that exist in this component list.
        /// </summary>
        /// <value>
        /// The dictionary.
        /// </value>
        ILmReadOnlySimObjectDictionary<IFluidComponent> FluidComponentDictionary { get; }

        /// <summary>
        /// Gets the dictionary of all the fluid components that exist in this component list.
        /// </summary>
        /// <value>
        /// The dictionary.
        /// </value>
        ILmReadOnlySimObjectDictionary<IFluidComponent> AllFluidComponentDictionary { get; }
        /// <summary>
        /// Adds a component named name; uniqueName is the root used to build a unique name when one
        /// is needed, defaulting to "Comp".
        /// </summary>
        IFluidComponent AddFluidComponent(string name, string uniqueName = "Comp");

        /// <summary>
        /// Gets the collection of strings that are the names of all the fluid components in this fluidtype or ComponentList.
        /// </summary>
        /// <value>
        /// The component names.
        /// </value>
        ISet<string> ComponentNames { get; }

        /// <summary>
        /// Gets the a value that indicates if the "Component" section in a fluid type or ComponentList (Component_List_and_Composition section in Material Stream) is visible or not.
        /// </summary>
        /// <value>
        /// The component section visibility.
        /// </value>
        bool ComponentVisibility { get; }

        /// <summary>
        /// A collection of Fluid Components.
        /// </summary>
        /// <value>
        /// The children.
        /// </value>
        new IEnumerable<ISimObject> Children { get; }

        /// <summary>
        /// Returns the user added data string for the fluid component contained in this fluid type
        /// </summary>
        /// <value>
        /// The user added databank.
        /// </value>
        string UserAddedDataBank { get; }

        /// <summary>
        /// Rename bookkeeping for a child: IsChildRename flags a pending rename, and OldChildName
        /// and NewChildName hold its two names; they are set together and read as a set.
        /// </summary>
        bool IsChildRename { get; set; }

        string OldChildName { get; set; }

        string NewChildName { get; set; }

        /// <summary>
        /// Unit chosen in the UI for petroleum normal boiling point entry; values in PetroNBP are
        /// read in this unit.
        /// </summary>
        string SelectedNBPUnit { get; set; }

        /// <summary>
        /// Unit chosen in the UI for petroleum specific gravity entry.
        /// </summary>
        string SelectedSGUnit { get; set; }

        /// <summary>
        /// Determines whether [is child exists] [the specified child name].
        /// </summary>
        /// <param name="childName">Name of the child.</param>
        /// <returns><c>true</c> if [is child exists] [the specified child name]; otherwise, <c>false</c>.</returns>
        bool IsChildExists(string childName);

        /// <summary>
        /// Gets the lm simulation object.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>LmSimObject.</returns>
        ISimObject GetSimObject(string name);

        /// <summary>
        /// Determines whether [has lm simulation object] [the specified name].
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns><c>true</c> if [has lm simulation object] [the specified name]; otherwise, <c>false</c>.</returns>
        bool HaveSimObject(string name);
            
        /// <summary>
        /// Removes the lm simulation object.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        void RemoveSimObject(ISimObject simObject);

        /// <summary>
        /// Adds the lm simulation object.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        void AddSimObject(ISimObject simObject);

        /// <summary>
        /// Sums the component compositions.
        /// </summary>
        void SumCompositions();

        /// <summary>
        /// Checks to see if all components are included or not, and sets the IncludedAll -- *NOTE* currently not used by the fluidtype
        /// </summary>
        void UpdateIndividualComponentsIncluded();

        /// <summary>
        /// Used by the MaterialStream when the materialstream (not the enclosed fluid type) becomes included. This blasts the include attributes of the componen tag. *NOTE* currently not used by the fluidtype
        /// </summary>
        void UpdateAllComponentsIncluded(bool included);

        /// <summary>
        /// Tries to get the value out of the Dictionary.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The sim object.</param>
        /// <returns><c>true</c> if [contains] [the specified key]; otherwise, <c>false</c>.</returns>
        bool TryGetSimObject(string name, out ISimObject simObject);

        /// <summary>
        /// Updates from unit of work dirty item rename.
        /// </summary>
        /// <param name="child">The child.</param>
        /// <param name="itemMsg">The item MSG.</param>
        /// <param name="newName">The new name.</param>
        ISimObject UpdateFromUnitOfWorkDirtyItemRename(ISimObject child, ItemMsg itemMsg, string newName);

        /// <summary>
        /// Copy the contents of the specified component list to this component list. Clear our composition and individually
        /// copy each component.
        /// </summary>
        void CopyComponents(IFluidComponentBase source);

        /// <summary>
        /// True when any component in the component section is flagged in error; drives the section
        /// error indicator.
        /// </summary>
        bool HasComponentSectionError { get; }

        /// <summary>
        /// True when any component in the component section carries a warning, without an error.
        /// </summary>
        bool HasComponentSectionWarning { get; }

        //The following members help caching and extracting Added and subtracted components
        List<IFluidComponent> OldReducedComponents { get; }
        /// <summary>
        /// Names of the reduced component set; paired with ReducedFluidComponentDictionary and
        /// refreshed through UpdateOldReducedFluidDictionary.
        /// </summary>
        List<string> ReducedComponentNames { get; }
        /// <summary>
        /// Cache of included components as name and position pairs, kept to work out which
        /// components were added between updates.
        /// </summary>
        List<(string name, int order)> IncludedComponentsCache { get; set; }
        /// <summary>
        /// Pairs mapping one component index to another, used when components are added, removed or
        /// reordered.
        /// </summary>
        List<(int source, int target)> IndexMapping { get; set; }
        /// <summary>
        /// Current component ordering as indices; it must stay the same length as the component
        /// list it indexes.
        /// </summary>
        List<int> ComponentOrders { get; set; }
        /// <summary>
        /// Cache of excluded components as name and position pairs, the counterpart of
        /// IncludedComponentsCache.
        /// </summary>
        List<(string name, int order)> ExcludedComponentsCache { get; set; }

        /// <summary>
        /// Components of the reduced set, in the order given by ReducedComponentNames.
        /// </summary>
        ILmReadOnlySimObjectDictionary<IFluidComponent> ReducedFluidComponentDictionary { get; }

        /// <summary>
        /// Saves the given reduced names and dictionary as the old reduced state, so the next
        /// change can be compared against it.
        /// </summary>
        void UpdateOldReducedFluidDictionary(List<string> reducedComponentNames, ILmReadOnlySimObjectDictionary<IFluidComponent> componentDictionary);

        /// <summary>
        /// Marks the component collections stale so derived caches are rebuilt before their next
        /// use.
        /// </summary>
        void SetFluidComponentsAreStale();
    }
}
