/*
 * Keeps slate objects in the client model in step with browse entities. Entity additions and
 * replacements from a slate monitor are parsed and applied to that slate: the basis, the
 * VariableTypes map and, for replacements, the description. After each one, the client data
 * model's open slate is set to that slate, or a change notification is raised if that slate is
 * already open. Add, update and remove of slate entities under a simulation go to the shared slate
 * helpers.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Collections.Specialized;
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Logging;
    using static Ixvoto.Utilities.Logging.LogUtilities;
    using Filter = IDataAndIBrowse.Wrapper.Browsing.Filter;
    using ASB = IDataAndIBrowse.NuGet.ASB;
    using IDataAndIBrowse.Wrapper.Browsing;
    using IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using Ixvoto.Utilities.DependencyContainer;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    internal class BrowseSlatesAttributes : IBrowseSlatesAttributes
    {
        public void EntitiesCollectionChanged(IBrowseMonitors monitorType, IUomSlate slate, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Replace do anything; any other action, including Remove and Reset, is
            // ignored.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // The measurement wraps the whole batch, so one timing is recorded per
                    // notification, labelled with the slate name and the action.
                    using (LogUtilities.DiagCommunication.Measure.Block(slate.Name, nameof(NotifyCollectionChangedAction.Add)))
                    {

                        // Each NewItems element is cast to EntityInfo; an element of another type
                        // throws InvalidCastException.
                        foreach (ASB.Consumers.Browse.V3.Contracts.EntityInfo addedEntity in e.NewItems)
                        {
                            AddSlateVariableTypes(slate, addedEntity);
                        }

                        // Breaking out of the using block disposes the measurement before the
                        // switch ends.
                        break;
                    }

                case NotifyCollectionChangedAction.Replace:
                    using (LogUtilities.DiagCommunication.Measure.Block(slate.Name, nameof(NotifyCollectionChangedAction.Replace)))
                    {
                        // Replacements go through UpdateSimulationSlate, which applies Description
                        // in addition to what additions apply.
                        foreach (ASB.Consumers.Browse.V3.Contracts.EntityInfo addedEntity in e.NewItems)
                        {
                            UpdateSimulationSlate(slate, addedEntity);
                        }

                        break;
                    }

            }
        }

        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            BrowseCommonSlatesMethods.AddOrUpdateObject(parent, entityParser);
        }

        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            BrowseCommonSlatesMethods.AddOrUpdateObject(parent, entityParser);
        }

        public void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
            BrowseCommonSlatesMethods.RemoveObject(simulation, entityParser);
        }

        private static void ProcessUpdateForSlates(IUomSlate slate, EntityParser entityParser)
        {
            // A null slate makes the whole update a no-op, including the open-slate reset.
            if (slate != null)
            {
                BrowseCommonSlatesMethods.UpdateBasis(slate, entityParser);
                // Stays null when the entity has no VariableTypes, so UpdateSlate leaves the
                // existing map untouched instead of clearing it.
                Dictionary<string, string> variableTypes = null;
                if (entityParser.TryGetPropertyValue("VariableTypes", out object variableTypeJson))
                {
                    variableTypes = GetVariableTypeFromJson(variableTypeJson);
                }

                UpdateSlate(slate, variableTypes);
            }
        }

        /// <summary>
        /// Depends on the value's ToString producing JSON text for an object of string values; any
        /// other text makes JsonConvert throw.
        /// </summary>
        private static Dictionary<string, string> GetVariableTypeFromJson(object json) => JsonConvert.DeserializeObject<Dictionary<string, string>>(json.ToString());

        private static void UpdateSlate(IUomSlate slate, Dictionary<string, string> variableTypes)
        {
            if (variableTypes != null)
            {
                // The whole map is replaced, and entries with a null or empty type are dropped:
                // {"a":"x","b":""} leaves only a.
                slate.VariableTypes.Clear();
                foreach (var item in variableTypes.Where(t => !string.IsNullOrEmpty(t.Value)))
                {
                    slate.VariableTypes.Add(item.Key, item.Value);
                }
            }

            // Runs even when no VariableTypes arrived, so OpenUomSlate listeners hear about every
            // processed update, basis-only ones included.
            ResetOpenSlate(slate);
        }

        private static void ResetOpenSlate(IUomSlate slate)
        {
            // When this slate is already open, PropertyChanged for OpenUomSlate is raised directly
            // instead of assigning it again; otherwise the assignment makes the updated slate the
            // open one.
            if (ReferenceEquals(ServerFactory.ClientDataModel.OpenUomSlate, slate))
            {
                ServerFactory.ClientDataModel.OnPropertyChanged(nameof(ServerFactory.ClientDataModel.OpenUomSlate));
            }
            else
            {
                ServerFactory.ClientDataModel.OpenUomSlate = slate;
            }
        }

        internal static void AddSlateVariableTypes(IUomSlate slate, ASB.Consumers.Browse.V3.Contracts.EntityInfo addedEntity)
        {
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(addedEntity);
            ProcessUpdateForSlates(slate, entityParser);
        }

        internal static void UpdateSimulationSlate(IUomSlate slate, ASB.Consumers.Browse.V3.Contracts.EntityInfo addedEntity)
        {
            EntityParser entityParser = new EntityParser();
            entityParser.Parse(addedEntity);
            // Description is applied only when GetPropertyValue returns non-null, so an update
            // without it keeps the current description, while an empty string still overwrites it.
            if (entityParser.GetPropertyValue<string>("Description") != null)
            {
                UpdateSlateDescription(slate, entityParser);
            }
            ProcessUpdateForSlates(slate, entityParser);
        }

        private static void UpdateSlateDescription(IUomSlate updatedSlate, EntityParser entityParser)
        {
            string slateDescription = entityParser.GetPropertyValue<string>("Description");
            updatedSlate.Description = slateDescription;
        }
    }
}
