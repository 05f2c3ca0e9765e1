namespace SimCentral.Client.DataServices.DataModel
{
    using SimCentral.Client.DataServices.DataMarshaling;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using System;
    using System.Collections.Generic;

	/// <summary>
	/// public class that implements IConnectorGraphicalObject, 
	/// which in turn inherits the IGraphicalObject class
	/// to unmarshal the ItemMsg collections into related GraphicalObject
	/// properties of this object...
	/// </summary>
	public class ConnectorGraphicalObject : GraphicalObject, IConnectorGraphicalObject
	{
		/// <summary>
		/// Called by other objects (who create a new connector to indicate that
		/// the user is creating a connection fro the specified source)...
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="name"></param>
		public ConnectorGraphicalObject(ISimObject owner, string name)
			: base(owner, name)
		{
		}
        #region Types, etc...

        /// <summary>
        /// One marshaler per type, built from the MarshalKey attributes on this class and shared by
        /// every instance.
        /// </summary>
        static readonly Marshaler Marshaler = new(typeof(ConnectorGraphicalObject));

        #endregion

        #region IConnectorGraphicalObject implementation...

        string lineColor;

		/// <summary>
		/// Gets/sets the color of the graphical objects line... 
		/// </summary>
		[MarshalKey("ConnectorColor")]
		public string LineColor
		{
			get { return this.lineColor; }
			set { base.SetProperty(ref this.lineColor, value, "LineColor"); }
		}


		string lineStyleText;

		/// <summary>
		/// Gets/sets the stype (dotted, etc.) of the graphical objects line... 
		/// </summary>
		[MarshalKey("ConnectorStyle")]
		public string LineStyleText
		{
			get { return this.lineStyleText; }
            set 

            { 
                // Null or empty style values are ignored, so the last non-empty style is kept
                // rather than being cleared.
                if(!String.IsNullOrEmpty(value))
                {
                    base.SetProperty(ref this.lineStyleText, value, "LineStyleText");
                }
            }
		}


		string lineThicknessText;

		/// <summary>
		/// Gets/sets the thickness of the graphical objects line...
		/// </summary>
		[MarshalKey("ConnectorThickness")]
		public string LineThicknessText
		{
			get { return this.lineThicknessText; }
            set
            {
                // As with the style, a null or empty thickness never overwrites the current value.
                if (!String.IsNullOrEmpty(value))
                {
                    base.SetProperty(ref this.lineThicknessText, value, "LineThicknessText");
                }
            }
		}

        /// <summary>
        /// Defaults to "End" until a message supplies the "DirectionArrow" key.
        /// </summary>
        private string directionArrow = "End";

        /// <summary>
        /// Gets/sets the arrow on the line (if any)...
        /// </summary>
        [MarshalKey]
        public string DirectionArrow
        {
            get { return directionArrow; }
            set { base.SetProperty(ref directionArrow, value, "DirectionArrow"); }
        }

        /// <summary>
        /// Defaults to "Automatic" until a message supplies the "Route" key.
        /// </summary>
        private string route = "Automatic";
                
        /// <summary>
        /// Gets/sets the route (shape) of the line...
        /// </summary>
        [MarshalKey]
        public string Route
        {
            get { return route; }
            set { base.SetProperty(ref route, value, "Route"); }
        }

        string fromReference;

		/// <summary>
        /// gets/sets the path to the "from" reference...
		/// </summary>
		[MarshalKey]
		public string FromReference
		{
			get { return this.fromReference; }
            set { base.SetProperty(ref this.fromReference, value, "FromReference"); }
		}

        string toReference;

        /// <summary>
        /// gets/sets the path to the "to" reference...
        /// </summary>
        [MarshalKey]
        public string ToReference
        {
            get { return this.toReference; }
            set { base.SetProperty(ref this.toReference, value, "ToReference"); }
        }


		double sourcePortLength; 

		/// <summary>
        /// Gets/sets the level of extension of the "source" port...
		/// </summary>
		[MarshalKey]
		public double SourcePortLength
		{
			get { return this.sourcePortLength; }
            set { base.SetProperty(ref this.sourcePortLength, value, "SourcePortLength"); }
		}

        double targetPortLength;

        /// <summary>
        /// Gets/sets the level of extension of the "target" port...
        /// </summary>
        [MarshalKey]
        public double TargetPortLength
        {
            get { return this.targetPortLength; }
            set { base.SetProperty(ref this.targetPortLength, value, "TargetPortLength"); }
        }


		double startPointPositionX; 

		/// <summary>
        /// Gets/sets the horizontal local "start" position of the connectors line...
		/// </summary>
		[MarshalKey]
		public double StartPointPositionX
		{
			get { return this.startPointPositionX; }
            set { base.SetProperty(ref this.startPointPositionX, value, "StartPointPositionX"); }
		}

		double startPointPositionY; 

		/// <summary>
        /// Gets/sets the vertical local "start" position of the connectors line...
		/// </summary>
		[MarshalKey]
		public double StartPointPositionY
		{
			get { return this.startPointPositionY; }
            set { base.SetProperty(ref this.startPointPositionY, value, "StartPointPositionY"); }
		}


		double endPointPositionX; 

		/// <summary>
        /// Gets/sets the horizontal local "end" position of the connectors line...
		/// </summary>
		[MarshalKey]
		public double EndPointPositionX
		{
			get { return this.endPointPositionX; }
            set { base.SetProperty(ref this.endPointPositionX, value, "EndPointPositionX"); }
		}

		double endPointPositionY; 

		/// <summary>
        /// Gets/sets the vertical local "end" position of the connectors line...
		/// </summary>
		[MarshalKey]
		public double EndPointPositionY
		{
			get { return this.endPointPositionY; }
            set { base.SetProperty(ref this.endPointPositionY, value, "EndPointPositionY"); }
		}
		#endregion

        /// <summary>
        /// Gets the GraphicalConnectorProperties object for direct data access...
        /// </summary>
        public GraphicalConnectorProperties ConnectorProperties
        {
            get
            {
                // A new wrapper is built on every read, so callers should not expect the same
                // instance back twice.
                return new GraphicalConnectorProperties(this);
            }
        }

        /// <summary>
        /// Gets/sets the ContainerInfo object for our parent (if any != null, can happen when the 
        /// graphics panel isn't yet open when the IO list comes in...)...
        /// </summary>
        public GraphicalContainerInfo GraphicalContainerInfo { get; set; }

        //
        // ISimObject implementation...
        //
        public override void SetSValue(string key, string value)
        {
            // The typed property is updated first, then the base stores the raw value, so change
            // notifications fire before the generic store is written.
            Marshaler.UnmarshalKeyedProperties<string>(new Dictionary<string, string> { { key, value } }, this);
            base.SetSValue(key, value);
        }

        //
        // ISimObject implementation...
        //
        public override void SetDValue(string key, double value)
        {
            // The same order as SetSValue: the typed property first, then the base keyed store.
            Marshaler.UnmarshalKeyedProperties(new Dictionary<string, double> { { key, value } }, this);
            base.SetDValue(key, value);
        }

        /// <summary>
        /// Resets the matching port length to zero and then drops the key from Doubles. Keys other
        /// than the two port names only lose their Doubles entry.
        /// </summary>
        public void RemovePortLength(string key)
        {
            switch (key)
            {
                case "SourcePortLength":
                    SourcePortLength = 0;
                    break;
                case "TargetPortLength":
                    TargetPortLength = 0;
                    break;
            }
            Doubles.Remove(key);
        }
	}
}
