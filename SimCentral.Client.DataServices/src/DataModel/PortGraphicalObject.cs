namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.DataMarshaling;
    using SimCentral.Client.DataServices.Interfaces;
    using System;
    using System.Collections.Generic;
    using NextGenServices.Proxy.ISimSessionService.SimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;

    /// <summary>
    /// Provides a point port graphical object.
    /// </summary>
    public class PortGraphicalObject : Model, IPortGraphicalObject
    {
        /// <summary>
        /// Provides a metadata collection for serialization ordering.
        /// </summary>
        private static readonly Marshaler Marshaler = new Marshaler(typeof(PortGraphicalObject));

        /// <summary>
        /// Stores the X2 value.
        /// </summary>
        private double x2;

        /// <summary>
        /// Stores the Y2 value.
        /// </summary>
        private double y2;

        /// <summary>
        /// Initializes a new instance of the <see cref="PortGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owning instance.</param>
        /// <param name="type">The type name of the instance.</param>
        /// <param name="item">Populates this instance with data sent from the server.</param>
        public PortGraphicalObject(ISimObject owner, string type, ItemMsg item)
            : base(owner, type, item)
        {
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="PortGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owning instance.</param>
        /// <param name="name">The name of the Instance.</param>
        /// <param name="type">The type name of the instance.</param>
        public PortGraphicalObject(ISimObject owner, string name, string type)
            : base(owner, name, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owning instance.</param>
        /// <param name="name">The name of the Instance.</param>
        public PortGraphicalObject(ISimObject owner, string name)
            : base(owner, name)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PortGraphicalObject"/> class.
        /// </summary>
        /// <param name="owner">The owning instance.</param>
        /// <param name="item">Populates this instance with data sent from the server.</param>
        public PortGraphicalObject(ISimObject owner, ItemMsg item)
            : base(owner, item)
        {
        }

        /// <summary>
        ///     Gets or sets second x coordinate of cell
        /// </summary>
        [MarshalKey]
        public double X2 
        {
            get
            {
                return x2;
            }
            set
            {
                // SetProperty receives the field by reference so it can assign it and raise a
                // change notification named "X2".
                this.SetProperty(ref x2, value, nameof(X2));
            }
        }
        
        /// <summary>
        ///     Gets or sets the second y coordinate of cell
        /// </summary>
        [MarshalKey]
        public double Y2
        {
            get
            {
                return y2;
            }
            set
            {
                this.SetProperty(ref y2, value, nameof(Y2));
            }
        }
        
        
        /// <summary>
        /// Stores the IsPointPort value.
        /// </summary>
        private bool isPointPort; 
        
        /// <summary>
        ///     Gets or sets value indicating whether this port is drawn as a full port
        /// or as a single point
        /// </summary>
        [MarshalKey]
        public bool IsPointPort
        {
            get
            {
                return this.isPointPort;
            }
            set
            {
                // This setter is what the marshaler reaches when SetSValue parses a bool for this
                // key.
                this.SetProperty(ref this.isPointPort, value, nameof(this.IsPointPort));
            }
        }

        /// <summary>
        /// Sets a string value by a given key.
        /// </summary>
        /// <param name="key">The data key to use.</param>
        /// <param name="value">The string value for the key.</param>
        public override void SetSValue(string key, string value)
        {
            // Only text that bool.TryParse accepts (such as "true" or "False", case-insensitive,
            // surrounding whitespace allowed) is pushed into a [MarshalKey] bool property; any
            // other text skips that step and is only stored by the base class.
            if (bool.TryParse(value, out var val))
            {
                Marshaler.UnmarshalKeyedProperties(new Dictionary<string, bool> { { key, val } }, this);
            }

            // The base call runs whether or not parsing succeeded, so the raw string is always
            // kept alongside any typed property update.
            base.SetSValue(key, value);
        }

        /// <summary>
        /// Sets a double value by a given key.
        /// </summary>
        /// <param name="key">The data key to use.</param>
        /// <param name="value">The double value for the key.</param>
        public override void SetDValue(string key, double value)
        {
            // The comparison reads this.Doubles before the base call stores the new value, so the
            // typed property is updated only for a key not yet seen or one that moved by more than
            // 0.00001; for example 1.000005 replacing 1.0 does not touch X2 again.
            if (!this.Doubles.TryGetValue(key, out var val) || Math.Abs(val - value) > 0.00001)
            {
                // A one-entry dictionary limits unmarshaling to the single key just received.
                Marshaler.UnmarshalKeyedProperties(new Dictionary<string, double> { { key, value } }, this);
            }

            // The base call comes after the comparison so that the stored double is still the old
            // value when it is compared.
            base.SetDValue(key, value);
        }
    }
}
