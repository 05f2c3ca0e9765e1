/*
 * Translates browse-service data contracts between the V1 and V2 namespaces, in both directions,
 * through paired ConvertToV1 and ConvertToV2 extension methods with one overload per contract
 * type. Class-type contracts are rebuilt as a new instance of the target type. Scalar members are
 * assigned across, and nested members such as Facets, Properties, Filters, ValueEx and Value are
 * passed through their own overloads, so converting an outer object recurses down through every
 * nested level. Collection overloads start from an empty target collection and add converted
 * elements in enumeration order. Enum overloads map by member name rather than numeric value, and
 * fall back to a fixed member when the name does not parse in the target enum.
 */
using System;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common
{
  /// <summary>
  /// Holds no fields, so the methods share no state and can be called in any order or concurrently.
  /// Every class-type overload throws ArgumentNullException naming "value" when given null. The
  /// enum overloads do not throw: an enum argument cannot be null, and parse failures are absorbed
  /// by a fallback member.
  /// </summary>
  public static class NamespaceConversions
  {
    #region ContractsV1 Conversions

    /// <summary>
    /// Copies Length, Payload and Type with no conversion. Because Type is assigned directly
    /// instead of going through a name-based enum overload, the two versions must share its type or
    /// have an implicit conversion between them, or this would not compile.
    /// </summary>
    public static V1.Contracts.Variant ConvertToV1(this V2.Contracts.Variant value)
    {
      // Checking before any member is read turns a null input into ArgumentNullException instead
      // of a NullReferenceException from the initializer below.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.Variant
                   {
                     Length = value.Length,
                     Payload = value.Payload,
                     Type = value.Type
                   };
    }

    /// <summary>
    /// Mirror of the V1 conversion above; the same three members are assigned in the other
    /// direction, so a round trip V2 to V1 to V2 gives back equal Length, Payload and Type values.
    /// </summary>
    public static V2.Contracts.Variant ConvertToV2(this V1.Contracts.Variant value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.Variant
               {
                 Length = value.Length,
                 Payload = value.Payload,
                 Type = value.Type
               };
    }

    /// <summary>
    /// Builds a new V1 collection one element at a time. An empty input yields an empty collection,
    /// not null.
    /// </summary>
    public static V1.Contracts.VariantCollection ConvertToV1(this V2.Contracts.VariantCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.VariantCollection();

      // The loop variable is declared as the V2 Variant, so the call below binds to the Variant
      // overload, which throws on a null element. The exception leaves this method before the
      // return, and the partly filled collection is dropped.
      foreach (V2.Contracts.Variant variant in value)
      {
        // Elements are added in the order the source enumerates them, so positions match between
        // the input and output collections.
        collection.Add(variant.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// Reverse of the collection conversion above, with the same empty-input and null-element
    /// behaviour.
    /// </summary>
    public static V2.Contracts.VariantCollection ConvertToV2(this V1.Contracts.VariantCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.VariantCollection();

      foreach (V1.Contracts.Variant variant in value)
      {
        collection.Add(variant.ConvertToV2());
      }

      return collection;
    }
    #endregion

    #region ... Conversion

    /// <summary>
    /// Maps by name: ToString gives the source member's name, which is parsed as a member of the V1
    /// enum, so members with equal names match even if their numeric values differ. A V2 member
    /// whose name V1 lacks fails to parse and becomes Hierarchical. TryParse also accepts digit
    /// strings, so an undefined source value such as 42 cast to the enum formats as "42" and yields
    /// V1 value 42 rather than the fallback.
    /// </summary>
    public static V1.Contracts.ArchestraRelationshipType ConvertToV1(this V2.Contracts.ArchestraRelationshipType value)
    {
      V1.Contracts.ArchestraRelationshipType returnValue;

      // The generic Enum.TryParse called here compares names case-sensitively, so a name that
      // differs only in case counts as missing and takes the fallback.
      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        // The fallback is an ordinary member, so a caller cannot tell a real Hierarchical from a
        // name that failed to match.
        returnValue = V1.Contracts.ArchestraRelationshipType.Hierarchical;
      }

      return returnValue;
    }

    /// <summary>
    /// Same name-based mapping in the other direction, with Hierarchical again as the fallback for
    /// names V2 does not define.
    /// </summary>
    public static V2.Contracts.ArchestraRelationshipType ConvertToV2(this V1.Contracts.ArchestraRelationshipType value)
    {
      V2.Contracts.ArchestraRelationshipType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.ArchestraRelationshipType.Hierarchical;
      }

      return returnValue;
    }

    /// <summary>
    /// Id, Name and NamespaceIdentifier are assigned across, while Type goes through the name-based
    /// enum overload. An unmatched relationship type therefore arrives as Hierarchical instead of
    /// failing the conversion.
    /// </summary>
    public static V1.Contracts.ArchestraRelationship ConvertToV1(this V2.Contracts.ArchestraRelationship value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestraRelationship
               {
                 Id = value.Id,
                 Name = value.Name,
                 NamespaceIdentifier = value.NamespaceIdentifier,
                 Type = value.Type.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the relationship conversion; Type again passes through the enum overload, so its
    /// Hierarchical fallback applies here too.
    /// </summary>
    public static V2.Contracts.ArchestraRelationship ConvertToV2(this V1.Contracts.ArchestraRelationship value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestraRelationship
               {
                 Id = value.Id,
                 Name = value.Name,
                 NamespaceIdentifier = value.NamespaceIdentifier,
                 Type = value.Type.ConvertToV2()
               };
    }

    /// <summary>
    /// Converts each relationship in enumeration order. A null element makes the relationship
    /// overload throw, so no partial collection is returned.
    /// </summary>
    public static V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this V2.Contracts.ArchestraRelationshipCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestraRelationshipCollection();

      foreach (V2.Contracts.ArchestraRelationship archestraRelationship in value)
      {
        collection.Add(archestraRelationship.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the collection conversion above, with identical ordering and null
    /// handling.
    /// </summary>
    public static V2.Contracts.ArchestraRelationshipCollection ConvertToV2(this V1.Contracts.ArchestraRelationshipCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestraRelationshipCollection();

      foreach (V1.Contracts.ArchestraRelationship archestraRelationship in value)
      {
        collection.Add(archestraRelationship.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Name-based mapping whose fallback is Unknown. A direction whose name V1 lacks is therefore
    /// reported as Unknown rather than guessed from its numeric value.
    /// </summary>
    public static V1.Contracts.ArchestraBrowseDirection ConvertToV1(this V2.Contracts.ArchestraBrowseDirection value)
    {
      V1.Contracts.ArchestraBrowseDirection returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.ArchestraBrowseDirection.Unknown;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping, also falling back to Unknown. An unnamed numeric source value still parses
    /// as that number, as with the other enum overloads.
    /// </summary>
    public static V2.Contracts.ArchestraBrowseDirection ConvertToV2(this V1.Contracts.ArchestraBrowseDirection value)
    {
      V2.Contracts.ArchestraBrowseDirection returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.ArchestraBrowseDirection.Unknown;
      }

      return returnValue;
    }

    /// <summary>
    /// NodeId is converted through its own overload while SourceId is assigned. If NodeId's
    /// overload is one of this class's null-checking ones, a non-null handle with a null NodeId
    /// still throws ArgumentNullException.
    /// </summary>
    public static V1.Contracts.ArchestraSourceHandle ConvertToV1(this V2.Contracts.ArchestraSourceHandle value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestraSourceHandle
               {
                 NodeId = value.NodeId.ConvertToV1(),
                 SourceId = value.SourceId
               };
    }
    /// <summary>
    /// Reverse of the handle conversion, with NodeId again recursing and SourceId copied.
    /// </summary>
    public static V2.Contracts.ArchestraSourceHandle ConvertToV2(this V1.Contracts.ArchestraSourceHandle value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestraSourceHandle
               {
                 NodeId = value.NodeId.ConvertToV2(),
                 SourceId = value.SourceId
               };
    }

    /// <summary>
    /// Direction and SrcHandle each go through their own overloads, while NodeID, RelationshipId
    /// and RelationshipIdSpecified are assigned. The flag and the id are copied together so the
    /// pair keeps the same combination in the target object.
    /// </summary>
    public static V1.Contracts.ArchestraBrowseNode ConvertToV1(this V2.Contracts.ArchestraBrowseNode value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // Members are evaluated in initializer order, so a throw from the Direction or SrcHandle
      // conversion stops the construction before the new node is returned.
      return new V1.Contracts.ArchestraBrowseNode
               {
                 Direction = value.Direction.ConvertToV1(),
                 NodeID = value.NodeID,
                 RelationshipId = value.RelationshipId,
                 RelationshipIdSpecified = value.RelationshipIdSpecified,
                 SrcHandle = value.SrcHandle.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the browse-node conversion; the same two members recurse, and the id, flag and
    /// NodeID are copied as they are.
    /// </summary>
    public static V2.Contracts.ArchestraBrowseNode ConvertToV2(this V1.Contracts.ArchestraBrowseNode value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestraBrowseNode
               {
                 Direction = value.Direction.ConvertToV2(),
                 NodeID = value.NodeID,
                 RelationshipId = value.RelationshipId,
                 RelationshipIdSpecified = value.RelationshipIdSpecified,
                 SrcHandle = value.SrcHandle.ConvertToV2()
               };
    }

    /// <summary>
    /// Produces one V1 browse node per input node in the same order. An empty input gives an empty
    /// collection.
    /// </summary>
    public static V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this V2.Contracts.ArchestraBrowseNodeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestraBrowseNodeCollection();

      foreach (V2.Contracts.ArchestraBrowseNode archestraBrowseNode in value)
      {
        collection.Add(archestraBrowseNode.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart; a null node inside the input throws from the element overload.
    /// </summary>
    public static V2.Contracts.ArchestraBrowseNodeCollection ConvertToV2(this V1.Contracts.ArchestraBrowseNodeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestraBrowseNodeCollection();

      foreach (V1.Contracts.ArchestraBrowseNode archestraBrowseNode in value)
      {
        collection.Add(archestraBrowseNode.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Node is the only member converted. ContainedName, UniqueName and UserData are assigned
    /// directly, so in this contract their types must be usable by both versions, unlike the entity
    /// contract, where ContainedName is converted.
    /// </summary>
    public static V1.Contracts.ArchestraNode ConvertToV1(this V2.Contracts.ArchestraNode value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestraNode
                {
                  ContainedName = value.ContainedName,
                  Node = value.Node.ConvertToV1(),
                  UniqueName = value.UniqueName,
                  UserData = value.UserData
                };
    }

    /// <summary>
    /// Reverse of the node conversion above, with the same split between the converted Node and the
    /// assigned members.
    /// </summary>
    public static V2.Contracts.ArchestraNode ConvertToV2(this V1.Contracts.ArchestraNode value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestraNode
      {
        ContainedName = value.ContainedName,
        Node = value.Node.ConvertToV2(),
        UniqueName = value.UniqueName,
        UserData = value.UserData
      };
    }

    /// <summary>
    /// Converts each node in turn through the node overload, which itself recurses into Node.
    /// </summary>
    public static V1.Contracts.ArchestraNodeCollection ConvertToV1(this V2.Contracts.ArchestraNodeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestraNodeCollection();

      foreach (V2.Contracts.ArchestraNode archestraNode in value)
      {
        collection.Add(archestraNode.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart, with identical ordering and null-element behaviour.
    /// </summary>
    public static V2.Contracts.ArchestraNodeCollection ConvertToV2(this V1.Contracts.ArchestraNodeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestraNodeCollection();

      foreach (V1.Contracts.ArchestraNode archestraNode in value)
      {
        collection.Add(archestraNode.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// ContinuationPoint is assigned untouched and TargetNodes is converted. A result with null
    /// TargetNodes throws when that member's overload is one of the null-checking ones here.
    /// </summary>
    public static V1.Contracts.ArchestraBrowseResult ConvertToV1(this V2.Contracts.ArchestraBrowseResult value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // The new result gets a freshly built TargetNodes collection from the nested conversion, not
      // the source collection object.
      return new V1.Contracts.ArchestraBrowseResult
               {
                 ContinuationPoint = value.ContinuationPoint,
                 TargetNodes = value.TargetNodes.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the browse-result conversion; ContinuationPoint is again carried over without
    /// change.
    /// </summary>
    public static V2.Contracts.ArchestraBrowseResult ConvertToV2(this V1.Contracts.ArchestraBrowseResult value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestraBrowseResult
      {
        ContinuationPoint = value.ContinuationPoint,
        TargetNodes = value.TargetNodes.ConvertToV2()
      };
    }

    /// <summary>
    /// Has no nested contracts, so Name and RelationshipID are simply assigned after the null
    /// check.
    /// </summary>
    public static V1.Contracts.ArchestrAContainedName ConvertToV1(this V2.Contracts.ArchestrAContainedName value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestrAContainedName {Name = value.Name, RelationshipID = value.RelationshipID};
    }

    /// <summary>
    /// Reverse of the contained-name conversion with the same two assignments.
    /// </summary>
    public static V2.Contracts.ArchestrAContainedName ConvertToV2(this V1.Contracts.ArchestrAContainedName value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestrAContainedName {Name = value.Name, RelationshipID = value.RelationshipID};
    }

    /// <summary>
    /// Converts contained names one by one in enumeration order. An empty input yields an empty
    /// collection.
    /// </summary>
    public static V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this V2.Contracts.ArchestrAContainedNameCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestrAContainedNameCollection();

      foreach (V2.Contracts.ArchestrAContainedName archestrAContainedName in value)
      {
        collection.Add(archestrAContainedName.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the contained-name collection conversion.
    /// </summary>
    public static V2.Contracts.ArchestrAContainedNameCollection ConvertToV2(this V1.Contracts.ArchestrAContainedNameCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestrAContainedNameCollection();

      foreach (V1.Contracts.ArchestrAContainedName archestrAContainedName in value)
      {
        collection.Add(archestrAContainedName.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Value is assigned as is while ValueEx is converted through its own overload. A property
    /// whose ValueEx is null converts only if that overload accepts null, which none of the
    /// class-type overloads in this class do.
    /// </summary>
    public static V1.Contracts.ArchestrAProperty ConvertToV1(this V2.Contracts.ArchestrAProperty value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // ID, IsDefault, Name and Type are plain assignments, so only ValueEx can fail here.
      return new V1.Contracts.ArchestrAProperty
               {
                 ID = value.ID,
                 IsDefault = value.IsDefault,
                 Name = value.Name,
                 Type = value.Type,
                 Value = value.Value,
                 ValueEx = value.ValueEx.ConvertToV1()    
               };
    }

    /// <summary>
    /// Reverse of the property conversion; ValueEx again recurses while the other five members are
    /// copied.
    /// </summary>
    public static V2.Contracts.ArchestrAProperty ConvertToV2(this V1.Contracts.ArchestrAProperty value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestrAProperty
      {
        ID = value.ID,
        IsDefault = value.IsDefault,
        Name = value.Name,
        Type = value.Type,
        Value = value.Value,
        ValueEx = value.ValueEx.ConvertToV2()
      };
    }

    /// <summary>
    /// Each property is converted in order, so a failure on any one element discards the whole
    /// result.
    /// </summary>
    public static V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this V2.Contracts.ArchestrAPropertyCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestrAPropertyCollection();

      foreach (V2.Contracts.ArchestrAProperty archestrAProperty in value)
      {
        collection.Add(archestrAProperty.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the property collection conversion.
    /// </summary>
    public static V2.Contracts.ArchestrAPropertyCollection ConvertToV2(this V1.Contracts.ArchestrAPropertyCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestrAPropertyCollection();

      foreach (V1.Contracts.ArchestrAProperty archestrAProperty in value)
      {
        collection.Add(archestrAProperty.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Properties is converted through its collection overload, and ID and Name are assigned. An
    /// attribute without a Properties collection throws when that overload null-checks.
    /// </summary>
    public static V1.Contracts.ArchestrAAttribute ConvertToV1(this V2.Contracts.ArchestrAAttribute value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestrAAttribute
               {
                 ID = value.ID,
                 Name = value.Name,
                 Properties = value.Properties.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the attribute conversion, recursing into Properties in the same way.
    /// </summary>
    public static V2.Contracts.ArchestrAAttribute ConvertToV2(this V1.Contracts.ArchestrAAttribute value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestrAAttribute
      {
        ID = value.ID,
        Name = value.Name,
        Properties = value.Properties.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts each attribute, and through it each of its properties, in enumeration order.
    /// </summary>
    public static V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this V2.Contracts.ArchestrAAttributeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestrAAttributeCollection();

      foreach (V2.Contracts.ArchestrAAttribute attribute in value)
      {
        collection.Add(attribute.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart; empty input gives an empty collection, and a null element throws.
    /// </summary>
    public static V2.Contracts.ArchestrAAttributeCollection ConvertToV2(this V1.Contracts.ArchestrAAttributeCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestrAAttributeCollection();

      foreach (V1.Contracts.ArchestrAAttribute attribute in value)
      {
        collection.Add(attribute.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Attributes and Properties are both converted, so one facet conversion walks two nested
    /// levels: attributes with their properties, and the facet's own properties. HasNamespace, Id
    /// and Name are assigned.
    /// </summary>
    public static V1.Contracts.ArchestrAFacet ConvertToV1(this V2.Contracts.ArchestrAFacet value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      // Attributes is evaluated before Properties in this initializer, so a missing Attributes
      // collection throws before Properties is examined.
      return new V1.Contracts.ArchestrAFacet
                 {
                   Attributes = value.Attributes.ConvertToV1(),
                   HasNamespace = value.HasNamespace,
                   Id = value.Id,
                   Name = value.Name,
                   Properties = value.Properties.ConvertToV1()
                 };
    }

    /// <summary>
    /// Reverse of the facet conversion, with the same two nested collections converted and the same
    /// scalars copied.
    /// </summary>
    public static V2.Contracts.ArchestrAFacet ConvertToV2(this V1.Contracts.ArchestrAFacet value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestrAFacet
      {
        Attributes = value.Attributes.ConvertToV2(),
        HasNamespace = value.HasNamespace,
        Id = value.Id,
        Name = value.Name,
        Properties = value.Properties.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts facets in order. Each element triggers the full attribute and property recursion of
    /// the facet overload.
    /// </summary>
    public static V1.Contracts.ArchestrAFacetCollection ConvertToV1(this V2.Contracts.ArchestrAFacetCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestrAFacetCollection();

      foreach (V2.Contracts.ArchestrAFacet facet in value)
      {
        collection.Add(facet.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the facet collection conversion.
    /// </summary>
    public static V2.Contracts.ArchestrAFacetCollection ConvertToV2(this V1.Contracts.ArchestrAFacetCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestrAFacetCollection();

      foreach (V1.Contracts.ArchestrAFacet facet in value)
      {
        collection.Add(facet.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// The deepest conversion in the class: ContainedName, Facets and Properties each recurse
    /// through their own overloads, while ID, IsTemplate, UniqueName and UserData are assigned. A
    /// null anywhere that reaches a null-checking overload aborts the whole entity with
    /// ArgumentNullException, so no half-converted entity is returned.
    /// </summary>
    public static V1.Contracts.ArchestrAEntity ConvertToV1(this V2.Contracts.ArchestrAEntity value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.ArchestrAEntity
               {
                 ContainedName = value.ContainedName.ConvertToV1(),
                 Facets = value.Facets.ConvertToV1(),
                 ID = value.ID,
                 IsTemplate = value.IsTemplate,
                 Properties = value.Properties.ConvertToV1(),
                 UniqueName = value.UniqueName,
                 UserData = value.UserData
               };
    }

    /// <summary>
    /// Reverse of the entity conversion, with the same three recursive members and four copied
    /// ones.
    /// </summary>
    public static V2.Contracts.ArchestrAEntity ConvertToV2(this V1.Contracts.ArchestrAEntity value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.ArchestrAEntity
      {
        ContainedName = value.ContainedName.ConvertToV2(),
        Facets = value.Facets.ConvertToV2(),
        ID = value.ID,
        IsTemplate = value.IsTemplate,
        Properties = value.Properties.ConvertToV2(),
        UniqueName = value.UniqueName,
        UserData = value.UserData
      };
    }

    /// <summary>
    /// Converts entities in enumeration order, each one running the full recursive entity
    /// conversion.
    /// </summary>
    public static V1.Contracts.ArchestrAEntityCollection ConvertToV1(this V2.Contracts.ArchestrAEntityCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.ArchestrAEntityCollection();

      foreach (V2.Contracts.ArchestrAEntity attribute in value)
      {
        collection.Add(attribute.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the entity collection conversion.
    /// </summary>
    public static V2.Contracts.ArchestrAEntityCollection ConvertToV2(this V1.Contracts.ArchestrAEntityCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.ArchestrAEntityCollection();

      foreach (V1.Contracts.ArchestrAEntity attribute in value)
      {
        collection.Add(attribute.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Name-based mapping with Attribute as the fallback. A filter type whose name V1 does not
    /// define is therefore treated as Attribute.
    /// </summary>
    public static V1.Contracts.FilterType ConvertToV1(this V2.Contracts.FilterType value)
    {
      V1.Contracts.FilterType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.FilterType.Attribute;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping, again falling back to Attribute for names V2 lacks.
    /// </summary>
    public static V2.Contracts.FilterType ConvertToV2(this V1.Contracts.FilterType value)
    {
      V2.Contracts.FilterType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.FilterType.Attribute;
      }

      return returnValue;
    }

    /// <summary>
    /// Name-based mapping with Equal as the fallback. An operator whose name V1 does not define
    /// becomes Equal instead of raising an error.
    /// </summary>
    public static V1.Contracts.BrowseFilterOperator ConvertToV1(this V2.Contracts.BrowseFilterOperator value)
    {
      V1.Contracts.BrowseFilterOperator returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.BrowseFilterOperator.Equal;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping with the same Equal fallback.
    /// </summary>
    public static V2.Contracts.BrowseFilterOperator ConvertToV2(this V1.Contracts.BrowseFilterOperator value)
    {
      V2.Contracts.BrowseFilterOperator returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.BrowseFilterOperator.Equal;
      }

      return returnValue;
    }

    /// <summary>
    /// Operator goes through the enum overload and Value through its own overload. A filter value
    /// with a null Value throws when that overload null-checks.
    /// </summary>
    public static V1.Contracts.BrowseFilterValue ConvertToV1(this V2.Contracts.BrowseFilterValue value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.BrowseFilterValue
               {
                 Operator = value.Operator.ConvertToV1(),
                 Value = value.Value.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the filter-value conversion, with both members converted the same way.
    /// </summary>
    public static V2.Contracts.BrowseFilterValue ConvertToV2(this V1.Contracts.BrowseFilterValue value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.BrowseFilterValue
      {
        Operator = value.Operator.ConvertToV2(),
        Value = value.Value.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts each filter value in order. A null element throws from the element overload.
    /// </summary>
    public static V1.Contracts.BrowseFilterValueCollection ConvertToV1(this V2.Contracts.BrowseFilterValueCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.BrowseFilterValueCollection();

      foreach (V2.Contracts.BrowseFilterValue filterValue in value)
      {
        collection.Add(filterValue.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart; empty input gives an empty collection.
    /// </summary>
    public static V2.Contracts.BrowseFilterValueCollection ConvertToV2(this V1.Contracts.BrowseFilterValueCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.BrowseFilterValueCollection();

      foreach (V1.Contracts.BrowseFilterValue filterValue in value)
      {
        collection.Add(filterValue.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Name-based mapping with Attribute as the fallback, the same default member name used by the
    /// filter-type mapping.
    /// </summary>
    public static V1.Contracts.ElementType ConvertToV1(this V2.Contracts.ElementType value)
    {
      V1.Contracts.ElementType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.ElementType.Attribute;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping, falling back to Attribute.
    /// </summary>
    public static V2.Contracts.ElementType ConvertToV2(this V1.Contracts.ElementType value)
    {
      V2.Contracts.ElementType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.ElementType.Attribute;
      }

      return returnValue;
    }

    /// <summary>
    /// AppliesTo, FilterValue and Type are each converted, and Name is assigned. An unmatched
    /// AppliesTo or Type name falls back silently when its overload is one of the enum mappings,
    /// while a missing FilterValue throws when its overload null-checks.
    /// </summary>
    public static V1.Contracts.BrowseFilterElement ConvertToV1(this V2.Contracts.BrowseFilterElement value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.BrowseFilterElement
               {
                 AppliesTo = value.AppliesTo.ConvertToV1(),
                 FilterValue = value.FilterValue.ConvertToV1(),
                 Name = value.Name,
                 Type = value.Type.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the filter-element conversion, with the same three converted members.
    /// </summary>
    public static V2.Contracts.BrowseFilterElement ConvertToV2(this V1.Contracts.BrowseFilterElement value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.BrowseFilterElement
      {
        AppliesTo = value.AppliesTo.ConvertToV2(),
        FilterValue = value.FilterValue.ConvertToV2(),
        Name = value.Name,
        Type = value.Type.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts filter elements in enumeration order into a new V1 collection.
    /// </summary>
    public static V1.Contracts.BrowseFilterElementCollection ConvertToV1(this V2.Contracts.BrowseFilterElementCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.BrowseFilterElementCollection();

      foreach (V2.Contracts.BrowseFilterElement filterValue in value)
      {
        collection.Add(filterValue.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the filter-element collection conversion.
    /// </summary>
    public static V2.Contracts.BrowseFilterElementCollection ConvertToV2(this V1.Contracts.BrowseFilterElementCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.BrowseFilterElementCollection();

      foreach (V1.Contracts.BrowseFilterElement filterValue in value)
      {
        collection.Add(filterValue.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// FilterName is assigned and Filters is converted, so one call walks elements, their filter
    /// values and each value's nested members.
    /// </summary>
    public static V1.Contracts.BrowseFilter ConvertToV1(this V2.Contracts.BrowseFilter value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.BrowseFilter
               {
                 FilterName = value.FilterName,
                 Filters = value.Filters.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the browse-filter conversion, recursing into Filters.
    /// </summary>
    public static V2.Contracts.BrowseFilter ConvertToV2(this V1.Contracts.BrowseFilter value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.BrowseFilter
      {
        FilterName = value.FilterName,
        Filters = value.Filters.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts each browse filter in order. A failure in any nested level discards the whole
    /// collection.
    /// </summary>
    public static V1.Contracts.BrowseFilterCollection ConvertToV1(this V2.Contracts.BrowseFilterCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.BrowseFilterCollection();

      foreach (V2.Contracts.BrowseFilter filterValue in value)
      {
        collection.Add(filterValue.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the browse-filter collection conversion.
    /// </summary>
    public static V2.Contracts.BrowseFilterCollection ConvertToV2(this V1.Contracts.BrowseFilterCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.BrowseFilterCollection();

      foreach (V1.Contracts.BrowseFilter filterValue in value)
      {
        collection.Add(filterValue.ConvertToV2());
      }

      return collection;
    }

    /// <summary>
    /// Name-based mapping with Unknown as the fallback, so an unmatched sort order name is reported
    /// as Unknown.
    /// </summary>
    public static V1.Contracts.SortOrder ConvertToV1(this V2.Contracts.SortOrder value)
    {
      V1.Contracts.SortOrder returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.SortOrder.Unknown;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping with the same Unknown fallback.
    /// </summary>
    public static V2.Contracts.SortOrder ConvertToV2(this V1.Contracts.SortOrder value)
    {
      V2.Contracts.SortOrder returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.SortOrder.Unknown;
      }

      return returnValue;
    }

    /// <summary>
    /// Name-based mapping with Text as the fallback. An auto-complete type name V1 does not define
    /// is treated as Text.
    /// </summary>
    public static V1.Contracts.AutoCompleteType ConvertToV1(this V2.Contracts.AutoCompleteType value)
    {
      V1.Contracts.AutoCompleteType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V1.Contracts.AutoCompleteType.Text;
      }

      return returnValue;
    }

    /// <summary>
    /// Reverse mapping, also falling back to Text.
    /// </summary>
    public static V2.Contracts.AutoCompleteType ConvertToV2(this V1.Contracts.AutoCompleteType value)
    {
      V2.Contracts.AutoCompleteType returnValue;

      if (!Enum.TryParse(value.ToString(), out returnValue))
      {
        returnValue = V2.Contracts.AutoCompleteType.Text;
      }

      return returnValue;
    }

    /// <summary>
    /// Name is assigned and Type is converted. When Type goes through the auto-complete enum
    /// mapping, an unmatched name arrives as Text.
    /// </summary>
    public static V1.Contracts.AutoCompleteInfo ConvertToV1(this V2.Contracts.AutoCompleteInfo value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V1.Contracts.AutoCompleteInfo
               {
                 Name = value.Name,
                 Type = value.Type.ConvertToV1()
               };
    }

    /// <summary>
    /// Reverse of the auto-complete info conversion.
    /// </summary>
    public static V2.Contracts.AutoCompleteInfo ConvertToV2(this V1.Contracts.AutoCompleteInfo value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      return new V2.Contracts.AutoCompleteInfo
      {
        Name = value.Name,
        Type = value.Type.ConvertToV2()
      };
    }

    /// <summary>
    /// Converts each entry in enumeration order. An empty input yields an empty collection, and a
    /// null entry throws.
    /// </summary>
    public static V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this V2.Contracts.AutoCompleteInfoCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V1.Contracts.AutoCompleteInfoCollection();

      foreach (V2.Contracts.AutoCompleteInfo filterValue in value)
      {
        collection.Add(filterValue.ConvertToV1());
      }

      return collection;
    }

    /// <summary>
    /// V1 to V2 counterpart of the auto-complete info collection conversion, with the same ordering
    /// and null handling.
    /// </summary>
    public static V2.Contracts.AutoCompleteInfoCollection ConvertToV2(this V1.Contracts.AutoCompleteInfoCollection value)
    {
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      var collection = new V2.Contracts.AutoCompleteInfoCollection();

      foreach (V1.Contracts.AutoCompleteInfo filterValue in value)
      {
        collection.Add(filterValue.ConvertToV2());
      }

      return collection;
    }
    #endregion

  }
}
