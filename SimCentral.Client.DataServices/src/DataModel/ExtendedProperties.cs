/*
 * Gives typed access to a graphical object's named values: coordinates and sizes read and write as
 * doubles, and the name as a string, all through the wrapped shape.
 */
using System.Diagnostics.CodeAnalysis;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class ExtendedProperties
    {
        /// <summary>
        /// Every property reads and writes through this object, so the wrapper holds no values of
        /// its own.
        /// </summary>
        private readonly GraphicalObject shape;

        public ExtendedProperties(GraphicalObject shape)
        {
            this.shape = shape;
        }

        public double X2
        {
            get => this.shape.GetDValue("X2");
            set => this.shape.SetDValue("X2", value);
        }

        public double Y2
        {
            get => this.shape.GetDValue("Y2");
            set => this.shape.SetDValue("Y2", value);
        }

        public double InitialHeight
        {
            get => this.shape.GetDValue("InitialHeight");
            set => this.shape.SetDValue("InitialHeight", value);
        }

        public double InitialWidth
        {
            get => this.shape.GetDValue("InitialWidth");
            set => this.shape.SetDValue("InitialWidth", value);
        }

        public string Name
        {
            get => this.shape.GetSValue("Name");
            set => this.shape.SetSValue("Name", value);
        }

        public bool IsPointPort
        {
            get
            {
                // False unless the stored string parses as a boolean true, so a missing or
                // malformed value counts as false; there is no setter.
                return bool.TryParse(shape.GetSValue("IsPointPort"), out var isPointPort) && isPointPort;
            }
        }
    }
}
