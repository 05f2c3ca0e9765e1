/*
 * Declares the XML-serializable data types that the configuration message contracts carry: fifteen
 * status types that each derive from OperationSummary, seven collection types built on
 * ObservableCollection, two options types, a shape modifier type and the item types the
 * collections hold. Every class here except the collections is partial, marked Serializable and
 * bound by XmlType to the urn:data.config.asb.iom:1 namespace, so its XML name sits in that
 * namespace whatever CLR namespace the class lives in. Requests send the collections and options,
 * and responses return the statuses and the monitored-change collection.
 */
using SimCentral.Client.IConfig.NuGet.ASB.Base.V3.Data;

namespace SimCentral.Client.IConfig.NuGet.ASB.Config.V1.Data
{
    // The data the configuration service operations pass through this consumer, which reads none
    // of their members: each operation status is an OperationSummary, each data collection holds
    // its data items.

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class AddShapeStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class BackupStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class CreateAssociationsStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeleteAssociationsStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeployStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class GetDescriptorsStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ModifyAssociationStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RemoveShapeStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameShapeStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RestoreStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class SetEntityDataStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndeployStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UpdateShapeStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ValidateAssociationStatus : OperationSummary
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ValidateEntityDataStatus : OperationSummary
    {
    }

    /// <summary>
    /// Holds the AddShapeData items that AddShapeRequest sends as ShapeData. Deriving from
    /// ObservableCollection gives it Add, Remove and indexing, and raises CollectionChanged and
    /// PropertyChanged on every change. The class adds no members, so those base behaviours are all
    /// it has.
    /// </summary>
    public class AddShapeDataCollection : System.Collections.ObjectModel.ObservableCollection<AddShapeData>
    {
    }

    /// <summary>
    /// Carries the ModifyAssociationData items of ModifyAssociationsRequest.Modifications. Because
    /// this is a reference type, the request holds this same instance, so items added after the
    /// request is built are still part of it when it is sent.
    /// </summary>
    public class ModifyAssociationDataCollection : System.Collections.ObjectModel.ObservableCollection<ModifyAssociationData>
    {
    }

    /// <summary>
    /// Lists the MonitoredConfigurationItem entries passed as ItemsToMonitor by both
    /// RequestChangeMonitoringRequest and RequestPersistentChangeMonitoringRequest. Both fields use
    /// this type, so one instance can serve either request.
    /// </summary>
    public class MonitoredConfigurationItemCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredConfigurationItem>
    {
    }

    /// <summary>
    /// Returned as Changes in GetMonitoredChangesResponse together with a BatchId. Its items are
    /// MonitoredConfigurationItemChange objects, and the collection raises change events if the
    /// caller edits it after it is received.
    /// </summary>
    public class MonitoredConfigurationItemChangeCollection : System.Collections.ObjectModel.ObservableCollection<MonitoredConfigurationItemChange>
    {
    }

    /// <summary>
    /// Holds the RemoveShapeData items for RemoveShapeRequest.ShapeData. An empty collection is
    /// still a valid instance, and nothing here rejects it.
    /// </summary>
    public class RemoveShapeDataCollection : System.Collections.ObjectModel.ObservableCollection<RemoveShapeData>
    {
    }

    /// <summary>
    /// Holds the RenameShapeData items for RenameShapeRequest.ShapeData, with the
    /// ObservableCollection base as its only behaviour.
    /// </summary>
    public class RenameShapeDataCollection : System.Collections.ObjectModel.ObservableCollection<RenameShapeData>
    {
    }

    /// <summary>
    /// Holds the UpdateShapeData items for UpdateShapeRequest.ShapeData. Like the other collections
    /// here, it carries no XmlType attribute of its own.
    /// </summary>
    public class UpdateShapeDataCollection : System.Collections.ObjectModel.ObservableCollection<UpdateShapeData>
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class DeployOptions
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UndeployOptions
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class EntityShapeModifier
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class AddShapeData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class ModifyAssociationData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class MonitoredConfigurationItem
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class MonitoredConfigurationItemChange
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RemoveShapeData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class RenameShapeData
    {
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.config.asb.iom:1")]
    public partial class UpdateShapeData
    {
    }
}
