/*
 * Represents one plotted variable of a trend, identified by VariablePrimaryKey, and keeps its live
 * value, units and staleness in step with the server. Data comes in two ways: ProcessEntity
 * unmarshals entity properties, and once RegisterPropertiesForIData has subscribed the variable,
 * ProcessIDataUpdate turns static-value updates into ServerValue, IsStale and IsValidSimObject.
 * Outgoing changes go out as ItemMsg entries of type "TrendTimeSeries", keyed by
 * VariablePrimaryKey. Each entry sits in a UnitOfWorkMsg that CreateUowMsg addresses to the owning
 * plot, and is sent through ServerFactory.ClientDataAccess. Every send is skipped while
 * ServerFactory.ClientDataModel is null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    public class TrendTimeSeries : PlotPointSeries, ITrendTimeSeries
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(TrendTimeSeries));
        private readonly ISimObject owner;
        /// <summary>
        /// The same empty collection instance is returned as OwnerCollection for the life of the
        /// series.
        /// </summary>
        private readonly ISimObjectCollection emptyCollections = new SimObjectCollection<ISimObject>();
        private string variablePrimaryKey;
        private string displayUnit;
        private bool isUnitsSetByUser;
        private bool isFirst;
        /// <summary>
        /// Null means there is no value yet, or the sim object is gone; leaving null is what drives
        /// the YAxisChanged notification in ServerValue.
        /// </summary>
        private double? serverValue;
        private bool isStale;
        private string simObjectDisplayUnit;
        private bool isValidSimObject;
        /// <summary>
        /// Every series starts with the name "TrendTimeSeries1" and a zero display range.
        /// ownerObject is kept both by the base and in owner, which CreateUowMsg uses to address
        /// server messages.
        /// </summary>
        public TrendTimeSeries(IPlot ownerObject)
            : base(ownerObject, "TrendTimeSeries1", "TrendTimeSeries")
        {
            DisplayMax = 0.0;
            DisplayMin = 0.0;
            owner = ownerObject;
        }
        /// <summary>
        /// Gets or sets the VariablePrimaryKey
        /// </summary>
        public string VariablePrimaryKey
        {
            get { return variablePrimaryKey; }
            set
            {
                if (variablePrimaryKey == value) return;
                variablePrimaryKey = value;
                OnPropertyChanged("VariablePrimaryKey");
            }
        }

        public override string PlottableItemName => VariablePrimaryKey;

        /// <summary>
        /// Strips a trailing element index, so "A.B[3]" gives "A.B". A key without '[', or with '['
        /// only at position 0, is returned unchanged.
        /// </summary>
        public string VariableName
        {
            get
            {
                string name = VariablePrimaryKey;
                int index = VariablePrimaryKey.LastIndexOf('[');
                if (index > 0)
                {
                    name = VariablePrimaryKey.Substring(0, index);
                }
                return name;
            }
        }

        /// <summary>
        /// Returns the text between the last '[' and the last ']'. For "A.B[3]", index is 3 and
        /// endIndex is 5, so Substring(4, 1) gives "3". Returns null when there is no '[' after
        /// position 0.
        /// </summary>
        public string VariableElement
        {
            get
            {
                string elementValue = null;
                int index = VariablePrimaryKey.LastIndexOf('[');
                if (index > 0)
                {
                    int endIndex = VariablePrimaryKey.LastIndexOf(']');
                    elementValue = VariablePrimaryKey.Substring(index + 1, endIndex - index - 1);
                }
                return elementValue;
            }
        }

        public bool IsStale
        {
            get { return isStale; }
            set
            {
                if (isStale == value) return;
                isStale = value;
                OnPropertyChanged("IsStale");
                // Becoming stale discards the plotted points; becoming fresh again does not bring
                // them back.
                if (isStale) { Data.Clear(); }
            }
        }

        public double? ServerValue
        {
            get { return serverValue; }
            set
            {
                if (serverValue == value) return;
                bool currentserverValue = serverValue != null;
                serverValue = value;
                // Equal values return early, so this fires only when the value goes from null to a
                // number, for example on the first update after ClearServerValue.
                if (!currentserverValue) { OnPropertyChanged("YAxisChanged"); }
                OnPropertyChanged("ServerValue");
            }
        }

        public string SimObjectDisplayUnit
        {
            get { return simObjectDisplayUnit; }
            set
            {
                if (simObjectDisplayUnit == value) return;
                simObjectDisplayUnit = value;
                OnPropertyChanged("SimObjectDisplayUnit");
            }
        }

        public double Size { get; set; }

        [MarshalKey]
        public long ModelObjectKey { get; set; }

        public string DisplayUnit
        {
            get { return displayUnit; }
            set
            {
                // The early return compares against the stored, already converted display name,
                // while the incoming value is converted through BaseUomConverter with the
                // inherited VarType before it is stored.
                if (displayUnit == value) return;
                //It is storing DisplayName in display unit
                displayUnit = BaseUomConverter.GetUOMDisplayName(VarType, value);
                OnPropertyChanged("DisplayUnit");
            }
        }

        public bool IsUnitsSetByUser
        {
            get { return isUnitsSetByUser; }
            set
            {
                if (isUnitsSetByUser == value) return;
                isUnitsSetByUser = value;
                OnPropertyChanged("IsUnitsSetByUser");
            }
        }

        [MarshalKey]
        public bool IsFirst
        {
            get { return isFirst; }
            set
            {
                if (isFirst == value) return;
                isFirst = value;
                OnPropertyChanged("IsFirst");
            }
        }

        public bool IsValidSimObject
        {
            get { return isValidSimObject; }
            set
            {
                if (isValidSimObject == value) return;
                isValidSimObject = value;
                OnPropertyChanged("IsValidSimObject");
            }
        }

        /// <summary>
        /// Process the Entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public override void ProcessEntity(IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entity)
        {
            // The base processing runs first, then this type's static Marshaler is applied to the
            // same entity.
            base.ProcessEntity(entity);
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        #region ISimObject Implementation

        /// <summary>
        /// Deletion is delegated to the owning Trend; when the owner is any other IPlot, nothing is
        /// requested and false is returned.
        /// </summary>
        public bool RequestDeleteItemFromCollection()
        {
            var isdeleted = false;
            var trend = owner as Trend;
            if (trend != null)
            {
                isdeleted = trend.RequestDeleteTrendTimeSeries(this);

            }
            return isdeleted;
        }
        /// <summary>
        /// Sends the new series as a NewItems entry rather than a dirty item.
        /// </summary>
        public void CreateNewTrendTimeSeries(string newVariablePrimaryKey)
        {
            if (ServerFactory.ClientDataModel == null) return;
            var unitOfWorkMsg = GenerateUowForNewTrendTimeSeries(newVariablePrimaryKey);
            if (unitOfWorkMsg != null)
            {
                ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsg);
            }
        }

        public void SendUpdateToServerForTrendTimeSeries(string propertyName)
        {
            if (ServerFactory.ClientDataModel == null) return;
            var itemMsg = CreateTrendTimeSeriesMsg();
            itemMsg.Strings = new Dictionary<string, string>()
            {
                { "VariablePrimaryKey", VariablePrimaryKey},
                { "Axis", Axis}
            };
            // Auto is sent only when that property triggered the update; the key and Axis are sent
            // on every call.
            if (propertyName == "Auto")
            {
                itemMsg.Bools = new Dictionary<string, bool>()
                {
                    { "Auto",Auto }
                };
            }
            var unitOfWorkMsg = CreateUowMsg();
            unitOfWorkMsg.DirtyItems = new[] { itemMsg };
            // Unlike the other sends in this class, this one uses the variant of UpdateUnitOfWork
            // without a log message.
            ServerFactory.ClientDataAccess.UpdateUnitOfWorkWithoutLogMessage(unitOfWorkMsg);
        }

        private ItemMsg CreateTrendTimeSeriesMsg()
        {
            return new ItemMsg
            {
                ItemType = "TrendTimeSeries",
                ModelType = VariablePrimaryKey,
            };
        }

        /// <summary>
        /// ModelType carries the current VariablePrimaryKey, while the new key travels in Strings.
        /// Axis and SeriesColor are added only when non-empty, and Size is always 120.0.
        /// </summary>
        private UnitOfWorkMsg GenerateUowForNewTrendTimeSeries(string newVariablePrimaryKey)
        {
            var itemMsg = CreateTrendTimeSeriesMsg();
            itemMsg.Strings = new Dictionary<string, string>
            {
                { "VariablePrimaryKey", newVariablePrimaryKey}
            };
            if (!string.IsNullOrEmpty(Axis))
            {
                itemMsg.Strings.Add("Axis", Axis);
            }
            if (!string.IsNullOrEmpty(SeriesColor))
            {
                itemMsg.Strings.Add("SeriesColor", SeriesColor);
            }
            itemMsg.Doubles = new Dictionary<string, double>
            {
                { "Size", 120.0}
            };

            var unitOfWorkMsg = CreateUowMsg();
            unitOfWorkMsg.NewItems = new[] { itemMsg };
            return unitOfWorkMsg;
        }

        public override ISimObjectCollection OwnerCollection => emptyCollections;

        /// <summary>
        /// Creates the UOW message.
        /// </summary>
        /// <returns>The UOW message</returns>
        public UnitOfWorkMsg CreateUowMsg()
        {
            // The unit of work is addressed to the owning plot, not to this series; the series
            // itself is identified by the ItemMsg it carries.
            return new UnitOfWorkMsg()
            {
                Namespace = owner.PrimaryKeyInfo.Namespace,
                TopObjectId = owner.TopObjectId,
                ObjectId = owner.ObjectId,
                NameKey = owner.PrimaryKeyInfo.OriginalKey,
                ItemType = owner.EOType,
                MessageId = owner.UnitOfWorkId,
            };
        }
       
        /// <summary>
        /// Updates the  DisplayUnit to the server.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="unitsSetByUser">if set to <c>true</c> [units set by user].</param>
        public void UpdateTrendTimeSeriesDisplayUnit(string value, bool unitsSetByUser)
        {
            if (ServerFactory.ClientDataModel == null) return;
            // The display value is turned back into the internal name, the reverse of the
            // DisplayUnit setter, and is sent with IsUnitsSetByUser. Local properties are not
            // changed here.
            var itemMsg = new ItemMsg
            {
                ItemType = "TrendTimeSeries",
                ModelType = VariablePrimaryKey,
                Strings = new Dictionary<string, string>()
                {
                    {"DisplayUnit",BaseUomConverter.GetUomInternalName(VarType, value)}
                },
                Bools = new Dictionary<string, bool>()
                {
                    {"IsUnitsSetByUser",unitsSetByUser}
                }
            };
            var unitOfWorkMsg = CreateUowMsg();
            unitOfWorkMsg.DirtyItems = new[] { itemMsg };
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsg);
        }

        public void UpdateTrendTimeSeriesProperty(string key, string value)
        {
            if (ServerFactory.ClientDataModel == null) return;
            var itemMsg = new ItemMsg
            {
                ItemType = "TrendTimeSeries",
                ModelType = VariablePrimaryKey,
                Strings = new Dictionary<string, string>()
            };
            // Because the indexer is used, key can be any string name; each call sends a single
            // entry.
            itemMsg.Strings[key] = value;
            var unitOfWorkMsg = CreateUowMsg();
            unitOfWorkMsg.DirtyItems = new[] { itemMsg };
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(unitOfWorkMsg);
        }

        public void UpdateVariableKey(string newSimName)
        {
            // The part before the first '.' is taken as the simulation name. Only that leading
            // segment is swapped for the new name.
            var oldSimName = VariablePrimaryKey.Split('.')[0];
            // For "Sim1.Pump.Flow" and "Sim2", oldSimName is "Sim1" and the result is
            // "Sim2.Pump.Flow". A key with no '.' is replaced entirely by newSimName.
            VariablePrimaryKey = newSimName + VariablePrimaryKey.Substring(oldSimName.Length);
        }

        public virtual void PreDelete()
        {
            // Only the plotted points are dropped; the key and the server value stay.
            Data.Clear();
        }

        #endregion

        #region "IDataFile implementation:"

        public string ReferencesType { get; set; }

        [MarshalKey]
        public long ReferenceKey { get; set; }

        /// <summary>
        /// Parsed on every read. ReferencesType must hold an EngineeringType member name, otherwise
        /// Enum.Parse throws.
        /// </summary>
        public EngineeringType VariableEngType => (EngineeringType)Enum.Parse(typeof(EngineeringType), ReferencesType);

        /// <summary>
        /// A stale series shows no unit. Otherwise a user-chosen DisplayUnit takes precedence over
        /// the unit reported for the sim object.
        /// </summary>
        public override string SelectedUnit => IsStale ? "" : IsUnitsSetByUser ? DisplayUnit : SimObjectDisplayUnit;

        public override string SelectedTimeUnit { get; set; }

        /// <summary>
        /// Refreshes the variable.
        /// </summary>
        public void RegisterPropertiesForIData()
        {
            // Drops everything up to and including the second '.'. In "Sim1.Flowsheet.Pump1.Flow"
            // the dots are at 4 and 14, which leaves "Pump1.Flow".
            var primaryKeyWithoutSim = VariablePrimaryKey.Substring(VariablePrimaryKey.IndexOf('.', VariablePrimaryKey.IndexOf('.') + 1) + 1);
            // StaticInfo and Parameter subscribe the same way, both under IDataKey.StaticValue; no
            // other engineering type is subscribed.
            switch (VariableEngType)
            {
                case EngineeringType.StaticInfo:
                    Owner.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesWithObjectName(primaryKeyWithoutSim, 
                        this, VariableEngType, null, IDataKey.StaticValue);
                    break;
                case EngineeringType.Parameter:
                    Owner.Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesWithObjectName(primaryKeyWithoutSim,
                        this, VariableEngType, null, IDataKey.StaticValue);
                    break;
            }
        }
        /// <summary>
        /// Left empty, so boolean fields in dirty item messages are not applied to this series; the
        /// doubles override below is empty as well.
        /// </summary>
        public override void ProcessDirtyItemMsgBooleans(ItemMsg itemMsg)
        {
            
        }

        public override void ProcessDirtyItemMsgDoubles(ItemMsg itemMsg)
        {
            
        }

        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // Only StaticValue updates, the key used by RegisterPropertiesForIData, change the
            // series.
            if (runtimeData.AttributeKey == IDataKey.StaticValue)
            {
                SetValueFromIDataResult(runtimeData);
            }
        }

        /// <summary>
        /// Byte-array runtime data has no effect on this series.
        /// </summary>
        public override void ProcessIDataUpdate(RuntimeData<byte[]> runtimeData)
        {
            
        }

        /// <summary>
        /// Sets the server value from idata result
        /// </summary>
        /// <param name="runtimeData">The idata result.</param>
        private void SetValueFromIDataResult(RuntimeData<object> runtimeData)
        {
            // StaticInfo converts the value with the invariant culture, and Parameter parses its
            // string form. In both cases a missing value becomes 0.
            switch (VariableEngType)
            {
                case EngineeringType.StaticInfo:
                    ServerValue = runtimeData.Value == null ? 0 : Convert.ToDouble(runtimeData.Value, CultureInfo.InvariantCulture);
                    break;
                case EngineeringType.Parameter:
                    UpdateParameterValue(runtimeData);
                    break;
            }
            // The value is set first. A stale update then clears Data through IsStale and resets
            // ServerValue to null, so the next fresh value raises YAxisChanged again.
            IsStale = runtimeData.IsStale;
            IsValidSimObject = !runtimeData.IsStale;
            ClearServerValue(!IsStale);
        }

        private void UpdateParameterValue(RuntimeData<object> runtimeData)
        {
            // A value that fails to parse falls back to 0 rather than keeping the previous value.
            if (runtimeData.Value != null && double.TryParse(runtimeData.Value.ToString(), out var serverVal))
            {
                ServerValue = serverVal;
            }
            else
            {
                ServerValue = 0;
            }
        }

        private void ClearServerValue(bool simObjectExists)
        {
            // simObjectExists is passed as !IsStale, so only stale updates reach the null
            // assignment.
            if (simObjectExists) return;
            ServerValue = null;
        }

        #endregion

        /// <summary>A trend's x-axis is time.</summary>
        public override string SelectedXUnitName => this.SelectedTimeUnit;
    }
}
