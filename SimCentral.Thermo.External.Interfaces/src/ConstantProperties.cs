/*
 * Nested enums list a pure component's constant properties group by group; their names match
 * ConstantPropertyType members, but each nested enum counts from 0 on its own, so a member's value
 * is its position within its group.
 */
namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The constant properties of a pure component in each group of <see cref="ConstantPropertyType"/>,
    /// in the thermo server's column order.
    /// </summary>
    public static class ConstantProperties
    {
        public enum Basic
        {
            MW,
            NBP,
            NMP,
            SG60F,
            MVOL25C,
        }

        public enum Critical
        {
            TC,
            PC,
            VC,
            ZC,
            ACENTRIC,
            TTP,
            PTP,
        }

        public enum Heat
        {
            GFORMATION,
            HFORMATION,
            HCOMBUST,
            HFUSIONNMP,
            HVAPNBP,
        }

        public enum Molecular
        {
            RADIUS,
            VDWA,
            VDWV,
        }

        /// <summary>
        /// Thirteen members, so the values run from 0 to 12 and CHARGE is 12.
        /// </summary>
        public enum Others
        {
            RACKETT,
            SOLUPARA,
            DIPOLE,
            FLASHPOINT,
            LOFLAMM,
            HIFLAMM,
            AUTOIGNITION,
            GHV,
            LHV,
            CNUM,
            ZNUM,
            PARACHOR,
            CHARGE,
        }
    }
}
