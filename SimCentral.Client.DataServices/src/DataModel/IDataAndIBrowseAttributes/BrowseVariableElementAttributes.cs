/*
 * Maintains a variable's elements from browse monitor notifications. SetupMonitor starts a monitor
 * for a variable and routes every change in its entity collection to EntitiesCollectionChanged.
 * That handler dispatches adds, removes and replaces and then resets the queue length for the
 * variable, even when the action throws. Adds create missing elements and refresh existing ones,
 * replaces only refresh existing ones, and removes drop elements and rewrite the comma-separated
 * CompList. UnsubscribeAndRemoveVariableElement removes each element and, unless the owner is a
 * connector, clears monitoring subscriptions, then returns the simulation for the caller's own
 * cleanup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using Ixvoto.Utilities;

using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.Helpers;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal class BrowseVariableElementAttributes : IBrowseVariableElementAttributes
    {
        #region Public methods

        public void SetupMonitor(IVariable variable, IBrowseMonitors dataType)
        {
            // The handler is attached before Start, so entities the monitor publishes once it
            // starts reach EntitiesCollectionChanged.
            var browseMonitor = BrowseItemAttributes.SetupIBrowseMonitor(variable, ServerFactory.ClientDataAccess.IBrowseClient, dataType, variable.ObjectId);


            //Whenever new items have been added to the monitor, the following code is executed.
            browseMonitor.Entities.CollectionChanged += (_, args) => EntitiesCollectionChanged(dataType, variable, args);

            //Start the subscription to the monitor.
            browseMonitor.Start(variable.Name, null);
        }

        public void UnregisterMonitor(IVariable parentObject, IBrowseMonitors type)
        {
        }

        /// <summary>
        /// When no element name is given, it is derived from the entity's Name. The match is
        /// case-insensitive, and a name that matches no element changes nothing.
        /// </summary>
        public static void SetVariableElementProperties(IVariable variable, EntityParser variableData, string elementName)
        {
            if (string.IsNullOrEmpty(elementName))
            {
                var variableName = variableData.GetPropertyValue<string>("Name");
                elementName = BrowseCommonMethods.GetElementName(variableName);
            }
            var varElement = variable.VariableElements.FirstOrDefault(item => item.Name.Equals(elementName, StringComparison.OrdinalIgnoreCase));
            if (varElement == null)
            {
                return;
            }

            //perform property setting here:
            SetVariableElementProperties(varElement, variableData);
        }

        /// <summary>
        /// ObjectKey is set first, and ProcessEntity then applies the remaining properties.
        /// </summary>
        public static void SetVariableElementProperties(IVariableElement varElement, EntityParser variableData)
        {
            varElement.ObjectKey = variableData.GetPropertyValue<long>("ObjectKey");
            varElement.ProcessEntity(variableData);
        }

        /// <summary>
        /// Whenever new items have been added to the monitor, update the view model accordingly.
        /// </summary>
        /// <param name="notifyCollectionChangedEventArgs">The notify collection changed event args.</param>
        public void EntitiesCollectionChanged(IBrowseMonitors type, IVariable variable, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            try
            {
                PerformVariableAction((IInternalVariable)variable, notifyCollectionChangedEventArgs);
            }
            finally
            {
                BrowseItemAttributes.BrowseItemQueueManager.ResetMessageQueueLength(variable, notifyCollectionChangedEventArgs, type);
            }
        }

        /// <summary>
        /// Move and Reset notifications change no elements, but the lock status update below still
        /// runs for them.
        /// </summary>
        private static void PerformVariableAction(IInternalVariable variable, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    using(LogUtilities.DiagCommunication.Measure.Block(variable.Name, "NotifyCollectionChangedAction.Add"))
                        AddVariableElement(variable, notifyCollectionChangedEventArgs);
                    break;

                //remove VE without property connection
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    //Check if user interaction is in progress
                    lock (BrowseItemAttributes.SyncRoot)
                    {
                        // Only removals run under SyncRoot; adds and replaces are not locked here.
                        using (LogUtilities.DiagCommunication.Measure.Block(variable.Name, "NotifyCollectionChangedAction.Remove"))
                            RemoveVariableElement(variable, notifyCollectionChangedEventArgs);
                    }
                    break;

                //update property connection
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    using (LogUtilities.DiagCommunication.Measure.Block(variable.Name, "NotifyCollectionChangedAction.Replace"))
                        UpdateVariableElement(variable, notifyCollectionChangedEventArgs);
                    break;
            }
            // Assume the structure has changed => sort variable elements
            variable.UpdateAllVariableElementsLockStatus();
        }

        /// <summary>
        /// Example: new keys H2O and CO2 with existing components CO2 and N2 give CompList
        /// "H2O,CO2,N2". The CO2 element is refreshed and only H2O is created. Distinct compares
        /// case-sensitively.
        /// </summary>
        private static void CreateElements(IVariable variable, Dictionary<string, EntityParser> components)
        {
            // CompList is taken before anything is added. It combines the new names with the
            // existing components, and each name appears only once.
            variable.CompList = string.Join(",", components.Keys.Concat(variable.GetComponents).Distinct());

            List<VariableElement> addedComponents = new List<VariableElement>();
            // ToDictionary uses the default string comparer, so names match exactly. Two existing
            // elements with the same name would make it throw.
            var compDict = variable.VariableElements.ToDictionary(a => a.Name);

            foreach (var pair in components)
            {
                VariableElement element;
                if (!compDict.TryGetValue(pair.Key, out element))
                {
                    // A new element gets its SequenceId from the entity. Properties are then
                    // applied to new and existing elements alike, and new ones are appended in a
                    // single AddRange.
                    element = new VariableElement(variable, pair.Value.GetPropertyValue<int>("SequenceId"), pair.Key);
                    addedComponents.Add(element);
                }
                SetVariableElementProperties(element, pair.Value);
            }

            if (addedComponents.Count > 0)
            {
                variable.VariableElements.AddRange(addedComponents);
            }
        }

        /// <summary>
        /// Entities whose element name is empty or matches no existing element are skipped. Nothing
        /// is created here.
        /// </summary>
        internal static void UpdateVariableElement(IVariable variable, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Just update any existing VE that is of interest;
            var compDict = variable.VariableElements.ToDictionary(a => a.Name);

            foreach (EntityInfo entity in notifyCollectionChangedEventArgs.NewItems)
            {
                var entityPropertyInfo = new EntityParser();
                entityPropertyInfo.Parse(entity);

                var elementName = BrowseCommonMethods.GetElementName(entityPropertyInfo.GetPropertyValue<string>("Name"));
                if(!string.IsNullOrEmpty(elementName))
                {
                    VariableElement varElement;
                    if (compDict.TryGetValue(elementName, out varElement))
                    {
                        UpdateVariableElementProperty(varElement, entityPropertyInfo);
                    }
                }
            }
        }

        internal static void UpdateVariableElementProperty(VariableElement varElement, EntityParser entityParser)
        {
            varElement.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Empty element names are skipped. A name with no matching element leaves both the
        /// elements and the component list unchanged.
        /// </summary>
        private static void RemoveVariableElement(IVariable variable, EntityInfo varElementEntityInfo, List<string> components)
        {
            var entityParser = new EntityParser();
            entityParser.Parse(varElementEntityInfo);


            string name = entityParser.GetPropertyValue<string>("Name");
            string elementName = BrowseCommonMethods.GetElementName(name);
            if (string.IsNullOrEmpty(elementName))
            {
                return;
            }
            var varElement = variable.VariableElements.FirstOrDefault(item => item.Name == elementName);
            RemoveVariableElement(variable, components, varElement, elementName);
        }

        /// <summary>
        /// The component list is read once, trimmed as each old entity is removed, and then written
        /// back as CompList. Example: components A, B and C with B removed give "A,C". When the
        /// variable has no simulation, the list is not written back.
        /// </summary>
        internal static void RemoveVariableElement(IVariable variable, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            var components = variable.GetComponents;

            foreach (EntityInfo entity in notifyCollectionChangedEventArgs.OldItems)
            {
                RemoveVariableElement(variable, entity, components);
            }
            if (variable.Sim == null)
            {
                return;
            }
            variable.CompList = string.Join(",", components);
        }

        private static void RemoveVariableElement(IVariable variable, List<string> components, VariableElement varElement, string elementName)
        {
            if (varElement == null)
            {
                return;
            }

            variable.VariableElements.Remove(varElement);
            components.Remove(elementName);

            varElement.CleanReferences();
        }

        internal static void AddVariableElement(IVariable variable, System.Collections.Specialized.NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Dictionary.Add throws if two new entities in one notification derive the same
            // element name. Entities with an empty element name are left out.
            var components = new Dictionary<string, EntityParser>();// Used in case a model is downloaded...
            foreach (EntityInfo entity in notifyCollectionChangedEventArgs.NewItems)
            {
                var entityPropertyInfo = new EntityParser();
                entityPropertyInfo.Parse(entity);

                string elementName = BrowseCommonMethods.GetElementName(entityPropertyInfo.GetPropertyValue<string>("Name"));
                if (!string.IsNullOrEmpty(elementName))
                {
                    components.Add(elementName, entityPropertyInfo);
                }
            }
            CreateElements(variable, components);
        }

        /// <summary>
        /// Cleans the references.
        /// </summary>
        /// <param name="variable">The variable.</param>
        public static ISimulation UnsubscribeAndRemoveVariableElement(IVariable variable, bool isOwnerPortConnector)
        {
            // The simulation is read before any element is removed, and that value is returned for
            // the caller's simulation-wide cleanup.
            var sim = variable.Sim;

            // Elements are removed from last to first, and each one has its references cleaned.
            foreach (var varElement in variable.VariableElements.Reverse())
            {
                RemoveVariableElement(variable, varElement);
            }

            // Possibly get rid of the browse monitor...
            if ((!isOwnerPortConnector))
            {
                variable.Monitoring.ClearAllSubscription(variable.Sim);
            }
            return sim;
        }

        private static void RemoveVariableElement(IVariable variable, VariableElement varElement)
        {
            if (varElement != null)
            {
                variable.VariableElements.Remove(varElement);
                varElement.CleanReferences();
            }
        }
        #endregion
    }
}
