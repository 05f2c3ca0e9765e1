namespace SimCentral.Server.LibraryManagement.Engineering
{
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    /// <summary>
    /// LmFCObjectDictionary - can contain Components and ComponentSets
    /// </summary>
    /// <typeparam name="T">The class to be stored within - must be derived from LmFC</typeparam>
    public class LmFCObjectDictionary<T> : LmSimObjectDictionary<T> where T : IFluidComponent
    {
        /// <summary>
        /// Adds the specified object to the dictionary and list - no events no connections -
        /// do not use if inserting a new object into a model and wanting events raised.
        /// </summary>
        /// <param name="name">The key</param>
        /// <param name="simObject">The object</param>
        public override void Add(string name, T simObject)
        {
            // Dictionary and list are kept in step; a duplicate name throws at the dictionary
            // before the list is changed.
            this.Dictionary.Add(name, simObject);
            this.List.Add(simObject);
        }

        /// <summary>
        /// Add the specified item into the collection.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The simulation object.</param>
        public override void Add(string name, ISimObject simObject)
        {
            // The cast throws when the object is not a T.
            T newObject = (T)simObject;
            this.Add(name, newObject);
        }

        /// <summary>
        /// Add the specified item into the collection.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="simObject">The simulation object.</param>
        /// <param name="renameComponent">bool to determine whether to rename</param>
        /// <param name="idx">Placement of the SimObject in the collection</param>
        public void Add(string name, T simObject, bool renameComponent, int idx)
        {
            if (renameComponent)
            {
                // Only renames insert at idx, keeping the component's old position in the list;
                // idx must be within the list bounds.
                this.Dictionary.Add(name, simObject);
                this.List.Insert(idx, simObject);
            }
            else
            {
                this.Dictionary.Add(name, simObject);
                this.List.Add(simObject);
            }
        }

        /// <summary>
        /// Gets the index of the component to be used in the comp lists.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <returns>The index of the component</returns>
        public int GetIndexOfComponent(ISimObject simObject)
        {
            // The index is the list position, which comp lists rely on; -1 is returned when the
            // object is absent.
            T component = (T)simObject;
            return this.List.IndexOf(component);
        }
    }
}
