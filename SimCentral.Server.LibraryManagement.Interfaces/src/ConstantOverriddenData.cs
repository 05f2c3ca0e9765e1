namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using System.Collections.Generic;

	using SimCentral.Thermo.External.Interfaces;

	/// <summary>
	/// Overridden values of one constant property for one component, keyed by an integer index.
	/// </summary>
	public class ConstantOverriddenData : ThermoDependentOverriddenData
	{
		/// <summary>
		/// Gets the collection of data stored as a dictionary of index to value
		/// </summary>
		public IDictionary<int, double> Data { get; } = new Dictionary<int, double>();

		public ConstantOverriddenData(ConstantPropertyType property, string compName)
			: base(compName)
		{
			this.Property = property;
		}

		/// <summary>
		/// Copies entries into a new dictionary, so later changes to the passed dictionary do not
		/// affect this object.
		/// </summary>
		public ConstantOverriddenData(ConstantPropertyType property, string compName, IDictionary<int, double> data)
			: base(compName)
		{
			this.Property = property;

			foreach (var entry in data)
			{
				this.Data[entry.Key] = entry.Value;
			}
		}

		/// <summary>
		/// Gets the type of property to which this overridden data belongs.
		/// </summary>
		public ConstantPropertyType Property { get; }

		/// <summary>
		/// Ready only once at least one indexed value has been overridden.
		/// </summary>
		public override bool IsReady => this.Data.Count > 0;
	}
}
