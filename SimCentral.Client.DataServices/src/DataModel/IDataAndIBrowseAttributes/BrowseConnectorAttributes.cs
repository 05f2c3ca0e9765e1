/*
 * Keeps a model's connectors in step with browse entities as they are added, updated and removed.
 * AddObject turns an entity whose ObjectKey is already in the model into an update. Otherwise it
 * builds a new connector and caches it. The connector is a plain ConnectorInstance, or a
 * ConnectionModel wrapping its own model when the entity carries "UsingModelReference". CommitAdd
 * later puts the cached connectors into the model in one range, so a batch is a run of AddObject
 * calls followed by one CommitAdd. Updates and removals act on the model's collection at once and
 * raise AllConnectorsInSimulation on the simulation.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Extensions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
	[BrowseTypeAttributes("Connector", typeof(IBrowseTypeAttributes<IModel>))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class BrowseConnectorAttributes : IBrowseConnectorAttributes, IBrowseTypeRangeAttributes<IModel>
	{
		/// <summary>
		/// Connectors built by AddObject that are not yet in any model. As a shared composition
		/// part, one instance and this list serve every model, and CommitAdd empties it into
		/// whichever parent it is given.
		/// </summary>
		private readonly List<ConnectorInstance> cachedObjects = new List<ConnectorInstance>();

		/// <summary>
		/// Matches by ObjectKey, and an entity with no matching connector is ignored. Name and
		/// Description are copied only when the entity has them, and on a ConnectionModel they are
		/// mirrored to its referenced model so both carry the same text.
		/// </summary>
		public void UpdateObject(IModel model, EntityParser entityParser)
		{
			var objectid = entityParser.GetPropertyValue<long>("ObjectKey");
			var connectorInstance = model.Connectors.FirstOrDefault(x => x.ObjectId == objectid);
			if (connectorInstance is not null)
			{
				var clientName = entityParser.GetPropertyValue<string>("Name");
				if (clientName is not null)
				{
					connectorInstance.Name = clientName;
					if (connectorInstance is IConnectionModel embeddedConnectorInstance && embeddedConnectorInstance.ReferencedModel is not null)
					{
						embeddedConnectorInstance.ReferencedModel.Name = clientName;
					}
				}

				var description = entityParser.GetPropertyValue<string>("Description");
				if (description is not null)
				{
					connectorInstance.Description = description;
					if (connectorInstance is IConnectionModel embeddedConnectorInstance && embeddedConnectorInstance.ReferencedModel is not null)
					{
						embeddedConnectorInstance.ReferencedModel.Description = description;
					}
				}

				// Port names, port ids and graphics are changed only for entries the entity
				// carries, so a partial update leaves the other values as they were.
				ParseConnectorStrings(entityParser, connectorInstance);
				ParseConnectorLong(entityParser, connectorInstance);
				UpdateConnectorGraphicalData(entityParser, connectorInstance);

				connectorInstance.Sim.OnPropertyChanged(nameof(IContainer.AllConnectorsInSimulation));
			}
		}

		/// <summary>
		/// Each port is overwritten only when its entry is present in the entity.
		/// </summary>
		private static void ParseConnectorStrings(EntityParser entityParser, IConnectorInstance connectorInstance)
		{
			if (entityParser.TryGetPropertyValue("From", out string from))
			{
				connectorInstance.FromPort = from;
			}

			if (entityParser.TryGetPropertyValue("To", out string to))
			{
				connectorInstance.ToPort = to;
			}
		}

		private static void ParseConnectorLong(EntityParser entityParser, IConnectorInstance connectorInstance)
		{
			if (entityParser.TryGetPropertyValue("FromPortId", out long fromPortId))
			{
				connectorInstance.FromPortId = fromPortId;
			}

			if (entityParser.TryGetPropertyValue("ToPortId", out long toPortId))
			{
				connectorInstance.ToPortId = toPortId;
			}
		}

		/// <summary>
		/// Matches by Name, while UpdateObject matches by ObjectKey. The connector leaves the
		/// collection and the notice is raised before its links and children are torn down.
		/// </summary>
		public void RemoveObject(IModel parentModel, EntityParser entityParser)
		{
			var name = entityParser.GetPropertyValue<string>("Name");
			var connectorInstance = parentModel.Connectors.GetSimObject(name);
			if (connectorInstance is not null)
			{
				parentModel.Connectors.Remove(connectorInstance);

				connectorInstance.Sim.OnPropertyChanged(nameof(IContainer.AllConnectorsInSimulation));

				// Get rid of our links to other objects so we don't leak memory
				BrowseItemAttributes.CleanReferences(connectorInstance);
				connectorInstance.PreDelete();
				connectorInstance.ClearChildren();

				// Only a connection model has an embedded model whose IData and IBrowse
				// subscriptions must be dropped as well.
				if (connectorInstance is IConnectionModel instance && instance.ReferencedModel is not null)
				{
					BrowseItemAttributes.UnsubscribeIDataIBrowse(instance.ReferencedModel);
				}
			}
		}

		public void AddObject(IModel parentModel, EntityParser connectorData)
		{
			var name = connectorData.GetPropertyValue<string>("Name");
			// One the flowsheet's unit of work brought first (by its server id) takes the entity.
			var objectKey = connectorData.GetPropertyValue<long>("ObjectKey");
			// An ObjectKey of 0 never counts as a match. For example, key 42 already in the model
			// becomes an update, while key 0 with name "C1" creates a new connector. An entity
			// with no match and a null or empty name is ignored.
			if (objectKey != 0 && parentModel.Connectors.GetSimObject(objectKey) is not null)
			{
				UpdateObject(parentModel, connectorData);
			}
			else if (!string.IsNullOrEmpty(name))
			{
				var connectInstance = CreateConnectInstance(parentModel, name, connectorData);
				// Runs after CreateConnectInstance has attached the ConnectorGraphicalObject.
				UpdateConnectorGraphicalData(connectorData, connectInstance);
				Extensions.SelectedOnCreate.IsRequiredIfEnabledFor(connectInstance);

				// The connector stays out of parentModel.Connectors, and out of reach of
				// GetSimObject, until CommitAdd.
				cachedObjects.Add(connectInstance);
			}
		}

		private static void UpdateConnectorGraphicalData(EntityParser connectorData, IConnectorInstance connectInstance)
		{
			BrowseItemAttributes.UpdateSimObjectGraphicalData(connectorData, connectInstance);
			// Raises "SetConnectorEndPoints" once the graphics are updated, so listeners can lay
			// out the connector's ends.
			connectInstance.OnPropertyChanged("SetConnectorEndPoints");
		}

		private static ConnectorInstance CreateConnectInstance(IModel parentModel, string itemName, EntityParser connectorData)
		{
			// Any other type of value here throws at the JObject cast below.
			var connectionModelJson = connectorData.GetPropertyValue<object>("UsingModelReference");
			// A "UsingModelReference" entry (the server's record of the model a connection model
			// uses) marks a connector that wraps its own model; without it a plain connector is built.
			var isSubmodelData = connectionModelJson is not null;

			var description = connectorData.GetPropertyValue<string>("Description");

			ConnectorInstance connectInstance;
			if (isSubmodelData)
			{
				var connectorEmbeddedModel = new ConnectionModel(parentModel, itemName, (Newtonsoft.Json.Linq.JObject)connectionModelJson);
				connectorEmbeddedModel.ReferencedModel.Description = description;
				connectorEmbeddedModel.ConnModelName = connectorData.GetPropertyValue<string>("ModelName");

				var internalModel = connectorEmbeddedModel.ReferencedModel;
				// Both the parent and the internal model must implement IInternalModel, or the
				// casts throw InvalidCastException.
				if (internalModel is not null)
				{
					((IInternalModel)parentModel).RegisterModelProperties((IInternalModel)internalModel);}
				connectInstance = connectorEmbeddedModel;
			}
			else
			{
				connectInstance = new ConnectorInstance(parentModel, itemName);
			}

			// Description is set twice for a connection model: on its referenced model above, and
			// here on the connector itself.
			connectInstance.Description = description;

			connectInstance.GraphicalObjects.Add(new ConnectorGraphicalObject(connectInstance, "ParentCanvas"));

			ParseConnectorStrings(connectorData, connectInstance);
			ParseConnectorLong(connectorData, connectInstance);
			UpdateConnector(connectorData, connectInstance);

			return connectInstance;
		}

		private static void UpdateConnector(EntityParser connectorData, ConnectorInstance newConnectInstance)
		{
			// ItemId takes the entity's Revision, and ObjectId takes ObjectKey, which is the key
			// that UpdateObject and CommitAdd match on.
			newConnectInstance.ItemId = connectorData.GetPropertyValue<int>("Revision");
			newConnectInstance.ObjectId = connectorData.GetPropertyValue<long>("ObjectKey");
			newConnectInstance.Implementation = connectorData.GetPropertyValue<string>("Implementation");
		}

		public void PreAdd(IModel parent)
		{}

		public void CommitAdd(IModel parent)
		{
			// Adds the whole batch at once, raises one change notice, then empties the cache for
			// the next batch. A connector the flowsheet's unit of work brought first (by its server
			// id, under the lock that route takes too) stays the one.
			lock (BrowseItemAttributes.SyncRoot)
			{
				// Keeps cached connectors with no server id (0) or with an id the parent lacks.
				// For example, cached ids {0, 7, 9} with 7 already present adds 0 and 9. ToList
				// finishes the query over parent.Connectors before AddRange changes it.
				parent.Connectors.AddRange(cachedObjects.Where(c => c.ObjectId == 0 || parent.Connectors.GetSimObject(c.ObjectId) == null).ToList());
			}

			parent.Sim.OnPropertyChanged(nameof(IContainer.AllConnectorsInSimulation));
			// Filtered-out connectors are dropped along with the added ones.
			cachedObjects.Clear();
		}
	}
}
