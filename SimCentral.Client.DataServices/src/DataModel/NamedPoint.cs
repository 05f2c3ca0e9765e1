/*
 * Plain settable data for a named point: an X/Y pair, a second X2/Y2 pair, a point-port flag and
 * an orientation string.
 */
using System;

namespace SimCentral.Client.DataServices.DataModel
{
    public class NamedPoint
                                            {
        public String Name { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
        public bool IsPointPort { get; set; }
        public string Orientation { get; set; }      
    }
}
