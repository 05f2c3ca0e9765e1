#region Reference
using System;
using System.Collections.Generic;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
#endregion

// ReSharper disable once CheckNamespace
namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    ///  Class Representing Trend Axis
    /// </summary>
    public class TrendAxis : Ixvoto.Utilities.NotificationObjects.NotificationObject, ITrendAxis
    {
        #region Fields

        /// <summary>
        /// Auto scaling always splits the axis span into this many equal divisions.
        /// </summary>
        private const int NoOfIntervals = 10;
        private static readonly Marshaler Marshaler = new Marshaler(typeof(TrendAxis));
        private readonly ISimObject owner;
        private string axisName;
        private string axisTitle;
        private bool auto = true;
        private double minimum;
        private double maximum;
        private bool flipped;
        private readonly IPlot parentPlot;
        #endregion

        /// <summary>
        /// The plot is kept twice: as the sim object whose keys address server messages, and as the
        /// plot used to find another flipped axis.
        /// </summary>
        public TrendAxis(IPlot owner)
        {
            this.owner = owner;
            parentPlot = owner;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the trend axis name.
        /// </summary>
        /// <value>
        /// The trend axis name.
        /// </value>
        public string AxisName
        {
            get { return axisName; }
            set
            {
                if (axisName == value) return;
                axisName = value;
                OnPropertyChanged("AxisName");
            }
        }

        /// <summary>
        /// Gets or sets the trend axis title.
        /// </summary>
        /// <value>
        /// The trend axis title.
        /// </value>
        [MarshalKey]
        public string AxisTitle
        {
            get { return axisTitle; }
            set
            {
                if (axisTitle == value) return;
                axisTitle = value;
                // The new title is sent to the server before listeners are notified, on every
                // local change, including changes made while unmarshaling server data.
                UpdateAxisTitleValue(axisTitle);
                OnPropertyChanged("AxisTitle");
            }
        }

        /// <summary>
        /// Gets or sets the trend axis auto scaling.
        /// </summary>
        /// <value>
        /// The trend axis auto scaling.
        /// </value>
        [MarshalKey]
        public bool Auto
        {
            get { return auto; }
            set
            {
                if (auto == value) return;
                auto = value;
                OnPropertyChanged("Auto");
                // Interval depends on Auto, Min and Max, so each of their setters also raises a
                // change for Interval.
                OnPropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Gets or sets the trend axis minimum.
        /// </summary>
        /// <value>
        /// The trend axis minimum.
        /// </value>
        [MarshalKey]
        public double Min
        {
            get { return minimum; }
            set
            {
                if (value == minimum) return;
                minimum = value;
                OnPropertyChanged("Min");
                OnPropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Gets or sets the trend axis maximum.
        /// </summary>
        /// <value>
        /// The trend axis maximum.
        /// </value>
        [MarshalKey]
        public double Max
        {
            get { return maximum; }
            set
            {
                if (value == maximum) return;
                maximum = value;
                OnPropertyChanged("Max");
                OnPropertyChanged("Interval");
            }
        }

        /// <summary>
        /// Gets or sets the trend axis flipped
        /// </summary>
        /// <value>
        /// The trend axis flipped
        /// </value>
        [MarshalKey]
        public bool Flipped
        {
            get { return flipped; }
            set
            {
                if (flipped == value) return;
                flipped = value;
                OnPropertyChanged("Flipped");
            }
        }

        /// <summary>
        /// Gets the Interval.
        /// </summary>
        /// <value>
        /// The Interval.
        /// </value>
        public double Interval => ComputeInterval();

        #endregion

        #region Public Methods 

        public void ProcessEntity(IDataAndIBrowse.Wrapper.Browsing.EntityModel.EntityParser entity)
        {
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        /// <summary>
        /// Returns the interval between the partition dividers in the y axis of the curves in the trend
        /// </summary>
        /// <returns>Returns the interval between y axis divisions.</returns>
        private double ComputeInterval()
        {
            // NaN means no computed interval while Auto is off; callers must test for NaN, not
            // zero.
            if (!Auto) return double.NaN;
            // Abs keeps the interval positive when Min is above Max. For example Min 20 and Max
            // 120 give 100 / 10 = 10.
            return (Math.Abs(Max - Min) / NoOfIntervals);
        }

        /// <summary>
        /// Creates and sends messages to update the AxisTitle property of a trend to the server.
        /// param name="axisTitleValue" AxisTitle value to be updated on the server.
        /// </summary>
        private void UpdateAxisTitleValue(string axisTitleValue)
        {
            var itemMsg = PrepareItemMessage();
            itemMsg.Strings = new Dictionary<string, string>()
            {
                {"AxisTitle", axisTitleValue}
            };
            UpdateValueOnServer(itemMsg);
        }

        /// <summary>
        /// Creates and sends messages to update the Auto property of a trend to the server.
        /// param name="autoOptionStatus" Auto scaling value to be updated on the server.
        /// </summary>
        public void UpdateAuto(bool autoOptionStatus)
        {
            var itemMsg = PrepareItemMessage();
            itemMsg.Bools = new Dictionary<string, bool>()
            {
                {"Auto", autoOptionStatus}
            };
            // Auto is sent first. When auto scaling is turned off, the current local Min and Max
            // follow, so the server gets the range now in use.
            UpdateValueOnServer(itemMsg);

            if (autoOptionStatus != true)
            {
                // These sends go through only if the local Auto is already false; they return at
                // once while it is still true.
                UpdateMinValue(minimum);
                UpdateMaxValue(maximum);
            }
        }

        /// <summary>
        /// Creates and sends messages to update the Minimum property of a trend to the server.
        /// param name="minValue" Minimum value to be updated on the server.
        /// </summary>
        public void UpdateMinValue(double minValue)
        {
            // While auto scaling is on, manual limits are never sent.
            if (Auto) return;
            var itemMsg = PrepareItemMessage();
            itemMsg.Doubles = new Dictionary<string, double>()
            {
                {"Min", minValue}
            };
            UpdateValueOnServer(itemMsg);
        }

        /// <summary>
        /// Creates and sends messages to update the Maximum property of a trend to the server.
        /// param name="maxValue" Maximum value to be updated on the server.
        /// </summary>
        public void UpdateMaxValue(double maxValue)
        {
            if (Auto) return;
            var itemMsg = PrepareItemMessage();
            itemMsg.Doubles = new Dictionary<string, double>()
            {
                {"Max", maxValue}
            };
            UpdateValueOnServer(itemMsg);
        }

        /// <summary>
        /// Creates and sends messages to update the Flipped property of a trend to the server.
        /// param name="flipped" Flipped value to be updated on the server.
        /// </summary>
        public void UpdateFlipped(bool flipped)
        {
            var listItemMsg = new List<ItemMsg>();
            // Only one axis of the plot may be flipped. The axis that is flipped now is cleared in
            // the same unit of work, ahead of this axis's own message.
            var existingAxisName = parentPlot.ExistingFlippedAxisName();
            if (!string.IsNullOrEmpty(existingAxisName))
            {
                var existingItemMsg = PrepareItemMessage(existingAxisName);
                existingItemMsg.Bools = new Dictionary<string, bool>()
                {
                    { "Flipped", false }
                };
                listItemMsg.Add(existingItemMsg);
            }
            var itemMsg = PrepareItemMessage();
            itemMsg.Bools = new Dictionary<string, bool>()
            {
                { "Flipped", flipped }
            };
            listItemMsg.Add(itemMsg);
            // Both items go in one unit of work, so the server gets the unflip and the new flip
            // together.
            UpdateValueOnServer(listItemMsg.ToArray());
        }

        private ItemMsg PrepareItemMessage()
        {
            return PrepareItemMessage(AxisName);
        }

        /// <summary>
        /// The axis name is used as ModelType, which is the key that picks the target axis on the
        /// server.
        /// </summary>
        private static ItemMsg PrepareItemMessage(string targetAxisName)
        {
            return new ItemMsg()
            {
                ItemType = "TrendAxis",
                ModelType = targetAxisName,
            };
        }

        private void UpdateValueOnServer(ItemMsg item)
        {
            var uowMsg = CreateUowMsg();
            // If there is no client data model, the message is dropped without any error.
            if (ServerFactory.ClientDataModel == null || uowMsg == null) return;
            uowMsg.DirtyItems = new[] { item };
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
        }

        private void UpdateValueOnServer(ItemMsg[] dirtyItemMsgs)
        {
            var uowMsg = CreateUowMsg();
            if (ServerFactory.ClientDataModel == null || uowMsg == null) return;
            uowMsg.DirtyItems = dirtyItemMsgs;
            ServerFactory.ClientDataAccess.UpdateUnitOfWork(uowMsg);
        }

        private UnitOfWorkMsg CreateUowMsg()
        {
            // The unit of work is addressed to the owning plot, and the axis is given only as a
            // dirty item inside it.
            return new UnitOfWorkMsg()
            {
                Namespace = owner.PrimaryKeyInfo.Namespace,
                TopObjectId = owner.TopObjectId,
                ObjectId = owner.ObjectId,
                NameKey = owner.PrimaryKeyInfo.OriginalKey,
                ItemType = owner.EOType,
                MessageId = owner.UnitOfWorkId
            };
        }
        #endregion 
    }
}
