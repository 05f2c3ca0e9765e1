/*
 * A ThermoProperty that also records the MethodParameterType it shows, set once by the
 * constructor.
 */
namespace SimCentral.Server.LibraryManagement.Interfaces
{
	using SimCentral.Thermo.External.Interfaces;

	public class EnrtlProperty : ThermoProperty
	{
		public EnrtlProperty(MethodParameterType methodParameterType, string displayName, int orderId)
			: base(displayName, orderId)
		{
			this.FixedPropertyType = methodParameterType;
		}

		public MethodParameterType FixedPropertyType { get; }
	}
}
