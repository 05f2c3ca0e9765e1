/*
 * Converts the runtime contract types between their V1 and V2 forms through pairs of extension
 * methods. All of them are named ConvertToV1 or ConvertToV2, so the compiler picks the overload
 * from the receiver's static type. Each method throws ArgumentNullException for a null receiver,
 * then builds a new target object and assigns the matching members. Composite types convert their
 * nested contract members by calling these overload names again. Collection methods fill a new
 * collection with each element converted. No state is shared, so calls can come in any order.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    using System;
    using Variant = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.Variant;
    using VariantV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.Variant;
    using ASBStatus = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ASBStatus;
    using ASBStatusV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ASBStatus;
    using ItemIdentity = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemIdentity;
    using ItemIdentityV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemIdentity;
    using ItemStatus = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemStatus;
    using ItemStatusV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemStatus;
    using WriteValue = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.WriteValue;
    using WriteValueV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.WriteValue;
    using RuntimeValue = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.RuntimeValue;
    using RuntimeValueV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.RuntimeValue;
    using ItemWriteComplete = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemWriteComplete;
    using ItemWriteCompleteV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemWriteComplete;
    using MonitoredItem = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.MonitoredItem;
    using MonitoredItemV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.MonitoredItem;
    using ItemRegistration = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemRegistration;
    using ItemRegistrationV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemRegistration;
    using MonitoredItemValue = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.MonitoredItemValue;
    using MonitoredItemValueV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.MonitoredItemValue;
    using ItemIdentityCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemIdentityCollection;
    using ItemIdentityCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemIdentityCollection;
    using ItemStatusCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemStatusCollection;
    using ItemStatusCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemStatusCollection;
    using RuntimeValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.RuntimeValueCollection;
    using RuntimeValueCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.RuntimeValueCollection;
    using WriteValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.WriteValueCollection;
    using WriteValueCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.WriteValueCollection;
    using UserToken = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.UserToken;
    using UserTokenV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.UserToken;
    using ItemWriteCompleteCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemWriteCompleteCollection;
    using ItemWriteCompleteCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemWriteCompleteCollection;
    using MonitoredItemCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.MonitoredItemCollection;
    using MonitoredItemCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.MonitoredItemCollection;
    using ItemRegistrationCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.ItemRegistrationCollection;
    using ItemRegistrationCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.ItemRegistrationCollection;
    using MonitoredItemValueCollection = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V1.Contracts.MonitoredItemValueCollection;
    using MonitoredItemValueCollectionV2 = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts.MonitoredItemValueCollection;

    #region NamespaceConversions
    /// <summary>
    /// Namespace Conversion Methods
    /// </summary>
    public static class NamespaceConversions
    {
        #region Variant
        /// <summary>
        /// Builds a new V1 Variant whose Length, Payload and Type are the V2 values assigned as
        /// they are, with no translation, so the two versions differ only in contract type.
        /// </summary>
        public static Variant ConvertToV1(this VariantV2 value)
        {
            // Because this is an extension method, calling value.ConvertToV1() on a null reference
            // still enters this method and reaches this check, rather than failing with
            // NullReferenceException at the call site.
            if (value == null)
            {
                // The parameter name reported is always "value", even when this is thrown from a
                // nested conversion. Only the stack trace shows which member was null.
                throw new ArgumentNullException("value");
            }

            return new Variant()
            {
                Length = value.Length,
                Payload = value.Payload,
                Type = value.Type
            };
        }

        /// <summary>
        /// Reverse of the V1 Variant conversion, using the same three members. Converting a Variant
        /// to V2 and back gives a new object whose Length, Payload and Type equal the original's.
        /// </summary>
        public static VariantV2 ConvertToV2(this Variant value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new VariantV2()
            {
                Length = value.Length,
                Payload = value.Payload,
                Type = value.Type
            };
        }
        #endregion

        #region ASBStatus
        /// <summary>
        /// Count and Payload are the only members set on the new V1 status. Neither is checked
        /// against the other; for example, a Count of 3 is carried over whatever Payload holds.
        /// </summary>
        public static ASBStatus ConvertToV1(this ASBStatusV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ASBStatus()
            {
                Count = value.Count,
                Payload = value.Payload
            };
        }

        /// <summary>
        /// Mirror of the V1 status conversion. The same two members are assigned in the other
        /// direction, with no translation.
        /// </summary>
        public static ASBStatusV2 ConvertToV2(this ASBStatus value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ASBStatusV2()
            {
                Count = value.Count,
                Payload = value.Payload
            };
        }
        #endregion

        #region ItemIdentity
        /// <summary>
        /// Copies all six identity members into a new V1 ItemIdentity. IdSpecified is carried along
        /// with Id, so a source whose IdSpecified is false yields a target that also reports Id as
        /// not set, even though the Id value itself is copied too.
        /// </summary>
        public static ItemIdentity ConvertToV1(this ItemIdentityV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemIdentity()
            {
                ContextName = value.ContextName,
                Id = value.Id,
                IdSpecified = value.IdSpecified,
                Name = value.Name,
                ReferenceType = value.ReferenceType,
                Type = value.Type
            };
        }

        /// <summary>
        /// Reverse of the V1 identity conversion. The ItemIdentity collection methods below call it
        /// once per element.
        /// </summary>
        public static ItemIdentityV2 ConvertToV2(this ItemIdentity value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemIdentityV2()
            {
                ContextName = value.ContextName,
                Id = value.Id,
                IdSpecified = value.IdSpecified,
                Name = value.Name,
                ReferenceType = value.ReferenceType,
                Type = value.Type
            };
        }
        #endregion

        #region ItemStatus
        /// <summary>
        /// Copies ErrorCode together with ErrorCodeSpecified. The nested Item goes through another
        /// ConvertToV1 call instead of being assigned directly. If that call binds to an overload
        /// in this class and Item is null, its null check throws, so a status without an item
        /// cannot be converted.
        /// </summary>
        public static ItemStatus ConvertToV1(this ItemStatusV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemStatus()
            {
                ErrorCode = value.ErrorCode,
                ErrorCodeSpecified = value.ErrorCodeSpecified,
                Item = value.Item.ConvertToV1()
            };
        }

        /// <summary>
        /// Reverse of the V1 status conversion. It has the same shape: two plain members plus Item
        /// converted through a nested ConvertToV2 call.
        /// </summary>
        public static ItemStatusV2 ConvertToV2(this ItemStatus value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemStatusV2()
            {
                ErrorCode = value.ErrorCode,
                ErrorCodeSpecified = value.ErrorCodeSpecified,
                Item = value.Item.ConvertToV2()
            };
        }
        #endregion

        #region WriteValue
        /// <summary>
        /// Converts a write request. Comment, HasQT and Timestamp pass through unchanged together
        /// with their Specified flags, while Status and Value are converted by nested ConvertToV1
        /// calls.
        /// </summary>
        public static WriteValue ConvertToV1(this WriteValueV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // The nested conversions run while this object initializer is evaluated. If one of
            // them throws, the new WriteValue is never returned, so a caller never sees a partly
            // filled result.
            return new WriteValue()
            {
                Comment = value.Comment,
                HasQT = value.HasQT,
                HasQTSpecified = value.HasQTSpecified,
                Status = value.Status.ConvertToV1(),
                Timestamp = value.Timestamp,
                TimestampSpecified = value.TimestampSpecified,
                Value = value.Value.ConvertToV1()
            };
        }

        /// <summary>
        /// Reverse of the V1 write conversion. It assigns the same seven members, with Status and
        /// Value again converted by nested ConvertToV2 calls.
        /// </summary>
        public static WriteValueV2 ConvertToV2(this WriteValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new WriteValueV2()
            {
                Comment = value.Comment,
                HasQT = value.HasQT,
                HasQTSpecified = value.HasQTSpecified,
                Status = value.Status.ConvertToV2(),
                Timestamp = value.Timestamp,
                TimestampSpecified = value.TimestampSpecified,
                Value = value.Value.ConvertToV2()
            };
        }
        #endregion

        #region RuntimeValue
        /// <summary>
        /// Converts a read value: Status and Value through nested ConvertToV1 calls, and Timestamp
        /// with its Specified flag copied directly. A source whose TimestampSpecified is false
        /// keeps false on the target, so the copied Timestamp still reads as absent.
        /// </summary>
        public static RuntimeValue ConvertToV1(this RuntimeValueV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new RuntimeValue()
            {
                Status = value.Status.ConvertToV1(),
                Timestamp = value.Timestamp,
                TimestampSpecified = value.TimestampSpecified,
                Value = value.Value.ConvertToV1()
            };
        }

        /// <summary>
        /// Reverse of the V1 read-value conversion. The RuntimeValue collection method below calls
        /// it for each element.
        /// </summary>
        public static RuntimeValueV2 ConvertToV2(this RuntimeValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new RuntimeValueV2()
            {
                Status = value.Status.ConvertToV2(),
                Timestamp = value.Timestamp,
                TimestampSpecified = value.TimestampSpecified,
                Value = value.Value.ConvertToV2()
            };
        }
        #endregion

        #region ItemWriteComplete
        /// <summary>
        /// Converts a write completion. Status goes through a nested ConvertToV1 call, and
        /// WriteHandle and WriteHandleSpecified are copied unchanged, so the handle keeps its
        /// value.
        /// </summary>
        public static ItemWriteComplete ConvertToV1(this ItemWriteCompleteV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemWriteComplete()
            {
                Status = value.Status.ConvertToV1(),
                WriteHandle = value.WriteHandle,
                WriteHandleSpecified = value.WriteHandleSpecified,
            };
        }

        /// <summary>
        /// Reverse of the V1 completion conversion. A null Status fails in the nested ConvertToV2
        /// call in the same way.
        /// </summary>
        public static ItemWriteCompleteV2 ConvertToV2(this ItemWriteComplete value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemWriteCompleteV2()
            {
                Status = value.Status.ConvertToV2(),
                WriteHandle = value.WriteHandle,
                WriteHandleSpecified = value.WriteHandleSpecified
            };
        }
        #endregion

        #region MonitoredItem
        /// <summary>
        /// Converts a monitoring request. Item, UserData and ValueDeadband go through nested
        /// ConvertToV1 calls; Active, SampleInterval and TimeDeadband are copied. SampleInterval is
        /// the only copied member here without a Specified flag alongside it.
        /// </summary>
        public static MonitoredItem ConvertToV1(this MonitoredItemV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Any of the three nested members being null makes its call throw when that call binds
            // to an overload of this class, so all three must be present for the conversion to
            // succeed.
            return new MonitoredItem()
            {
                Active = value.Active,
                ActiveSpecified = value.ActiveSpecified,
                Item = value.Item.ConvertToV1(),
                SampleInterval = value.SampleInterval,
                TimeDeadband = value.TimeDeadband,
                TimeDeadbandSpecified = value.TimeDeadbandSpecified,
                UserData = value.UserData.ConvertToV1(),
                ValueDeadband = value.ValueDeadband.ConvertToV1()
            };
        }

        /// <summary>
        /// Reverse of the V1 monitoring conversion. It has the same eight assignments in the other
        /// direction, with the same three nested conversions.
        /// </summary>
        public static MonitoredItemV2 ConvertToV2(this MonitoredItem value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new MonitoredItemV2()
            {
                Active = value.Active,
                ActiveSpecified = value.ActiveSpecified,
                Item = value.Item.ConvertToV2(),
                SampleInterval = value.SampleInterval,
                TimeDeadband = value.TimeDeadband,
                TimeDeadbandSpecified = value.TimeDeadbandSpecified,
                UserData = value.UserData.ConvertToV2(),
                ValueDeadband = value.ValueDeadband.ConvertToV2()
            };
        }
        #endregion

        #region ItemRegistration
        /// <summary>
        /// Sets only Id and WriteCapability, each with its Specified flag. There is no nested
        /// conversion, so apart from a null receiver no member value makes this method throw.
        /// </summary>
        public static ItemRegistration ConvertToV1(this ItemRegistrationV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new ItemRegistration()
            {
                Id = value.Id,
                IdSpecified = value.IdSpecified,
                WriteCapability = value.WriteCapability,
                WriteCapabilitySpecified = value.WriteCapabilitySpecified,
            };
        }
        /// <summary>
        /// Reverse of the V1 registration conversion. The ItemRegistration collection methods call
        /// it once per element.
        /// </summary>
        public static ItemRegistrationV2 ConvertToV2(this ItemRegistration value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return new ItemRegistrationV2()
            {
                Id = value.Id,
                IdSpecified = value.IdSpecified,
                WriteCapability = value.WriteCapability,
                WriteCapabilitySpecified = value.WriteCapabilitySpecified
            };
        }
        #endregion

        #region MonitoredItemValue
        /// <summary>
        /// Every member here, Item, UserData and Value, is converted by a nested call, and none is
        /// assigned directly. A null in any of them stops the conversion when that call binds to an
        /// overload of this class.
        /// </summary>
        public static MonitoredItemValue ConvertToV1(this MonitoredItemValueV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new MonitoredItemValue()
            {
                Item = value.Item.ConvertToV1(),
                UserData = value.UserData.ConvertToV1(),
                Value = value.Value.ConvertToV1()
            };
        }
        /// <summary>
        /// Reverse of the V1 monitored-value conversion. It uses the same three nested conversions,
        /// in ConvertToV2 form.
        /// </summary>
        public static MonitoredItemValueV2 ConvertToV2(this MonitoredItemValue value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            return new MonitoredItemValueV2()
            {
                Item = value.Item.ConvertToV2(),
                UserData = value.UserData.ConvertToV2(),
                Value = value.Value.ConvertToV2()
            };
        }
        #endregion

        #region Collections
        /// <summary>
        /// Builds a new V1 collection holding each element converted by the ItemIdentityV2
        /// overload. An empty source yields an empty collection, not null. A null element throws
        /// ArgumentNullException from that overload. The partly filled collection is then
        /// discarded, because it is returned only after every element has converted.
        /// </summary>
        public static ItemIdentityCollection ConvertToV1(this ItemIdentityCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemIdentityCollection collection = new ItemIdentityCollection();
            // The loop variable is typed ItemIdentityV2, so the call below binds to the
            // single-item overload in this class. Elements are converted in the order the source
            // enumerates them.
            foreach (ItemIdentityV2 id in value)
            {
                collection.Add(id.ConvertToV1());
            }

            // The result is always a new collection object, even when the source is empty.
            return collection;
        }

        /// <summary>
        /// Reverse of the V1 identity collection conversion. It has the same rules: a null source
        /// throws, an empty source gives an empty result, and a null element aborts the whole call.
        /// </summary>
        public static ItemIdentityCollectionV2 ConvertToV2(this ItemIdentityCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemIdentityCollectionV2 collection = new ItemIdentityCollectionV2();
            foreach (ItemIdentity id in value)
            {
                collection.Add(id.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Each ItemStatusV2 is converted with its nested Item. One status whose Item is null
        /// therefore fails the whole collection, not just that entry.
        /// </summary>
        public static ItemStatusCollection ConvertToV1(this ItemStatusCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemStatusCollection collection = new ItemStatusCollection();
            foreach (ItemStatusV2 status in value)
            {
                collection.Add(status.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 status collection conversion. Each element's nested Item conversion
        /// can abort the loop in the same way.
        /// </summary>
        public static ItemStatusCollectionV2 ConvertToV2(this ItemStatusCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemStatusCollectionV2 collection = new ItemStatusCollectionV2();
            foreach (ItemStatus status in value)
            {
                collection.Add(status.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Converts each read value, including its nested Status and Value, in enumeration order. A
        /// source of three values yields a collection built from three converted values.
        /// </summary>
        public static RuntimeValueCollection ConvertToV1(this RuntimeValueCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            RuntimeValueCollection collection = new RuntimeValueCollection();
            foreach (RuntimeValueV2 rv in value)
            {
                collection.Add(rv.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 read-value collection conversion. It uses the single-item RuntimeValue
        /// overload for each element.
        /// </summary>
        public static RuntimeValueCollectionV2 ConvertToV2(this RuntimeValueCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            RuntimeValueCollectionV2 collection = new RuntimeValueCollectionV2();
            foreach (RuntimeValue rv in value)
            {
                collection.Add(rv.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Each write request is converted with its nested Status and Value. A failure on any
        /// element ends the loop, and no collection is returned.
        /// </summary>
        public static WriteValueCollection ConvertToV1(this WriteValueCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            WriteValueCollection collection = new WriteValueCollection();
            foreach (WriteValueV2 wv in value)
            {
                collection.Add(wv.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 write collection conversion. It has the same per-element rules.
        /// </summary>
        public static WriteValueCollectionV2 ConvertToV2(this WriteValueCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            WriteValueCollectionV2 collection = new WriteValueCollectionV2();
            foreach (WriteValue wv in value)
            {
                collection.Add(wv.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Copies every token member as it stands: Encryption, HostName, IdType, LocationID,
        /// Password, SamlToken, UserName, Validity and X509Certificate, plus the Encryption, IdType
        /// and Validity Specified flags. Nothing is converted or checked, so null or empty members
        /// arrive on the target unchanged.
        /// </summary>
        public static UserToken ConvertToV1(this UserTokenV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new UserToken()
            {
                Encryption = value.Encryption,
                EncryptionSpecified = value.EncryptionSpecified,
                HostName = value.HostName,
                IdType = value.IdType,
                IdTypeSpecified = value.IdTypeSpecified,
                LocationID = value.LocationID,
                Password = value.Password,
                SamlToken = value.SamlToken,
                UserName = value.UserName,
                Validity = value.Validity,
                ValiditySpecified = value.ValiditySpecified,
                X509Certificate = value.X509Certificate
            };
        }

        /// <summary>
        /// Reverse of the V1 token conversion. It makes the same twelve assignments in the other
        /// direction and has no nested calls.
        /// </summary>
        public static UserTokenV2 ConvertToV2(this UserToken value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            return new UserTokenV2()
            {
                Encryption = value.Encryption,
                EncryptionSpecified = value.EncryptionSpecified,
                HostName = value.HostName,
                IdType = value.IdType,
                IdTypeSpecified = value.IdTypeSpecified,
                LocationID = value.LocationID,
                Password = value.Password,
                SamlToken = value.SamlToken,
                UserName = value.UserName,
                Validity = value.Validity,
                ValiditySpecified = value.ValiditySpecified,
                X509Certificate = value.X509Certificate
            };
        }
        
        /// <summary>
        /// Converts each write completion, including its nested Status. An empty source returns an
        /// empty collection.
        /// </summary>
        public static ItemWriteCompleteCollection ConvertToV1(this ItemWriteCompleteCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemWriteCompleteCollection collection = new ItemWriteCompleteCollection();
            foreach (ItemWriteCompleteV2 wc in value)
            {
                collection.Add(wc.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 completion collection conversion. It uses the single-item
        /// ItemWriteComplete overload for each element.
        /// </summary>
        public static ItemWriteCompleteCollectionV2 ConvertToV2(this ItemWriteCompleteCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemWriteCompleteCollectionV2 collection = new ItemWriteCompleteCollectionV2();
            foreach (ItemWriteComplete wc in value)
            {
                collection.Add(wc.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Each monitoring request is converted with its three nested members. The first element
        /// that cannot be converted ends the call with an exception.
        /// </summary>
        public static MonitoredItemCollection ConvertToV1(this MonitoredItemCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            MonitoredItemCollection collection = new MonitoredItemCollection();
            foreach (MonitoredItemV2 mi in value)
            {
                collection.Add(mi.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 monitoring collection conversion. It has the same per-element
        /// behaviour.
        /// </summary>
        public static MonitoredItemCollectionV2 ConvertToV2(this MonitoredItemCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            MonitoredItemCollectionV2 collection = new MonitoredItemCollectionV2();
            foreach (MonitoredItem mi in value)
            {
                collection.Add(mi.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Registrations have no nested members, so the only element that fails here is a null one,
        /// which the single-item overload rejects.
        /// </summary>
        public static ItemRegistrationCollection ConvertToV1(this ItemRegistrationCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemRegistrationCollection collection = new ItemRegistrationCollection();
            foreach (ItemRegistrationV2 item in value)
            {
                collection.Add(item.ConvertToV1());
            }

            return collection;
        }

        /// <summary>
        /// Reverse of the V1 registration collection conversion. Elements are converted in the
        /// order the source enumerates them.
        /// </summary>
        public static ItemRegistrationCollectionV2 ConvertToV2(this ItemRegistrationCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            ItemRegistrationCollectionV2 collection = new ItemRegistrationCollectionV2();
            foreach (ItemRegistration item in value)
            {
                collection.Add(item.ConvertToV2());
            }

            return collection;
        }
        
        /// <summary>
        /// Each monitored value is converted with its Item, UserData and Value. A null in any of
        /// them for any element aborts the whole collection.
        /// </summary>
        public static MonitoredItemValueCollection ConvertToV1(this MonitoredItemValueCollectionV2 value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            MonitoredItemValueCollection collection = new MonitoredItemValueCollection();
            foreach (MonitoredItemValueV2 item in value)
            {
                collection.Add(item.ConvertToV1());
            }

            return collection;
        }
        /// <summary>
        /// Reverse of the V1 monitored-value collection conversion. It follows the same rules for a
        /// null source, empty input and a failing element.
        /// </summary>
        public static MonitoredItemValueCollectionV2 ConvertToV2(this MonitoredItemValueCollection value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            MonitoredItemValueCollectionV2 collection = new MonitoredItemValueCollectionV2();
            foreach (MonitoredItemValue item in value)
            {
                collection.Add(item.ConvertToV2());
            }

            return collection;
        }
        #endregion
    }
    #endregion
}
