/*
 * Adds a correlation property identifier to a thermo property, whose display name and order id go
 * to the ThermoProperty base unchanged.
 */
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class TemperatureDependentProperty : ThermoProperty
    {
        public TemperatureDependentProperty(CorrProperty corrProperty, string displayName, int orderId)
            : base(displayName, orderId)
        {
            CorrProperty = corrProperty;
        }

        public CorrProperty CorrProperty { get; }
    }
}
