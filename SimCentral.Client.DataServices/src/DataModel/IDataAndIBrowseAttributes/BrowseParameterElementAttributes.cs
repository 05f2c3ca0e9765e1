/*
 * Keeps a parameter's element children in step with a monitored browse entity collection.
 * SetupMonitor builds an entity tree monitor for the parameter, subscribes to its collection
 * changes and starts it. Each change is routed by action to add, remove or replace handling, and
 * afterwards the queue length for that parameter and monitor type is reset, even if handling
 * throws. Added entities are parsed into name-keyed parsers, merged into the parameter's
 * comma-joined component list and turned into elements with their properties set. Removed entities
 * drop the matching element and its name, and replaced entities are re-parsed into the existing
 * element.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    internal class BrowseParameterElementAttributes : IBrowseParameterElementAttributes
    {
        /// <inheritdoc />
        public void EntitiesCollectionChanged(IBrowseMonitors monitorType, IParameter parameter, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The reset sits in finally so it runs even when the cast or a handler throws.
            try
            {
                // The monitored parameter must implement IInternalParameter; otherwise the cast
                // throws InvalidCastException, and the reset still runs.
                PerformParameterAction((IInternalParameter)parameter, notifyCollectionChangedEventArgs);
            }
            finally
            {
                BrowseItemAttributes.BrowseItemQueueManager.ResetMessageQueueLength(parameter, notifyCollectionChangedEventArgs, monitorType);
            }
        }

        private static void PerformParameterAction(IInternalParameter parameter, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Reset and any other action fall through to the default case and do nothing, so
            // existing elements are left as they are.
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    using (LogUtilities.DiagCommunication.Measure.Block(parameter.Name, $"{nameof(NotifyCollectionChangedAction)}.{nameof(NotifyCollectionChangedAction.Add)}"))
                    {
                        AddParameterElement(parameter, notifyCollectionChangedEventArgs);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Only removal holds the shared BrowseItemAttributes.SyncRoot lock; adds and
                    // replacements run without it.
                    lock (BrowseItemAttributes.SyncRoot)
                    {
                        using (LogUtilities.DiagCommunication.Measure.Block(parameter.Name, $"{nameof(NotifyCollectionChangedAction)}.{nameof(NotifyCollectionChangedAction.Remove)}"))
                        {
                            RemoveParameterElement(parameter, notifyCollectionChangedEventArgs);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    using (LogUtilities.DiagCommunication.Measure.Block(parameter.Name, $"{nameof(NotifyCollectionChangedAction)}.{nameof(NotifyCollectionChangedAction.Replace)}"))
                    {
                        UpdateParameterElement(parameter, notifyCollectionChangedEventArgs);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                default:
                    break;
            }
        }

        /// <summary>
        /// Parses the entity afresh and returns its "Name" property. Add and remove skip names that
        /// are null, empty or whitespace.
        /// </summary>
        internal static string GetMatchedElement(EntityInfo varElementEntityInfo)
        {
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(varElementEntityInfo);
            return entityParser.GetPropertyValue<string>("Name");
        }

        /// <summary>
        /// Set children(Parameter Element) to the given object (Parameter)
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="notifyCollectionChangedEventArgs"></param>
        internal static void AddParameterElement(IInternalParameter parameter, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Keyed by element name, so a duplicate name within one notification makes
            // Dictionary.Add throw ArgumentException. Nothing from that notification is then
            // applied, though the queue reset still runs.
            Dictionary<string, EntityParser> components = new Dictionary<string, EntityParser>();

            foreach (EntityInfo element in notifyCollectionChangedEventArgs.NewItems)
            {
                string elementName = GetMatchedElement(element);
                if (string.IsNullOrWhiteSpace(elementName))
                {
                    continue;
                }

                // A second parser is built for the stored value, so each added entity is parsed
                // twice: once for its name and once for its properties.
                EntityParser entityParser = new EntityParser();
                entityParser.Parse(element);
                components.Add(elementName, entityParser);
            }

            CreateElements(parameter, components);
        }

        private static void CreateElements(IInternalParameter parameter, Dictionary<string, EntityParser> components)
        {
            // New names come first, then the existing components not already among the new names,
            // e.g. new "A" with existing "A,B" gives "A,B".
            List<string> lst = new List<string>(components.Keys);
            lst.AddRange(parameter.GetComponents.Where(c => !components.ContainsKey(c)));
            parameter.CompList = string.Join(",", lst);

            // An element is created only for a name that has none yet, and then its properties are
            // set from the parser. An element that already existed is updated in place rather than
            // duplicated.
            foreach (KeyValuePair<string, EntityParser> compName in components)
            {
                AddElement(parameter, compName);
                // This property lookup ignores case, whereas AddElement's existence check compares
                // names exactly.
                SetParameterElementProperties(parameter, compName);
            }
        }

        /// <summary>
        /// Remove children(Parameter Element) from the given object (Parameter)
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="notifyCollectionChangedEventArgs"></param>
        internal static void RemoveParameterElement(IInternalParameter parameter, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Each removal trims this list, and the result is then joined back into CompList.
            List<string> components = parameter.GetComponents;
            foreach (EntityInfo element in notifyCollectionChangedEventArgs.OldItems)
            {
                RemoveParameterElement(parameter, element, components);
            }

            // When Sim is null the elements are still removed, but CompList is not rewritten.
            if (parameter.Sim == null)
            {
                return;
            }

            parameter.CompList = string.Join(",", components);
        }

        private static void RemoveParameterElement(IInternalParameter parameter, EntityInfo varElementEntityInfo, List<string> components)
        {
            string elementName = GetMatchedElement(varElementEntityInfo);
            if (string.IsNullOrWhiteSpace(elementName))
            {
                return;
            }

            // Takes the first element whose name matches exactly. If none matches, the overload
            // below returns at once, so a name leaves the component list only when its element was
            // found.
            IParameterElement paramElement = parameter.ParameterElements.FirstOrDefault(item => item.Name == elementName);
            RemoveParameterElement(parameter, components, (ParameterElement)paramElement, elementName);
        }

        private static void RemoveParameterElement(IInternalParameter parameter, List<string> components, ParameterElement paramElement, string elementName)
        {
            if (paramElement == null)
            {
                return;
            }

            parameter.ParameterElements.Remove(paramElement);
            components.Remove(elementName);
        }

        private static void AddElement(IParameter parameter, KeyValuePair<string, EntityParser> compName)
        {
            // Skips creation when any element already has this exact name, so a repeated add does
            // not duplicate it.
            bool notExistingElement = parameter.ParameterElements.All(e => e.Name != compName.Key);
            if (notExistingElement)
            {
                // Only SequenceId and ObjectKey are read here; value, user flag and enum values
                // are filled in afterwards by SetParameterElementProperties.
                int sequenceId = compName.Value.GetPropertyValue<int>(nameof(IParameterElement.SequenceId));
                long objectKey = compName.Value.GetPropertyValue<long>("ObjectKey");
                ParameterElement paramElement = new ParameterElement(parameter, sequenceId, compName.Key)
                {
                    ObjectKey = objectKey
                };

                parameter.ParameterElements.Add(paramElement);
            }
        }

        /// <summary>
        /// sets the values for all parameter element with given entity parser.
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="parameterData"></param>
        internal static void SetParameterElementProperties(IInternalParameter parameter, KeyValuePair<string, EntityParser> parameterData)
        {
            string name = parameterData.Key;

            // get parameter element from the parameter using name property
            IParameterElement paramElement = parameter.ParameterElements.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            // With no matching element, nothing is set.
            if (paramElement == null)
            {
                return;
            }

            // ObjectKey is written again even for an element just created by AddElement. The
            // parent's ServerParameterEnumValues are copied onto the element.
            paramElement.ObjectKey = parameterData.Value.GetPropertyValue<long>("ObjectKey");
            paramElement.SetInternalValue(parameterData.Value.GetPropertyValue<object>("Value"));
            paramElement.IsSetByUser = parameterData.Value.GetPropertyValue<bool>("IsSetByUser");
            paramElement.ServerParameterEnumValues = parameter.ServerParameterEnumValues;
        }

        private static void UpdateParameterElement(IParameter parameter, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // new value assignment happens here
            foreach (EntityInfo element in notifyCollectionChangedEventArgs.NewItems)
            {
                string elementName = GetMatchedElement(element);
                // Matches names exactly, unlike the case-insensitive lookup used when setting
                // properties after an add.
                IParameterElement paramElement = parameter.ParameterElements.FirstOrDefault(item => item.Name == elementName);
                // An unmatched name is skipped, and later items in the same notification are
                // still updated.
                if (paramElement == null)
                {
                    continue;
                }

                // Unlike add, a replacement hands the whole parsed entity to the element's
                // ProcessEntity instead of setting individual properties here.
                UpdateParameterElementProperty((ParameterElement)paramElement, element);
            }
        }

        /// <summary>
        /// update value, SIM attribute for a <see cref="IParameterElement"/> with the value from a <see cref="EntityInfo"/> instance.
        /// </summary>
        /// <param name="paramElement"></param>
        /// <param name="parameterData"></param>
        internal static void UpdateParameterElementProperty(ParameterElement paramElement, EntityInfo parameterData)
        {
            // A fresh parser is used for each replaced entity.
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(parameterData);
            paramElement.ProcessEntity(entityParser);
        }

        public void SetupMonitor(IParameter parameter, IBrowseMonitors type)
        {
            // The monitor is keyed by the parameter's ObjectId and uses the shared browse client
            // from ServerFactory.ClientDataAccess.
            var entityTree = BrowseItemAttributes.SetupIBrowseMonitor(parameter, ServerFactory.ClientDataAccess.IBrowseClient, type, parameter.ObjectId);
            // The handler captures the monitor type and parameter so each change is routed back
            // with them. It is attached before Start, so it is in place for any changes the tree
            // reports once started.
            entityTree.Entities.CollectionChanged += (_, args) => EntitiesCollectionChanged(type, parameter, args);
            entityTree.Start(parameter.Name, null);
        }

        /// <summary>
        /// Nothing is released here; the handler attached in SetupMonitor stays attached.
        /// </summary>
        public void UnregisterMonitor(IParameter parentObject, IBrowseMonitors type)
        {
            // does not have any behavior like non-Collection monitor as we are not creating any individual monitor/monitor for each item
        }
    }
}
