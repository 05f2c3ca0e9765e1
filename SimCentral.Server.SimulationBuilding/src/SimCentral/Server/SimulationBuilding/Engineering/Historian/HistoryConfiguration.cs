/*
 * Holds one named history configuration: a time window, a sampling frequency, a point count and a
 * multiple. Changing FromDuration or Multiple to a different value increments the owning
 * simulation's TimeSeriesResetRevision. The Update methods stop the top object's integration
 * before writing.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    using System;
    using Interfaces;
    using Newtonsoft.Json;
    using Shared;

    [JsonObject]
    public class HistoryConfiguration : SimObject, IHistoryConfiguration
    {
        private int multiple;
        private double fromDuration;

        public double ToDuration { get; set; }

        public double FromDuration
        {
            get
            {
                return this.fromDuration;
            }

            set
            {
                // Assigning the current value again leaves the revision alone. The cast needs
                // TopObject to implement ISimulationInternal, or it throws InvalidCastException.
                if (this.fromDuration != value)
                {
                    this.fromDuration = value;
                    ((ISimulationInternal)TopObject).TimeSeriesResetRevision++;
                }
            }
        }

        public double Frequency { get; set; }

        public int NumberOfPoints { get; set; }

        /// <summary>
        /// Derived from the window, so it is not serialized; a FromDuration of 10 and a ToDuration
        /// of 70 give 60.
        /// </summary>
        [JsonIgnore]
        public double Duration => this.ToDuration - this.FromDuration;

        public int Multiple
        {
            get => this.multiple;

            set
            {
                if (this.multiple != value)
                {
                    this.multiple = value;
                    ((ISimulationInternal)TopObject).TimeSeriesResetRevision++;
                }
            }
        }

        public string ToolTip { get; set; }

        public HistoryConfiguration(ISimObject owner, string name, ItemTypes type)
            : base(owner, name, type)
        {
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Updates the multiple of the History Configurations
        /// </summary>
        /// <param name="multiple">Multiple value to be udpated.</param>
        public void UpdateMultiple(int multiple, System.Collections.Generic.Dictionary<string, int> ints)
        {
            // Validation runs first, so a rejected multiple throws before integration is stopped
            // or the value changes; ints supplies the other configurations' multiples by name.
            HistoryConfigurationRules.ValidateMultiple(multiple, Name, ints);
            this.StopIntegratingTopObject();
            this.Multiple = multiple;
        }

        /// <summary>
        /// Updates the Points of the History Configurations
        /// </summary>
        /// <param name="numberofPoints">numberofPoints value to be udpated.</param>
        public void UpdatePoints(int numberofPoints)
        {
            // Unlike UpdateMultiple, the point count is not validated.
            this.StopIntegratingTopObject();
            this.NumberOfPoints = numberofPoints;
        }
    }
}
