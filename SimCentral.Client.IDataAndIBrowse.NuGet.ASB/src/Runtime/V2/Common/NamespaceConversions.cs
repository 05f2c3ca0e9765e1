/*
 * Translates runtime contract objects between two parallel namespaces, V1 and V2, in both
 * directions. Each method builds a new object of the target type and assigns its properties from
 * the source. Every contract type has a pair of extension methods, ConvertToV1 and ConvertToV2,
 * and composite types call these same overloads for their nested members, so converting a
 * MonitoredItemValue also converts its Item, UserData and Value. Collection overloads walk the
 * source in enumeration order and add each converted element to a fresh target collection. Every
 * method rejects a null argument first, so a null nested member or collection element aborts the
 * whole conversion with ArgumentNullException.
 */
using System;
using System.Linq;

// INFO: These are functions that convert between V1 and V2 contract objects
namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
  /// <summary>
  /// Holds only static extension methods and no fields, so no state carries over between calls.
  /// ConvertToV1 always takes a V2 type and ConvertToV2 a V1 type, so same-named types from the two
  /// namespaces never clash. The compile-time type of the argument picks the overload.
  /// </summary>
  public static class NamespaceConversions
  {
    /// <summary>
    /// Copies Length, Payload and Type onto a new V1 Variant and calls nothing else. After the null
    /// check it has no nested conversion that could fail.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant value)
    {
      // Throws before any object is built, so a caller never receives a half-filled result. When a
      // composite overload reaches this check through a nested member, the reported parameter name
      // is still value, not the name of the member that was null.
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant()
      {
        Length = value.Length, Payload = value.Payload, Type = value.Type
      };
    }
    
    /// <summary>
    /// Mirrors the V2-to-V1 Variant overload with the same three properties. Because both lists
    /// match, a round trip rebuilds a Variant whose Length, Payload and Type equal the starting
    /// ones.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.Variant value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.Variant()
      {
        Length = value.Length, Payload = value.Payload, Type = value.Type
      };
    }
    
    /// <summary>
    /// Only Count and Payload are assigned. Any other property on the target is not carried across
    /// and keeps whatever value the parameterless constructor gives it.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ASBStatus ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ASBStatus value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ASBStatus()
      {
        Count = value.Count, Payload = value.Payload
      };
    }
    
    /// <summary>
    /// The result is a new object, so assigning Count on the returned V2 status leaves the V1
    /// source's Count property unchanged.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ASBStatus ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ASBStatus value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ASBStatus()
      {
        Count = value.Count, Payload = value.Payload
      };
    }
    
    /// <summary>
    /// Copies ContextName, Name, ReferenceType and Type, and carries Id together with IdSpecified.
    /// The target therefore keeps the source's own flag alongside the value instead of a default
    /// flag.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity()
      {
        ContextName = value.ContextName, Id = value.Id, IdSpecified = value.IdSpecified, Name = value.Name, ReferenceType = value.ReferenceType, Type = value.Type
      };
    }
    
    /// <summary>
    /// The V1 ItemIdentityCollection overload further down calls this once for each of its
    /// elements.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity()
      {
        ContextName = value.ContextName, Id = value.Id, IdSpecified = value.IdSpecified, Name = value.Name, ReferenceType = value.ReferenceType, Type = value.Type
      };
    }
    
    /// <summary>
    /// Composite conversion: ErrorCode and ErrorCodeSpecified are copied, while Item goes through
    /// another overload in this class. An ItemStatus whose Item is null therefore throws
    /// ArgumentNullException from that nested call rather than yielding a status without an item.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatus ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatus value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatus()
      {
        ErrorCode = value.ErrorCode, ErrorCodeSpecified = value.ErrorCodeSpecified, Item = ConvertToV1(value.Item)
      };
    }
    
    /// <summary>
    /// Object initialiser assignments run in the order written, so ErrorCode and its flag are read
    /// before the nested Item conversion. If that conversion throws, the new object is never
    /// returned to anyone.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatus ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatus value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatus()
      {
        ErrorCode = value.ErrorCode, ErrorCodeSpecified = value.ErrorCodeSpecified, Item = ConvertToV2(value.Item)
      };
    }
    
    /// <summary>
    /// Comment, HasQT, HasQTSpecified, Timestamp and TimestampSpecified are copied directly, while
    /// Status and Value go through nested overloads. Both nested members must be non-null: a write
    /// value that has a Value but a null Status fails as a whole.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue()
      {
        Comment = value.Comment, HasQT = value.HasQT, HasQTSpecified = value.HasQTSpecified, Status = ConvertToV1(value.Status), Timestamp = value.Timestamp, TimestampSpecified = value.TimestampSpecified, Value = ConvertToV1(value.Value)
      };
    }
    
    /// <summary>
    /// Same mapping in the V1-to-V2 direction. The V1 WriteValueCollection overload calls this once
    /// per element.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue()
      {
        Comment = value.Comment, HasQT = value.HasQT, HasQTSpecified = value.HasQTSpecified, Status = ConvertToV2(value.Status), Timestamp = value.Timestamp, TimestampSpecified = value.TimestampSpecified, Value = ConvertToV2(value.Value)
      };
    }
    
    /// <summary>
    /// Same shape as WriteValue but without Comment and HasQT. Timestamp and its flag are copied
    /// directly, and Status and Value are converted, so each must be non-null.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValue ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValue()
      {
        Status = ConvertToV1(value.Status), Timestamp = value.Timestamp, TimestampSpecified = value.TimestampSpecified, Value = ConvertToV1(value.Value)
      };
    }
    
    /// <summary>
    /// The V1 RuntimeValueCollection overload calls this per element. A source holding 100 values
    /// leads to 100 calls here, in enumeration order.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValue ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValue()
      {
        Status = ConvertToV2(value.Status), Timestamp = value.Timestamp, TimestampSpecified = value.TimestampSpecified, Value = ConvertToV2(value.Value)
      };
    }
    
    /// <summary>
    /// WriteHandle and WriteHandleSpecified are copied unchanged, so the handle value is equal on
    /// both sides. Only Status is converted, and it must be non-null.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteComplete ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteComplete value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteComplete()
      {
        Status = ConvertToV1(value.Status), WriteHandle = value.WriteHandle, WriteHandleSpecified = value.WriteHandleSpecified
      };
    }
    
    /// <summary>
    /// Reverse of the overload above; Status is the one nested conversion and WriteHandle passes
    /// through as is.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteComplete ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteComplete value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteComplete()
      {
        Status = ConvertToV2(value.Status), WriteHandle = value.WriteHandle, WriteHandleSpecified = value.WriteHandleSpecified
      };
    }
    
    /// <summary>
    /// Item, UserData and ValueDeadband go through nested conversions, so all three must be
    /// non-null even when Active or TimeDeadband are marked unspecified by their flags.
    /// SampleInterval is copied without any flag.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItem ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItem value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItem()
      {
        Active = value.Active, ActiveSpecified = value.ActiveSpecified, Item = ConvertToV1(value.Item), SampleInterval = value.SampleInterval, TimeDeadband = value.TimeDeadband, TimeDeadbandSpecified = value.TimeDeadbandSpecified, UserData = ConvertToV1(value.UserData), ValueDeadband = ConvertToV1(value.ValueDeadband)
      };
    }
    
    /// <summary>
    /// Mirror in the V1-to-V2 direction with the same three nested conversions and the same
    /// non-null requirement on each.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItem ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItem value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItem()
      {
        Active = value.Active, ActiveSpecified = value.ActiveSpecified, Item = ConvertToV2(value.Item), SampleInterval = value.SampleInterval, TimeDeadband = value.TimeDeadband, TimeDeadbandSpecified = value.TimeDeadbandSpecified, UserData = ConvertToV2(value.UserData), ValueDeadband = ConvertToV2(value.ValueDeadband)
      };
    }
    
    /// <summary>
    /// All four properties are plain assignments with no nested conversion. Unlike ItemStatus or
    /// MonitoredItem, this overload fails only when the registration itself is null.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistration ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistration value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistration()
      {
        Id = value.Id, IdSpecified = value.IdSpecified, WriteCapability = value.WriteCapability, WriteCapabilitySpecified = value.WriteCapabilitySpecified
      };
    }
    
    /// <summary>
    /// V1-to-V2 mirror; Id and WriteCapability each travel with their Specified flag.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistration ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistration value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistration()
      {
        Id = value.Id, IdSpecified = value.IdSpecified, WriteCapability = value.WriteCapability, WriteCapabilitySpecified = value.WriteCapabilitySpecified
      };
    }
    
    /// <summary>
    /// Every member here is converted by a nested call: Item, UserData and Value each go through
    /// their own overload. If any one of them is null, the whole conversion stops.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValue ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValue()
      {
        Item = ConvertToV1(value.Item), UserData = ConvertToV1(value.UserData), Value = ConvertToV1(value.Value)
      };
    }
    
    /// <summary>
    /// Mirror of the overload above. A V1 value with a non-null Item and Value but a null UserData
    /// still throws from the UserData conversion.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValue ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValue value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValue()
      {
        Item = ConvertToV2(value.Item), UserData = ConvertToV2(value.UserData), Value = ConvertToV2(value.Value)
      };
    }
    
    /// <summary>
    /// Builds a new collection and fills it with Add in the order foreach yields the source. An
    /// empty source returns an empty collection, never null. For example, a source holding
    /// identities A and B gives a target that receives converted A and then converted B.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      // The target stays a local until the loop finishes. If an element conversion throws, the
      // caller gets the exception and no partial collection.
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentity source in value)
      {
        // Extension-call syntax for the ItemIdentity overload above. A null element reaches that
        // overload's null check and throws here.
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// Reverse direction of the collection conversion above. Add is called once per source element
    /// and no element is skipped.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentityCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemIdentityCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemIdentity source in value)
      {
        // Each V1 identity is converted by the ItemIdentity overload, which copies IdSpecified
        // along with Id.
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Each element conversion also converts that status's Item. A collection of three statuses
    /// therefore leads to three ItemStatus conversions and three nested Item conversions.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatus source in value)
      {
        // Suppose the second of three elements has a null Item. The first converted element is
        // already in the local target, but the exception discards it along with the rest.
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// V1-to-V2 counterpart with the same per-element nested Item conversion and the same
    /// all-or-nothing outcome.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatusCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemStatusCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemStatus source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Per element, Status and Value are converted as well, so one null Status in any element fails
    /// the whole collection.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValue source in value)
      {
        // The RuntimeValue overload copies Timestamp and TimestampSpecified and converts the two
        // nested members before the result is added.
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// Reverse direction; the result is a new V2 collection even when the source is empty.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.RuntimeValue source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Each element's Comment, HasQT and Timestamp pass through unchanged, while its Status and
    /// Value are converted. Add is called in source order.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValue source in value)
      {
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// V1-to-V2 counterpart. Each WriteValue element needs non-null Status and Value, or the loop
    /// stops with ArgumentNullException.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.WriteValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.WriteValue source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Copies twelve properties as plain assignments with no conversion, including UserName,
    /// Password, SamlToken and X509Certificate. Encryption, IdType and Validity travel with their
    /// Specified flags.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken()
      {
        Encryption = value.Encryption, EncryptionSpecified = value.EncryptionSpecified, HostName = value.HostName, IdType = value.IdType, IdTypeSpecified = value.IdTypeSpecified, LocationID = value.LocationID, Password = value.Password, SamlToken = value.SamlToken, UserName = value.UserName, Validity = value.Validity, ValiditySpecified = value.ValiditySpecified, X509Certificate = value.X509Certificate
      };
    }
    
    /// <summary>
    /// Has no nested conversions, so a null HostName, Password or UserName is copied as null and
    /// does not throw. Only a null token does.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.UserToken value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.UserToken()
      {
        Encryption = value.Encryption, EncryptionSpecified = value.EncryptionSpecified, HostName = value.HostName, IdType = value.IdType, IdTypeSpecified = value.IdTypeSpecified, LocationID = value.LocationID, Password = value.Password, SamlToken = value.SamlToken, UserName = value.UserName, Validity = value.Validity, ValiditySpecified = value.ValiditySpecified, X509Certificate = value.X509Certificate
      };
    }
    
    /// <summary>
    /// Each element's Status is converted while its WriteHandle is copied, so the handles in the
    /// result equal those in the source, element by element.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteComplete source in value)
      {
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// V1-to-V2 counterpart. A null element, or an element with a null Status, throws and no
    /// collection is returned.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteCompleteCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemWriteCompleteCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemWriteComplete source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Every element needs non-null Item, UserData and ValueDeadband, because the MonitoredItem
    /// overload converts all three.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItem source in value)
      {
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// Reverse direction. SampleInterval and the Active and TimeDeadband settings of each element
    /// are copied without change.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItem source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Elements have no nested members to convert, so only a null collection or a null element
    /// throws.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistration source in value)
      {
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// V1-to-V2 counterpart. Each element's Id and WriteCapability are carried with their Specified
    /// flags.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistrationCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.ItemRegistrationCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.ItemRegistration source in value)
      {
        target.Add(source.ConvertToV2());
      }
      return target;
    }
    
    /// <summary>
    /// Each element converts its Item, UserData and Value. A collection of two values therefore
    /// makes six nested conversions in addition to the two element conversions.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValue source in value)
      {
        target.Add(source.ConvertToV1());
      }
      return target;
    }
    
    /// <summary>
    /// Last V1-to-V2 collection conversion. It follows the same loop as the others: a new target,
    /// one Add per element in source order, and an empty source giving an empty result.
    /// </summary>
    public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValueCollection value)
    {
      if (value == null) throw new System.ArgumentNullException("value");            
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection target = 
        new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.MonitoredItemValueCollection();
      foreach (SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V1.Contracts.MonitoredItemValue source in value)
      {
        // A null element, or a null Item, UserData or Value inside one, throws here and leaves the
        // local target unreturned.
        target.Add(source.ConvertToV2());
      }
      return target;
    }
  }
}
