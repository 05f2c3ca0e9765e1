/*
 * Wraps a plot's axis for binding. Bounds are kept in local fields so that a Min or Max change
 * from the axis updates the view without being sent back. Other settings are read from and written
 * to the axis directly, and their changes reach the view only when the axis raises them. Cleanup
 * must be called to drop the handler added here.
 */
namespace SimCentral.Client.ViewModel.Trends
{
    using System.ComponentModel;
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// One y axis of a trend or profile window: its bounds as shown (set by the user, or by the axis
    /// manager while the axis scales itself), and its auto, flipped and title settings, which go to
    /// the server through the plot's axis.
    /// </summary>
    public class TrendAxisViewModel : NotificationObject
    {
        /// <summary>
        /// The local copy of the axis's Min. It changes through the MinValue setter or when the
        /// axis raises Min.
        /// </summary>
        private double minValue;

        private double maxValue;

        public TrendAxisViewModel(ITrendAxis trendAxis)
        {
            this.TrendAxis = trendAxis;
            this.minValue = trendAxis.Min;
            this.maxValue = trendAxis.Max;
            // The weak event manager's handler; Cleanup removes it.
            PropertyChangedEventManager.AddHandler(trendAxis, this.TrendAxisPropertyChanged, string.Empty);
        }

        public ITrendAxis TrendAxis { get; }

        public string AxisName => this.TrendAxis.AxisName;

        public string AxisTitle
        {
            get => this.TrendAxis.AxisTitle;
            set => this.TrendAxis.AxisTitle = value;
        }

        public double MinValue
        {
            get => this.minValue;
            set
            {
                // Only a value that differs is sent to the axis; setting the same value again
                // sends nothing.
                if (this.SetProperty(ref this.minValue, value))
                {
                    this.TrendAxis.UpdateMinValue(value);
                }
            }
        }

        public double MaxValue
        {
            get => this.maxValue;
            set
            {
                if (this.SetProperty(ref this.maxValue, value))
                {
                    this.TrendAxis.UpdateMaxValue(value);
                }
            }
        }

        public double Interval => this.TrendAxis.Interval;

        public bool Auto
        {
            get => this.TrendAxis.Auto;
            // Nothing changes locally here; the view sees a new value only when the axis raises
            // Auto.
            set => this.TrendAxis.UpdateAuto(value);
        }

        public bool Flipped
        {
            get => this.TrendAxis.Flipped;
            set => this.TrendAxis.UpdateFlipped(value);
        }

        public void Cleanup()
        {
            PropertyChangedEventManager.RemoveHandler(this.TrendAxis, this.TrendAxisPropertyChanged, string.Empty);
        }

        private void TrendAxisPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Min":
                    // Updates the field and raises MinValue without going through the setter, so
                    // UpdateMinValue is not called back.
                    this.SetProperty(ref this.minValue, this.TrendAxis.Min, nameof(this.MinValue));
                    break;
                case "Max":
                    this.SetProperty(ref this.maxValue, this.TrendAxis.Max, nameof(this.MaxValue));
                    break;
                case "AxisName":
                case "AxisTitle":
                case "Interval":
                case "Auto":
                case "Flipped":
                    // The axis's names match this class's property names, so the change is raised
                    // under the same name.
                    this.OnPropertyChanged(e.PropertyName);
                    break;
            }
        }
    }
}
