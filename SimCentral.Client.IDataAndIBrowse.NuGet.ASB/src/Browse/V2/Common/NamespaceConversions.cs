namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Common
{
    using System;
    using System.Linq;

    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts;

    using BrowseContracts = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts;

    /// <summary>
    /// Extension Metods on the contracts to convert between the different namespaces.
    /// </summary>
    public static class NamespaceConversions
    {
        #region Variant
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.Variant ConvertToV1(this BrowseContracts.Variant value)
        {
            // Null is rejected rather than mapped to null. Callers holding optional members must
            // test them before converting, because every nested conversion in this class goes
            // through a check like this.
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Length is copied, not recomputed from Payload, so the pair keeps exactly the values
            // the source had even if they disagree. Type is assigned directly, with none of the
            // name mapping the enum conversions below use.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.Variant()
            {
                Length = value.Length,
                Payload = value.Payload,
                Type = value.Type
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts.Variant ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.Variant value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // The same field-for-field copy is made in the V1 to V2 direction. Nothing here checks
            // Length against Payload.
            return new BrowseContracts.Variant()
            {
                Length = value.Length,
                Payload = value.Payload,
                Type = value.Type
            };
        }


        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static VariantCollection ConvertToV1(this BrowseContracts.VariantCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // VariantCollection is unqualified, so it resolves to the V1 contract through the
            // using directive. V2 types in this class are always reached through the
            // BrowseContracts alias or a full name, and an unqualified contract name here means
            // V1.
            VariantCollection result = new VariantCollection();

            // Items are converted in enumeration order and appended, so order, count and
            // duplicates carry over. An empty source yields an empty collection. A null item
            // throws from the item conversion, and the partly filled result is discarded.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.VariantCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.VariantCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A new collection is always built and the source is only enumerated. Both collections
            // end up holding separately converted items.
            BrowseContracts.VariantCollection result = new BrowseContracts.VariantCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestraRelationship
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipType ConvertToV1(this BrowseContracts.ArchestraRelationshipType value)
        {
            // TryParse overwrites this value on every path. Only the assignment inside the if
            // decides the fallback.
            ArchestraRelationshipType type = ArchestraRelationshipType.Hierarchical;
            // The member is matched by name, not by number. ToString gives the V2 member name and
            // TryParse looks that name up in the V1 enum, so the two enums may number their
            // members differently. The lookup is case-sensitive. A value with no name behaves
            // differently: for example, a V2 value cast from 42 becomes the string "42". TryParse
            // accepts that string and returns V1 value 42, even though V1 has no such member.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // A failed TryParse has already set the out variable to default, which is the
                // member numbered zero. This line is what makes Hierarchical the fallback for a V2
                // name that V1 lacks. Without it the fallback becomes whatever V1 numbers as zero.
                type = ArchestraRelationshipType.Hierarchical;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraRelationshipType ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipType value)
        {
            BrowseContracts.ArchestraRelationshipType type = BrowseContracts.ArchestraRelationshipType.Hierarchical;
            // This maps by name in the V1 to V2 direction. A V1 name that V2 lacks becomes
            // Hierarchical, and a value with no name passes through as its number.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // A failed TryParse leaves default(T), not Hierarchical, so this reassignment is
                // what sets the fallback.
                type = BrowseContracts.ArchestraRelationshipType.Hierarchical;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationship ConvertToV1(this BrowseContracts.ArchestraRelationship value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Type goes through the relationship-type conversion above, so a V2 type that V1
            // doesn't name becomes Hierarchical. Id, Name and NamespaceIdentifier are assigned
            // unchanged.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationship()
            {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraRelationship ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationship value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Type falls back to Hierarchical when V2 lacks the V1 name. The other members are
            // assigned unchanged.
            return new BrowseContracts.ArchestraRelationship()
            {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this BrowseContracts.ArchestraRelationshipCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipCollection();

            // Items are converted one by one in source order, and a null entry aborts the whole
            // collection.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraRelationshipCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraRelationshipCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestraRelationshipCollection result = new BrowseContracts.ArchestraRelationshipCollection();

            // Order and duplicates are kept, and an empty input gives an empty result.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestraBrowseNode
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseDirection ConvertToV1(this BrowseContracts.ArchestraBrowseDirection value)
        {
            ArchestraBrowseDirection type = ArchestraBrowseDirection.Unknown;
            // Direction is mapped by name. A V2 direction that V1 doesn't name becomes Unknown, so
            // after conversion a genuine Unknown can't be told apart from a member that had no V1
            // match.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // This is required because a failed TryParse leaves the zero member, which is
                // Unknown only if Unknown is numbered zero.
                type = ArchestraBrowseDirection.Unknown;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraBrowseDirection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseDirection value)
        {
            BrowseContracts.ArchestraBrowseDirection type = BrowseContracts.ArchestraBrowseDirection.Unknown;
            // This maps by name from V1 to V2, and an unmatched name falls back to Unknown.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // A failed TryParse has already written default(T), so this line is what makes
                // Unknown the result.
                type = BrowseContracts.ArchestraBrowseDirection.Unknown;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraSourceHandle ConvertToV1(this BrowseContracts.ArchestraSourceHandle value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // NodeId is converted through an extension call, so a null NodeId reaches the nested
            // conversion instead of failing here. The reference conversions in this class reject
            // null with ArgumentNullException. Its parameter name is always "value", so it doesn't
            // say which member was null.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraSourceHandle()
            {
                NodeId = value.NodeId.ConvertToV1(),
                SourceId = value.SourceId
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraSourceHandle ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraSourceHandle value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A null NodeId fails in the nested conversion, not with a NullReferenceException
            // here. SourceId is assigned as is.
            return new BrowseContracts.ArchestraSourceHandle()
            {
                NodeId = value.NodeId.ConvertToV2(),
                SourceId = value.SourceId
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNode ConvertToV1(this BrowseContracts.ArchestraBrowseNode value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // RelationshipIdSpecified is carried over unchanged next to RelationshipId, so a node
            // whose id is marked unspecified stays unspecified. Direction is remapped by name with
            // Unknown as the fallback. SrcHandle must be non-null, or its nested conversion
            // throws.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNode()
            {
                Direction = value.Direction.ConvertToV1(),
                NodeID = value.NodeID,
                RelationshipId = value.RelationshipId,
                RelationshipIdSpecified = value.RelationshipIdSpecified,
                SrcHandle = value.SrcHandle.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraBrowseNode ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNode value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // RelationshipId and RelationshipIdSpecified move together as a pair. Copying one
            // without the other would change whether the id counts as set on the V2 side.
            return new BrowseContracts.ArchestraBrowseNode()
            {
                Direction = value.Direction.ConvertToV2(),
                NodeID = value.NodeID,
                RelationshipId = value.RelationshipId,
                RelationshipIdSpecified = value.RelationshipIdSpecified,
                SrcHandle = value.SrcHandle.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this BrowseContracts.ArchestraBrowseNodeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNodeCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNodeCollection();

            // Each node is converted fully, including its source handle, so one bad node fails the
            // whole collection.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraBrowseNodeCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseNodeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestraBrowseNodeCollection result = new BrowseContracts.ArchestraBrowseNodeCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestraNode
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNode ConvertToV1(this BrowseContracts.ArchestraNode value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Node is converted by an extension call, so a null Node reaches the nested conversion
            // and fails there. ContainedName, UniqueName and UserData are assigned as is.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNode()
            {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV1(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraNode ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNode value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A null Node makes this whole conversion fail; there is no partial node with Node
            // left null.
            return new BrowseContracts.ArchestraNode()
            {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV2(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNodeCollection ConvertToV1(this BrowseContracts.ArchestraNodeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNodeCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNodeCollection();

            // Each node is converted in order, and a null node throws.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraNodeCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraNodeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestraNodeCollection result = new BrowseContracts.ArchestraNodeCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestraBrowseResult
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult ConvertToV1(this BrowseContracts.ArchestraBrowseResult value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A null TargetNodes makes the whole result conversion throw, even though
            // ContinuationPoint alone could be copied. ContinuationPoint is passed through
            // unchanged.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult()
            {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestraBrowseResult ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestraBrowseResult value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // TargetNodes must be non-null; an empty collection converts to an empty collection.
            return new BrowseContracts.ArchestraBrowseResult()
            {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV2()
            };
        }
        #endregion
        #region ArchestrAContainedName
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedName ConvertToV1(this BrowseContracts.ArchestrAContainedName value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedName()
            {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAContainedName ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedName value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            return new BrowseContracts.ArchestrAContainedName()
            {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this BrowseContracts.ArchestrAContainedNameCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedNameCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedNameCollection();

            // Each contained name keeps its position and duplicates are kept.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAContainedNameCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAContainedNameCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestrAContainedNameCollection result = new BrowseContracts.ArchestrAContainedNameCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestrAProperty
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAProperty ConvertToV1(this BrowseContracts.ArchestrAProperty value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Value and ValueEx are both carried. Value and Type are assigned directly, while
            // ValueEx goes through its own conversion, so a null ValueEx throws even when Value is
            // set.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAProperty()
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
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAProperty ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAProperty value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // ValueEx must be non-null for the conversion to succeed. The other members are
            // assigned as is.
            return new BrowseContracts.ArchestrAProperty()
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
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this BrowseContracts.ArchestrAPropertyCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAPropertyCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAPropertyCollection();

            // One property with a null ValueEx fails the whole collection.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAPropertyCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAPropertyCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestrAPropertyCollection result = new BrowseContracts.ArchestrAPropertyCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestrAAttribute
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttribute ConvertToV1(this BrowseContracts.ArchestrAAttribute value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Properties is converted element by element through the collection conversion. A null
            // Properties, or a null entry in it, makes the attribute conversion throw.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttribute()
            {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAAttribute ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttribute value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // An attribute needs a non-null Properties collection, which may be empty, to convert.
            return new BrowseContracts.ArchestrAAttribute()
            {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this BrowseContracts.ArchestrAAttributeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttributeCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttributeCollection();

            // Each attribute converts its own properties, so a failure may come from any depth.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAAttributeCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAAttributeCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestrAAttributeCollection result = new BrowseContracts.ArchestrAAttributeCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestrAFacet
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacet ConvertToV1(this BrowseContracts.ArchestrAFacet value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Attributes and Properties must both be non-null; either may be empty. HasNamespace,
            // Id and Name are assigned unchanged.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacet()
            {
                Attributes = value.Attributes.ConvertToV1(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAFacet ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacet value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Both nested collections are converted in full, so one null entry anywhere in a
            // facet's attributes or properties fails the whole facet.
            return new BrowseContracts.ArchestrAFacet()
            {
                Attributes = value.Attributes.ConvertToV2(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacetCollection ConvertToV1(this BrowseContracts.ArchestrAFacetCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacetCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacetCollection();

            // Facets are converted in order, each with its attributes and properties.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAFacetCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAFacetCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestrAFacetCollection result = new BrowseContracts.ArchestrAFacetCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region ArchestrAEntity
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntity ConvertToV1(this BrowseContracts.ArchestrAEntity value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // ContainedName, Facets and Properties each go through a nested conversion, and any of
            // them being null throws. An entity therefore needs all three populated, even if
            // empty. ID, IsTemplate, UniqueName and UserData are assigned unchanged.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntity()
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
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAEntity ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntity value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // The conversion is recursive through facets, attributes and properties, so the work
            // done and the failure points grow with the depth of the entity.
            return new BrowseContracts.ArchestrAEntity()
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
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection ConvertToV1(this BrowseContracts.ArchestrAEntityCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection();

            // Each entity converts its contained name, facets and properties, so the cost grows
            // with the whole tree, not just the count.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ArchestrAEntityCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ArchestrAEntityCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.ArchestrAEntityCollection result = new BrowseContracts.ArchestrAEntityCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region BrowseFilter
        #region BrowseFilterType
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.FilterType ConvertToV1(this BrowseContracts.FilterType value)
        {
            FilterType type = FilterType.Attribute;
            // An unmatched filter type becomes an Attribute filter instead of failing. The filter
            // then changes what it selects rather than raising an error.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // This is needed because a failed TryParse leaves the zero member, not necessarily
                // Attribute.
                type = FilterType.Attribute;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.FilterType ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.FilterType value)
        {
            BrowseContracts.FilterType type = BrowseContracts.FilterType.Attribute;
            // This is the same name-based mapping from V1 to V2, with Attribute as the fallback
            // for names V2 lacks.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = BrowseContracts.FilterType.Attribute;
            }

            return type;
        }
        #endregion
        #region BrowseFilterOperator
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterOperator ConvertToV1(this BrowseContracts.BrowseFilterOperator value)
        {
            BrowseFilterOperator type = BrowseFilterOperator.Equal;
            // An operator that V1 doesn't name becomes Equal. A filter using a V2-only operator
            // therefore turns into an equality test.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                // The fallback depends on this line, because a failed TryParse leaves default(T).
                type = BrowseFilterOperator.Equal;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterOperator ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterOperator value)
        {
            BrowseContracts.BrowseFilterOperator type = BrowseContracts.BrowseFilterOperator.Equal;
            // An operator mapped by name from V1 to V2 falls back to Equal when V2 has no member
            // of that name.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = BrowseContracts.BrowseFilterOperator.Equal;
            }

            return type;
        }
        #endregion
        #region BrowseFilterValue
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValue ConvertToV1(this BrowseContracts.BrowseFilterValue value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Operator and Value each go through their own conversion. Operator is remapped by
            // name, so an operator V1 lacks comes out as Equal. A null Value throws.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValue()
            {
                Operator = value.Operator.ConvertToV1(),
                Value = value.Value.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterValue ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValue value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A null Value fails the conversion, and an operator name V2 lacks becomes Equal.
            return new BrowseContracts.BrowseFilterValue()
            {
                Operator = value.Operator.ConvertToV2(),
                Value = value.Value.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValueCollection ConvertToV1(this BrowseContracts.BrowseFilterValueCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValueCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValueCollection();

            // Filter values are converted in order, with operators remapped by name.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterValueCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterValueCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.BrowseFilterValueCollection result = new BrowseContracts.BrowseFilterValueCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region BrowseFilterElementType
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ElementType ConvertToV1(this BrowseContracts.ElementType value)
        {
            ElementType type = ElementType.Attribute;
            // An element type mapped by name falls back to Attribute when the V1 enum lacks the
            // name.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = ElementType.Attribute;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.ElementType ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.ElementType value)
        {
            BrowseContracts.ElementType type = BrowseContracts.ElementType.Attribute;
            // This maps by name from V1 to V2 with the same Attribute fallback.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = BrowseContracts.ElementType.Attribute;
            }

            return type;
        }
        #endregion
        #region BrowseFilterElement
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElement ConvertToV1(this BrowseContracts.BrowseFilterElement value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // AppliesTo and Type are remapped through the conversions above, so a filter element
            // can come out with a different AppliesTo or Type than it went in with. A null
            // FilterValue throws.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElement()
            {
                AppliesTo = value.AppliesTo.ConvertToV1(),
                FilterValue = value.FilterValue.ConvertToV1(),
                Name = value.Name,
                Type = value.Type.ConvertToV1()
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterElement ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElement value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // FilterValue must be non-null, and Name is assigned unchanged.
            return new BrowseContracts.BrowseFilterElement()
            {
                AppliesTo = value.AppliesTo.ConvertToV2(),
                FilterValue = value.FilterValue.ConvertToV2(),
                Name = value.Name,
                Type = value.Type.ConvertToV2()
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElementCollection ConvertToV1(this BrowseContracts.BrowseFilterElementCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElementCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElementCollection();

            // Filter elements keep their order, and a null element throws.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterElementCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterElementCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.BrowseFilterElementCollection result = new BrowseContracts.BrowseFilterElementCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #region BrowseFilter
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilter ConvertToV1(this BrowseContracts.BrowseFilter value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Filters must be non-null; an empty collection gives a filter with no elements.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilter()
            {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV1(),
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilter ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilter value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // A null Filters throws. FilterName is assigned unchanged.
            return new BrowseContracts.BrowseFilter()
            {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV2(),
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection ConvertToV1(this BrowseContracts.BrowseFilterCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection();

            // Filters are converted in order, and each filter needs a non-null Filters collection.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.BrowseFilterCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.BrowseFilterCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.BrowseFilterCollection result = new BrowseContracts.BrowseFilterCollection();

            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
        #endregion
        #region SortOrder
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SortOrder ConvertToV1(this BrowseContracts.SortOrder value)
        {
            SortOrder type = SortOrder.Unknown;
            // A sort order that V1 doesn't name becomes Unknown rather than being rejected.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = SortOrder.Unknown;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.SortOrder ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.SortOrder value)
        {
            BrowseContracts.SortOrder type = BrowseContracts.SortOrder.Unknown;
            // This maps by name from V1 to V2, and an unmatched name becomes Unknown.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = BrowseContracts.SortOrder.Unknown;
            }

            return type;
        }
        #endregion
        #region AutoCompleteInfo
        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteType ConvertToV1(this BrowseContracts.AutoCompleteType value)
        {
            AutoCompleteType type = AutoCompleteType.Text;
            // An auto-complete type that V1 doesn't name becomes Text.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = AutoCompleteType.Text;
            }

            return type;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.AutoCompleteType ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteType value)
        {
            BrowseContracts.AutoCompleteType type = BrowseContracts.AutoCompleteType.Text;
            // This maps by name from V1 to V2, and an unmatched name becomes Text.
            if (!Enum.TryParse(value.ToString(), out type))
            {
                type = BrowseContracts.AutoCompleteType.Text;
            }

            return type;
        }


        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfo ConvertToV1(this BrowseContracts.AutoCompleteInfo value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Type falls back to Text when V1 lacks the name, and Name is assigned unchanged.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfo()
            {
                Name = value.Name,
                Type = value.Type.ConvertToV1(),
            };
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.AutoCompleteInfo ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfo value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            // Type falls back to Text when V2 lacks the name.
            return new BrowseContracts.AutoCompleteInfo()
            {
                Name = value.Name,
                Type = value.Type.ConvertToV2(),
            };
        }

        /// <summary>
        /// Conversion from Browse V2 to V1
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this BrowseContracts.AutoCompleteInfoCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfoCollection result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfoCollection();

            // Entries keep their order, and a null entry throws.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV1());
            }

            return result;
        }

        /// <summary>
        /// Conversion from Browse V1 to V2
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <returns>convreted value</returns>
        public static BrowseContracts.AutoCompleteInfoCollection ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts.AutoCompleteInfoCollection value)
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }

            BrowseContracts.AutoCompleteInfoCollection result = new BrowseContracts.AutoCompleteInfoCollection();

            // Entries keep their order, and auto-complete types V2 lacks become Text.
            foreach (var item in value)
            {
                result.Add(item.ConvertToV2());
            }

            return result;
        }
        #endregion
    }
}
