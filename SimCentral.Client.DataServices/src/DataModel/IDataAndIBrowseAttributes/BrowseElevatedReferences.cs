/*
 * Mirrors elevated-reference entities into a model's elevated-reference container, keyed by
 * ObjectKey. Adds go straight into the container with no batching. A key already present is logged
 * as a warning and skipped. An update reprocesses the entity and its reference manager in place. A
 * removal clears subscriptions before taking the object out of the container.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;

using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
	[BrowseTypeAttributes("ElevatedReference", typeof(IBrowseTypeAttributes<IModel>))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	internal class BrowseElevatedReferences :
		IBrowseElevatedReferences, IBrowseTypeAttributes<IModel>
	{
		public void AddObject(IModel parentModel, EntityParser entityParser)
		{
			AddElevatedReference(parentModel, entityParser);
		}

		public void UpdateObject(IModel parentModel, EntityParser entityParser)
		{
			UpdateElevatedReference(parentModel, entityParser);
		}

		public void RemoveObject(IModel parentModel, EntityParser entityParser)
		{
			var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
			var simObject = parentModel.GetElevatedReferenceContainer().GetSimObject(objectKey);
			if (simObject is not null)
			{
				((ElevatedReference)simObject).ReferenceManager.ClearIDataSubscription();
				// Monitoring may be null, so clearing is skipped in that case.
				simObject.Monitoring?.ClearAllSubscription(simObject.Sim);
				parentModel.GetElevatedReferenceContainer().Remove(simObject);
			}
		}

		private static void AddElevatedReference(IModel parentModel, EntityParser entityParser)
		{
			var name = entityParser.GetPropertyValue<string>("Name");
			var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");

			if (HasElevatedReference(parentModel, objectKey))
			{
				LogUtilities.LogWarning<string,string>("ElevatedReference {0} already found in parentModel {1}", name, parentModel.Name);
				return;
			}

			var newElevatedReference = new ElevatedReference(parentModel, name)
			{
				ObjectId = objectKey
			};
			// The entity and its references are processed before the Add, so the object is
			// complete when it becomes visible in the container.
			newElevatedReference.ProcessEntity(entityParser);
			newElevatedReference.ReferenceManager.ProcessIBrowseUpdate(entityParser);
			
			parentModel.GetElevatedReferenceContainer().Add(newElevatedReference);
		}

		private static void UpdateElevatedReference(IModel parentModel, EntityParser entityParser)
		{
			var objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
			var simObject = parentModel.GetElevatedReferenceContainer().GetSimObject(objectKey);
			// The key must already have been added, since the lookup result is used without a null
			// check.
			simObject.ProcessEntity(entityParser);
			simObject.ReferenceManager.ProcessIBrowseUpdate(entityParser);
		}

		private static bool HasElevatedReference(IModel parentModel, long objectKey)
		{
			return parentModel.GetElevatedReferenceContainer().HaveSimObject(objectKey);
		}
	}
}
