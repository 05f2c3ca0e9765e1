/*
 * Builds and maintains model parameters from browse entities. Each operation first finds the
 * owning model, port or connector from the entity's OwnerObjectKey under the given parent, and
 * leaves parameters alone when that lookup fails. Adding creates a parameter with every server
 * property read at once, or, for a name already present, applies the entity only when its Revision
 * is newer than the stored ItemId. The update event and that newer-revision path share
 * UpdateParameter, which changes only the properties the entity carries. Removal checks for the
 * parameter by ObjectKey and then removes it by name.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.ComponentModel.Composition;

    using Ixvoto.Utilities.Logging;

    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    [BrowseTypeAttributes("Parameter", typeof(IBrowseTypeAttributes<IModel>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class BrowseParameterAttributes : IBrowseParameterAttributes, IBrowseTypeAttributes<IModel>
    {
        public void AddObject(IModel parentModel, EntityParser entityParser)
        {
            string name = entityParser.GetPropertyValue<string>("Name");
            // Entities without a name are ignored, because the parameter is looked up and created
            // by name below.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            long ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");

            // If the owner ID is for Simulation we can resolve to parent object.
            // Otherwise we need to search through submodels for the ownerID.
            IModel targetModel = BrowseItemAttributes.FindModelOrPortOrConnector(parentModel, ownerObjectKey);

            if (targetModel != null)
            {
                // The owner is resolved first, and the lookup and any add use that resolved model.
                targetModel = targetModel.Resolve();
                IParameter parameter = targetModel.Parameters.GetSimObject(name);

                if (parameter == null)
                {
                    parameter = CreateParameter(entityParser, name, targetModel);
                    targetModel.Parameters.Add(parameter);
                }
                else
                {
                    // Revision is stored as ItemId, and an entity is applied only when its
                    // revision is higher: with 5 stored, revisions 4 and 5 are skipped and 6 is
                    // applied.
                    int itemId = entityParser.GetPropertyValue<int>("Revision");
                    if (itemId > parameter.ItemId)
                    {
                        parameter.ItemId = itemId;
                        UpdateParameter(parameter, entityParser);
                    }
                }

                // Runs for new, updated and skipped parameters alike, copying the loading flag of
                // the parameter's simulation.
                parameter.IsLoading = parameter.Sim.IsLoading;
            }
        }

        public void UpdateObject(IModel parent, EntityParser entityParser)
        {
            long ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            // Unlike AddObject and RemoveObject, the owner is not resolved here, and the parameter
            // is found by ObjectKey rather than by name; a null result is ignored by
            // UpdateParameter.
            IModel targetModel = BrowseItemAttributes.FindModelOrPortOrConnector(parent, ownerObjectKey);
            if (targetModel != null)            
            {
                long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
                UpdateParameter(targetModel.GetParameter(objectKey), entityParser);
            }
            else
            {
                // Only a missing owner is logged; a missing parameter on a found owner passes
                // silently.
                LogUtilities.WriteLine("Parameter owner {0} is not found in simulation {1}", parent.Name, parent.SimName);
            }
        }

        private static IParameter CreateParameter(EntityParser entityParser, string itemName, IModel model)
        {
            // Every property is read unconditionally, unlike the optional reads in
            // UpdateParameter. Display units come from ServerDisplayUnits here but from Units on
            // update, and ItemId starts at the entity's Revision so AddObject can compare later
            // revisions against it.
            return new Parameter(model, itemName)
                {
                    ObjectId = entityParser.GetPropertyValue<long>("ObjectKey"),
                    IsScalar = entityParser.GetPropertyValue<bool>("IsScalar"),
                    SequenceId = entityParser.GetPropertyValue<int>("SequenceId"),
                    ItemId = entityParser.GetPropertyValue<int>("Revision"),
                    IsParameterReadOnly = entityParser.GetPropertyValue<bool>("IsParameterReadOnly"),
                    BadgeColor = entityParser.GetPropertyValue<BadgeColor>("BadgeColor"),
                    AllowUomEdit = entityParser.GetPropertyValue<bool>("AllowUomEdit"),
                    ServerParameterType = entityParser.GetPropertyValue<string>("ServerParameterType"),
                    IsChangeRequired = entityParser.GetPropertyValue<bool>("IsChangeRequired"),
                    DisplayUnits = entityParser.GetPropertyValue<string>("ServerDisplayUnits"),
                    InternalUnit = entityParser.GetPropertyValue<string>("InternalUnit"),
                    ServerParameterEnumValues = entityParser.GetPropertyValue<string>("ServerParameterEnumValues"),
                    ServerParameterDataTypes = entityParser.GetPropertyValue<string>("ServerParameterDataTypes"),
                    IsParameterEnumerationType = entityParser.GetPropertyValue<bool>("IsParameterEnumerationType"),
                    IsSetByUser = entityParser.GetPropertyValue<bool>("IsSetByUser"),
                    IsFavorite = entityParser.GetPropertyValue<bool>("IsFavorite"),
                    Description = entityParser.GetPropertyValue<string>("Description"),
                    DefaultValue = entityParser.GetPropertyValue<object>("DefaultValue"),
                    ServerDefaultMaxValue = entityParser.GetPropertyValue<object>("DefaultMaxValue"),
                    ServerDefaultMinValue = entityParser.GetPropertyValue<object>("DefaultMinValue"),
                    IsFavoriteOverridden = entityParser.GetPropertyValue<bool>("IsFavoriteOverridden"),
                    DefaultUnit = entityParser.GetPropertyValue<string>("DefaultUnit"),
                    Dimension = entityParser.GetPropertyValue<string>("Dimension"),
                    DimensionChoices = entityParser.GetPropertyValue<string>("DimensionChoices"),
                    IsUomSetByUser = entityParser.GetPropertyValue<bool>("IsUomSetByUser"),
                    InvariantType = entityParser.GetPropertyValue<InvariantType>("InvariantType"),
                    Group = entityParser.GetPropertyValue<string>("Group"),
                    IsTrackingGlobal = entityParser.GetPropertyValue<bool>("IsTrackingGlobal"),
                    IsTrackingGlobalOff = entityParser.GetPropertyValue<bool>("IsTrackingGlobalOff")
                };
        }

        /// <summary>
        /// Null is ignored, so callers may pass a lookup result without checking it first.
        /// </summary>
        internal static void UpdateParameter(IParameter parameter, EntityParser entityParser)
        {
            if (parameter == null)
            {
                return;
            }

            // The parameter processes the whole entity first; the specific fields below are
            // applied afterwards, so their values win wherever both set the same property.
            parameter.ProcessEntity(entityParser);

            BrowseItemAttributes.UpdateName(parameter, entityParser);

            UpdateParameterStrings(parameter, entityParser);

            int sequenceID;
            // Each field here and in the helpers is written only when the entity carries it, so a
            // partial entity leaves all other values as they were.
            if (entityParser.TryGetPropertyValue("SequenceId", out sequenceID))
            {
                parameter.SequenceId = sequenceID;
            }

            UpdateParameterObject(parameter, entityParser);
        }

        private static void UpdateParameterObject(IParameter parameter, EntityParser entityParser)
        {
            // Default, minimum and maximum values are read as object and stored without
            // conversion.
            object defaultValue;
            if (entityParser.TryGetPropertyValue("DefaultValue", out defaultValue))
            {
                parameter.DefaultValue = defaultValue;
            }

            object defaultMin;
            if (entityParser.TryGetPropertyValue("DefaultMinValue", out defaultMin))
            {
                parameter.ServerDefaultMinValue = defaultMin;
            }

            object defaultMax;
            if (entityParser.TryGetPropertyValue("DefaultMaxValue", out defaultMax))
            {
                parameter.ServerDefaultMaxValue = defaultMax;
            }
        }

        private static void UpdateParameterStrings(IParameter parameter, EntityParser entityParser)
        {
            string displayUnits;
            if (entityParser.TryGetPropertyValue("Units", out displayUnits))
            {
                parameter.DisplayUnits = displayUnits;
            }

            string description;
            if (entityParser.TryGetPropertyValue("Description", out description))
            {
                parameter.Description = description;
            }

            string dimension;
            if (entityParser.TryGetPropertyValue("Dimension", out dimension))
            {
                parameter.Dimension = dimension;
            }

            string group;
            if (entityParser.TryGetPropertyValue("Group", out group))
            {
                ((Parameter)parameter).Group = group;
            }

            InvariantType invariantType;
            if (entityParser.TryGetPropertyValue("InvariantType", out invariantType))
            {
                parameter.InvariantType = invariantType;
            }
        }

        public void RemoveObject(IModel parentModel, EntityParser entityParser)
        {
            long ownerObjectKey = entityParser.GetPropertyValue<long>("OwnerObjectKey");
            IModel targetModel = BrowseItemAttributes.FindModelOrPortOrConnector(parentModel, ownerObjectKey);
            if (targetModel != null)
            {
                // Existence is checked by ObjectKey on the resolved model, but removal goes by the
                // entity's Name, and the last argument tells RemoveSimObject whether the
                // unresolved owner is a connector.
                long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
                IModel resolvedModel = targetModel.Resolve();
                if (resolvedModel.Parameters.GetSimObject(objectKey) != null)
                {
                    string modelName = entityParser.GetPropertyValue<string>("Name");
                    BrowseItemAttributes.RemoveSimObject(resolvedModel.Parameters, modelName, targetModel.Implementation == "Connector");
                }
            }
        }
    }
}
