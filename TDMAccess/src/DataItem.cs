/*
 * Holds one grid cell: a numeric value, its uncertainty and a string indicator. The indicator is
 * "D", "%" or empty, mapped to and from integer unit codes elsewhere.
 */
namespace TDMAccess
{
    public class DataItem
    {
        private double dataPoint;
        private double uncertainity;
        private string indicator;

        /// <summary>
        /// Placeholder cells pass RGDataSet.DUndef for both numbers and an empty indicator.
        /// </summary>
        public DataItem(double dataPt, double uncertData, string uncertUom)
        {
            dataPoint = dataPt;
            uncertainity = uncertData;
            indicator = uncertUom;
        }

        public double DataPoint
        {
            set { dataPoint = value; }
            get { return dataPoint; }
        }

        public double Uncertainity
        {
            set { uncertainity = value; }
            get { return uncertainity; }
        }

        public string Indicator
        {
            set { indicator = value; }
            get { return indicator; }
        }
    }
}
