using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using static Ixvoto.Utilities.Logging.LogUtilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Contains the methods for building IBrowse monitors and processing the results for Repository properties.
    /// </summary>
    internal static class BrowseRepositoryAttributes
    {
        /// <summary>
        /// Sets up iBrowse for the library template or adds the slate information to the simulation templates.
        /// </summary>
        /// <param name="simulationTemplates">The simulation templates.</param>
        public static void SetupIBrowseForLibraryTemplate(SimulationTemplates simulationTemplates)
        {
            AssertUtilities.IsNotNull(simulationTemplates);

            // create the Iclient, type a filter, unique id and call browse, send the filter and item type
            const string DataType = "SimulationTemplatesInfo";
            const string AttributeName = "SlateName";
            var monitor = GetIBrowse(AttributeName, DataType);
            simulationTemplates.Monitor = monitor;
            SetupRepositoryMonitor(monitor);
        }

        /// <summary>
        /// Sets up iBrowse for the UOM templates or adds the slate information to the simulation templates.
        /// </summary>
        /// <param name="slate">The UOM slate.</param>
        public static void SetupIBrowseForUOMSlate(IUomSlate slate)
        {
            const string DataType = "UOMSlateInfo";
            const string AttributeName = "SlateName";

            // create the Iclient, type a filter, unique id and call browse, send the filter and item type
            var monitor = GetIBrowse(AttributeName, DataType, slate.Name);

            slate.Monitor = monitor;
            SetupRepositoryMonitor(monitor);
        }

        /// <summary>
        /// Entities on collection changed.
        /// </summary>
        /// <param name="notifyCollectionChangedEventArgs">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private static void EntitiesOnCollectionChanged(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            switch (notifyCollectionChangedEventArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // An Add is measured under its own label, so timings for adds and
                    // replaces are logged separately.
                    using (LogUtilities.DiagCommunication.Measure.Block("Repository", "NotifyCollectionChangedAction.Add"))
                    {
                        AddRepositoryEntities(notifyCollectionChangedEventArgs);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    using (LogUtilities.DiagCommunication.Measure.Block("Repository", "NotifyCollectionChangedAction.Remove"))
                    {
                        foreach (EntityInfo deletedEntity in notifyCollectionChangedEventArgs.OldItems)
                        {
                            DeleteEntity(deletedEntity);
                        }
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    using (LogUtilities.DiagCommunication.Measure.Block("Repository", "NotifyCollectionChangedAction.Replace"))
                    {
                        foreach (EntityInfo editedEntity in notifyCollectionChangedEventArgs.NewItems)
                        {
                            // Every replaced entity is handled as a UOM slate, whatever its item
                            // type.
                            UpdateSlate(editedEntity);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Adds the repository entities.
        /// </summary>
        /// <param name="notifyCollectionChangedEventArgs">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private static void AddRepositoryEntities(NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            foreach (EntityInfo entity in notifyCollectionChangedEventArgs.NewItems)
            {
                // A new parser is made for each entity so that no property values carry over from
                // the previous entity in the batch.
                var parser = new EntityParser();
                parser.Parse(entity);
                var itemType = parser.GetPropertyValue<string>("ItemType");

                // Item types other than these three are ignored without notice.
                switch (itemType)
                {
                    case "SimulationTemplate":
                        AddSimulationTemplates(parser);
                        break;
                    case "UomSlate":
                        CreateOrUpdateSlateToList(parser);
                        break;
                    case "Databank":
                        // The false argument marks this databank as added, while DeleteEntity
                        // passes true for a removal.
                        ServiceProvider.GetService<ILibraryComponentBankRepository>(ServiceProvider.Instance).ProcessEntity(parser, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the IBrowse monitor.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="operandName">Name of the operand.</param>
        /// <returns>IInternalMonitor that has setup the browse monitor's filter involving data type and attribute name</returns>
        public static IInternalMonitor GetIBrowse(string attributeName, string dataType = "", string operandName = "")
        {
            // Every filter matches on all three of the attribute, the data type and the object
            // key, so a default operand of an empty string or an object key of -1 is still part of
            // the match rather than a wildcard.
            var filter = BuildIBrowseFilter(attributeName, operandName, dataType);

            // create the Iclient, type a filter, unique id and call browse, send the filter and item type
            var monitor = new Monitor(ServerFactory.ClientDataAccess.IBrowseClient, filter, Guid.NewGuid());

            return monitor;
        }

        /// <summary>
        /// Setups the repository monitor.
        /// </summary>
        /// <param name="monitor">The monitor.</param>
        public static void SetupRepositoryMonitor(IInternalMonitor monitor)
        {
            // The handler is attached before Start so that entities delivered as soon as the
            // monitor starts are not missed.
            monitor.Entities.CollectionChanged += (_, args) => EntitiesOnCollectionChanged(args);

            monitor.Start("Repository");
            // The session id is formatted with the invariant culture so the string sent to the
            // server does not depend on the client's regional settings.
            monitor.ActivateSession(ServerFactory.ClientDataModel.ClientDataAccess.SessionId.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Builds the IBrowse filter.
        /// </summary>
        /// <param name="attributeName">Name of the attribute.</param>
        /// <param name="operandName">Name of the operand.</param>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="objectId">The object identifier.</param>
        /// <returns>A filter with various expression types such as a string or a long (int64).</returns>
        private static Filter BuildIBrowseFilter(string attributeName, string operandName, string dataType, long objectId = -1)
        {
            // Builds (attribute == operand AND DataType == dataType) AND ObjectKey == objectId.
            var filter = new Filter();
            var slateName = new InequalityExpression
            {
                Attribute = attributeName,
                Operator = Operator.Equals,
                Operand = operandName
            };
            var dataTypeInequality = new InequalityExpression
            {
                Attribute = "DataType",
                Operator = Operator.Equals,
                Operand = dataType
            };
            var objName = new InequalityExpression
            {
                Attribute = "ObjectKey",
                Operator = Operator.Equals,
                Operand = objectId
            };

            var compoundLeft = new CompoundExpression
            {
                Left = slateName,
                Operator = BinaryOperator.And,
                Right = dataTypeInequality
            };

            filter.FilterCriteria = new CompoundExpression
            {
                Left = compoundLeft,
                Operator = BinaryOperator.And,
                Right = objName
            };
            return filter;
        }

        /// <summary>
        /// Updates the slate.
        /// </summary>
        /// <param name="editedEntity">The edited entity.</param>
        private static void UpdateSlate(EntityInfo editedEntity)
        {
            var parser = new EntityParser();
            parser.Parse(editedEntity);
            var slateName = parser.GetPropertyValue<string>("Name");
            var varTypeObject = parser.GetPropertyValue<object>("VariableTypes");
            var description = parser.GetPropertyValue<string>("Description");
            // Only slates owned by "Repository" are updated here, so a slate with the same name
            // but another owner is left alone.
            var existingSlate = ServerFactory.ClientDataModel.SlatesList.FirstOrDefault(x => x.Name == slateName && x.Owner == "Repository");
            if (existingSlate != null)
            {
                if (description != null)
                {
                    // UpdateDescription changes existingSlate, whether or not it is the open slate.
                    UpdateDescription(existingSlate, description);
                }

                UpdateBasis(parser, existingSlate);

                if (varTypeObject != null)
                {
                    // The variable types arrive as a JSON object of string pairs, for example
                    // {"Temperature":"C"}, and replace the slate's whole set.
                    var varTypes = JsonConvert.DeserializeObject<Dictionary<string, string>>(varTypeObject.ToString());
                    UpdateSlateVariableTypes(existingSlate, varTypes);
                }

                // if the slate being edited is not available anymore then set the new slate as default
                ResetOpenSlate(existingSlate);
            }
        }

        /// <summary>
        /// Updates the basis.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="slate">The slate.</param>
        private static void UpdateBasis(EntityParser entityParser, IUomSlate slate)
        {
            const string PBasisDisplayUnitStr = "PBasisDisplayUnit";
            const string PBasisValueStr = "PBasisValue";
            const string AnnualBasisValueStr = "AnnualBasisValue";

            if (entityParser.TryGetPropertyValue(PBasisDisplayUnitStr, out string pBasisDisplayUnit))
            {
                slate.PBasisDisplayUnit = pBasisDisplayUnit;
            }

            if (entityParser.TryGetPropertyValue(PBasisValueStr, out double pBasisValue))
            {
                slate.PBasisValue = pBasisValue;
            }

            if (entityParser.TryGetPropertyValue(AnnualBasisValueStr, out double annualBasisValue))
            {
                slate.AnnualBasisValue = annualBasisValue;
            }

            // Need to update any open simulations that are open on this slate
            foreach (var openSim in ServerFactory.ClientDataModel.OpenSims)
            {
                // Open simulations refer to a slate by its full name, which is the slate name with
                // the prefix "Uom:", so a slate named "SI" matches "Uom:SI".
                if (openSim.CurrentSlateFullName == "Uom:" + slate.Name)
                {
                    openSim.RefreshVariable();
                }
            }
        }

        /// <summary>
        /// Resets the open slate.
        /// </summary>
        /// <param name="existingSlate">The existing slate.</param>
        private static void ResetOpenSlate(IUomSlate existingSlate)
        {
            // check whether the open slate needs to be changed
            if (ServerFactory.ClientDataModel.OpenUomSlate != null && ServerFactory.ClientDataModel.OpenUomSlate.Monitor != null && ServerFactory.ClientDataModel.OpenUomSlate != existingSlate)
            {
                ServerFactory.ClientDataModel.OpenUomSlate.Monitor.Dispose();
                ServerFactory.ClientDataModel.OpenUomSlate.Monitor = null;
            }

            if (ServerFactory.ClientDataModel.OpenUomSlate == existingSlate)
            {
                // When the same slate stays open, the property is raised by hand because assigning
                // the same instance would not signal a change.
                ServerFactory.ClientDataModel.OnPropertyChanged(nameof(ServerFactory.ClientDataModel.OpenUomSlate));
            }
            else
            {
                ServerFactory.ClientDataModel.OpenUomSlate = existingSlate;
            }
        }

        /// <summary>
        /// Updates the description.
        /// </summary>
        /// <param name="existingSlate">The slate.</param>
        /// <param name="description">The description.</param>
        private static void UpdateDescription(IUomSlate existingSlate, string description)
        {
            var oldName = existingSlate.Name;

            // The slate is removed and added again so that the list raises change notifications
            // and observers see the new owner and description.
            ServerFactory.ClientDataModel.SlatesList.Remove(existingSlate);
            existingSlate.Owner = "Repository";
            existingSlate.Description = description;

            ServerFactory.ClientDataModel.SlatesList.Add(existingSlate);
            foreach (Simulation sim in ServerFactory.ClientDataModel.OpenSims)
            {
                // so, if between the points list and the other list, if one of the slate names matches then update
                if (sim.CurrentSlateName == oldName)
                {
                    sim.ChangeSlate(existingSlate.Owner, existingSlate.Name);

                    // also need to activate the new slate if the current simulation is really the sim that is open
                    if (sim.Name == ServerFactory.ClientDataModel.ActiveSimulation.Name)
                    {
                        ServerFactory.ClientDataModel.CurrentSlateName = existingSlate.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the entity.
        /// </summary>
        /// <param name="deletedEntity">The deleted entity.</param>
        private static void DeleteEntity(EntityInfo deletedEntity)
        {
            var parser = new EntityParser();
            parser.Parse(deletedEntity);
            var name = parser.GetPropertyValue<string>("Name");

            // Anything that is not a databank is taken to be a slate and deleted by name.
            if (parser.GetPropertyValue<string>("ItemType") == "Databank")
            {
                ServiceProvider.GetService<ILibraryComponentBankRepository>(ServiceProvider.Instance).ProcessEntity(parser, true);
            }
            else
            {
                ServerFactory.ClientDataModel.DeleteOpenSlate(name);
            }
        }

        /// <summary>
        /// Creates the or update slate to list.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        public static void CreateOrUpdateSlateToList(EntityParser entityParser)
        {
            var slate = CreateSlate(entityParser);
            AddOrUpdateSlate(slate, entityParser);
        }

        /// <summary>
        /// Adds the or updates the slate.
        /// </summary>
        /// <param name="slate">The slate.</param>
        /// <param name="entityParser">The entity parser.</param>
        private static void AddOrUpdateSlate(UomSlate slate, EntityParser entityParser)
        {
            // A slate is identified by both its name and its owner, so slates with the same name
            // under different owners are kept as separate entries.
            var existingSlate = ServerFactory.ClientDataModel.SlatesList.FirstOrDefault(x => x.Name == slate.Name && x.Owner == slate.Owner);
            if (existingSlate == null)
            {
                ServerFactory.ClientDataModel.SlatesList.Add(slate);

                var slateAction = entityParser.GetPropertyValue<string>("SlateAction");
                // Only a slate whose action is "New" gets its own browse monitor, so slates that
                // are only listed do not each open a monitor.
                if (slateAction == "New")
                {
                    SetupIBrowseForUOMSlate(slate);
                }
            }
            else
            {
                // The existing instance is updated in place rather than replaced, so that
                // references already held to it, such as the open slate, stay valid.
                UpdateSlateVariableTypes(existingSlate, slate.VariableTypes);
                UpdateSlateProperties(entityParser, existingSlate);

                // if the slate being edited is not available anymore then set the new slate as default
                ResetOpenSlate(existingSlate);
            }
        }

        /// <summary>
        /// Creates the slate.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>A slate.</returns>
        private static UomSlate CreateSlate(EntityParser entityParser)
        {
            var slate = new UomSlate
            {
                Name = entityParser.GetPropertyValue<string>("Name"),
                Owner = entityParser.GetPropertyValue<string>("Owner") ?? "Repository"
            };

            UpdateSlateProperties(entityParser, slate);
            var varTypeObject = entityParser.GetPropertyValue<object>("VariableTypes");

            if (varTypeObject != null)
            {
                var varTypes = JsonConvert.DeserializeObject<Dictionary<string, string>>(varTypeObject.ToString());
                if (slate != null)
                {
                    UpdateSlateVariableTypes(slate, varTypes);
                }
            }

            return slate;
        }

        /// <summary>
        /// Updates the slate properties.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="slate">The slate.</param>
        private static void UpdateSlateProperties(EntityParser entityParser, IUomSlate slate)
        {
            const string DescriptionStr = "Description";
            const string CategoryStr = "Category";
            const string SlateTypeStr = "SlateType";

            if (entityParser.TryGetPropertyValue(DescriptionStr, out string description))
            {
                slate.Description = description;
            }

            if (entityParser.TryGetPropertyValue(CategoryStr, out string category))
            {
                slate.Category = category;
            }

            if (entityParser.TryGetPropertyValue(SlateTypeStr, out string slateType))
            {
                slate.SlateType = slateType;
            }

            UpdateBasis(entityParser, slate);
        }

        /// <summary>
        /// Updates the slate variable types.
        /// </summary>
        /// <param name="existingSlate">The existing slate.</param>
        /// <param name="varTypes">The variable types.</param>
        private static void UpdateSlateVariableTypes(IUomSlate existingSlate, Dictionary<string, string> varTypes)
        {
            existingSlate.VariableTypes.Clear();
            // Entries with an empty or null unit are dropped, so {"A":"m","B":""} leaves only A.
            foreach (var kvp in varTypes.Where(t => !string.IsNullOrEmpty(t.Value)))
            {
                existingSlate.VariableTypes.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Adds the simulation templates.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        private static void AddSimulationTemplates(EntityParser entityParser)
        {
            var newTemplate = new SimulationTemplate();
            newTemplate.ProcessEntity(entityParser);
            AddLibraries(entityParser, newTemplate);
            // The default template is chosen again after each add, because the preferred template
            // may only just have arrived.
            ServerFactory.ClientDataModel.SimulationTemplates.Add(newTemplate);
            SetDefaultSimulationTemplate();
        }

        /// <summary>
        /// Sets the default simulation template.
        /// </summary>
        private static void SetDefaultSimulationTemplate()
        {
            if (ServerFactory.ClientDataModel.Preferences != null && !string.IsNullOrEmpty(ServerFactory.ClientDataModel.Preferences.DefaultSimulationTemplateName))
            {
                var defaultTemplate = ServerFactory.ClientDataModel.SimulationTemplates.Templates
                    .FirstOrDefault(x => x.Name == ServerFactory.ClientDataModel.Preferences.DefaultSimulationTemplateName);
                ServerFactory.ClientDataModel.DefaultSimulationTemplate = defaultTemplate;
            }
        }

        /// <summary>
        /// Adds the libraries.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="template">The template.</param>
        private static void AddLibraries(EntityParser entityParser, SimulationTemplate template)
        {
            var libraries = entityParser.GetRawPropertyValue<JArray>("Libraries");
            // The list is always replaced, so a template with no libraries ends up with an empty
            // list rather than null.
            template.Libraries = new List<string>();
            if (libraries != null && libraries.HasValues)
            {
                foreach (var library in libraries.Values<string>())
                {
                    template.Libraries.Add(library);
                }
            }
        }
    }
}
