using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    public abstract class SimObjectImportExportCollection<T, TU> : ISimObjectImportExportCollection<TU>, ISimObjectCopyCollection
        where T : ISimObject where TU : ISimObject
    {
        /// <summary>
        /// Make an Xml Element containing an entire collection of objects of the same type.
        /// </summary>
        /// <param name="ns">The namespace.</param>
        /// <param name="owner">owner of the collection. The owner is of type TU.</param>
        /// <param name="element">The element (an Xml Element) to which I add the collection element.</param>
        public void AssembleCollection(XNamespace ns, TU owner, XElement element)
        {
            var collection = this.AccessCollection(owner);    
            ProcessCollection(ns, element, collection);
        }


        /// <summary>
        /// This function uses the collection passed in.
        /// </summary>
        public void ProcessCollection(XNamespace ns, XContainer element, IEnumerable<T> collection)
        {
            // An empty collection adds no element at all, not even an empty wrapper.
            if (!collection.Any()) return;

            // An existing collection element is reused so that several calls append into one
            // container rather than creating duplicates.
            var collectionXmlElement = element.Element(ns + this.XmlCollectionName);
            var isNewCollectionElement = collectionXmlElement == null;

            if (isNewCollectionElement)
            {  collectionXmlElement = new XElement(ns + this.XmlCollectionName); }


            foreach (var item in collection)
            {
                var objectXmlElement = this.AssembleObjectXmlMsg(item, ns);
                // A null result from AssembleObjectXmlMsg skips that item, so the element can hold
                // fewer children than the collection has items.
                if (objectXmlElement != null)
                {
                    // add only the elements that were created for the item
                    collectionXmlElement.Add(objectXmlElement);
                }

            }

            // A new element is attached only after it is filled; one that already existed is
            // already in the tree.
            if (isNewCollectionElement)
            {  ModelImportExportMethods.AddXmlElements(element, collectionXmlElement);}
        }

        public void CopyCollection(IEnumerable<ISimObject> copiedSimObjects, XContainer copiedElement)
        {
            var collection = copiedSimObjects.OfType<T>().ToList();
            // Only items of type T are kept; the cast throws if the container is not an XElement.
            this.ProcessCollection(CopyPaste.ModelCopyPasteMethods.Ns, (XElement)copiedElement, collection);
        }

        #region Abstract
        public abstract IEnumerable<T> AccessCollection(TU owner);

        /// <summary>
        /// Gets the name of the XML collection.
        /// </summary>
        /// <value>The name of the XML collection.</value>
        public abstract string XmlCollectionName { get; }

        public abstract XElement AssembleObjectXmlMsg(T @object, XNamespace ns);
        #endregion
        }
}
