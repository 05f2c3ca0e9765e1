/*
 * PlotDataPoint holds one plotted point as raw X and Y values and their display counterparts. Its
 * PropertyChanged accessors discard every handler, so no change notification is ever raised.
 */
using System.ComponentModel;
using Ixvoto.Utilities.NotificationObjects;

namespace SimCentral.Client.DataServices.DataModel
{
	public class PlotDataPoint : INotifyPropertyChanged
	{
		public double DisplayXValue { get; set; }
		public double XValue { get; set; }
		public double Value { get; set; }
		public double DisplayValue { get; set; }

		public void Reset()
		{
			// Reset zeroes all four values so the point can be reused.
			XValue = Value = DisplayValue = DisplayXValue = 0;
		}

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { }
            remove {}
        }
    }
}
