/*
 * A ThermoProperty tied to one ConstantPropertyType, stored by the constructor with the display
 * name and ordering index.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using SimCentral.Thermo.External.Interfaces;

	public class FixedProperty : ThermoProperty
	{
		public FixedProperty(ConstantPropertyType fixedPropertyType, string displayName, int orderId)
			: base(displayName, orderId)
		{
			this.FixedPropertyType = fixedPropertyType;
		}

		public ConstantPropertyType FixedPropertyType { get; }
	}
}
