namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Single-phase properties of a pure hydrogen modification in temperature T (K) and density rho
    /// (kg/m3), with their derivatives: pressure in kPa, energies in kJ/kmol, entropy in kJ/kmol/K.
    /// </summary>
    public interface IProperties
    {
        /// <summary>Molar mass, kg/kmol.</summary>
        double MW { get; }

        double P(double T, double rho);

        double P_T(double T, double rho);

        double P_rho(double T, double rho);

        double U(double T, double rho);

        double U_T(double T, double rho);

        double U_rho(double T, double rho);

        double S(double T, double rho);

        double S_T(double T, double rho);

        double S_rho(double T, double rho);

        double H(double T, double rho);

        double H_T(double T, double rho);

        double H_rho(double T, double rho);

        /// <summary>The region of a single-phase state.</summary>
        Region GetRegion(double T, double rho);

        /// <summary>False, with a message, when the state lies outside the equation of state's range.</summary>
        bool InRange(double T, double rho, out string message);
    }
}
