/*
 * Gives pressure, internal energy, entropy and enthalpy of a hydrogen modification, with their
 * partial derivatives in temperature and density, from the reduced Helmholtz energy of the
 * supplied IHelmholtz. Each method forms delta = rho/RhoC and tau = Tc/T and combines the
 * ideal-gas and residual derivatives. The IHelmholtz is the only state held, so the methods can be
 * called in any order. InRange uses P to test the state against the equation's pressure limit.
 */
namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System.Globalization;

    /// <summary>
    /// Single-phase properties of a pure hydrogen modification from its reduced Helmholtz energy.
    /// </summary>
    public class HydrogenProperties : IProperties
    {
        /// <summary>
        /// Molar gas constant, J/mol/K. Dividing by MW gives the specific constant that the
        /// pressure terms use; InRange compares the result of P with Pmax, which its message states
        /// in kPa.
        /// </summary>
        private const double Rm = 8.314472;

        private readonly IHelmholtz helmholtz;

        public HydrogenProperties(IHelmholtz helmholtz)
        {
            this.helmholtz = helmholtz;
        }

        public double MW => helmholtz.MW;

        public double P(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            // p = rho R T (1 + delta phi_r_delta). The ideal part's delta derivative, 1/delta,
            // becomes the leading 1.
            return rho * Rm / MW * T * (1 + delta * helmholtz.phi_r_delta(delta, helmholtz.Tc / T));
        }

        public double P_T(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // Since dtau/dT = -tau/T, differentiating the residual term in T gives the -delta tau
            // phi_r_tau_delta term.
            return rho * Rm / MW * (1 + delta * helmholtz.phi_r_delta(delta, tau) - delta * tau * helmholtz.phi_r_tau_delta(delta, tau));
        }

        public double P_rho(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // Differentiates rho (1 + delta phi_r_delta) in rho, using ddelta/drho = 1/RhoC.
            return T * Rm / MW * (1 + 2 * delta * helmholtz.phi_r_delta(delta, tau) + delta * delta * helmholtz.phi_r_delta2(delta, tau));
        }

        public double U(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // U/(R T) = tau (phi_0_tau + phi_r_tau).
            return Rm * T * tau * (helmholtz.phi_0_tau(delta, tau) + helmholtz.phi_r_tau(delta, tau));
        }

        public double U_T(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // R T tau equals R Tc, which is constant in T, so only phi_tau changes, through
            // dtau/dT = -tau/T.
            return -Rm * tau * tau * (helmholtz.phi_0_tau2(delta, tau) + helmholtz.phi_r_tau2(delta, tau));
        }

        public double U_rho(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            // phi_0_tau does not depend on delta, so only the residual cross derivative remains
            // here.
            return Rm * helmholtz.Tc / helmholtz.RhoC * helmholtz.phi_r_tau_delta(delta, helmholtz.Tc / T);
        }

        public double S(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // S/R = tau (phi_0_tau + phi_r_tau) - phi_0 - phi_r.
            return Rm * (tau * (helmholtz.phi_0_tau(delta, tau) + helmholtz.phi_r_tau(delta, tau)) -
                         helmholtz.phi_0(delta, tau) - helmholtz.phi_r(delta, tau));
        }

        public double S_T(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // Equals U_T / T.
            return -Rm * tau * tau / T * (helmholtz.phi_0_tau2(delta, tau) + helmholtz.phi_r_tau2(delta, tau));
        }

        public double S_rho(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // The ideal part enters through phi_0_delta.
            return Rm / helmholtz.RhoC * (tau * helmholtz.phi_r_tau_delta(delta, tau) -
                                          helmholtz.phi_0_delta(delta, tau) - helmholtz.phi_r_delta(delta, tau));
        }

        public double H(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            // H/(R T) = 1 + tau (phi_0_tau + phi_r_tau) + delta phi_r_delta.
            return Rm * T * (1 + tau * (helmholtz.phi_0_tau(delta, tau) + helmholtz.phi_r_tau(delta, tau)) +
                             delta * helmholtz.phi_r_delta(delta, tau));
        }

        public double H_T(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            return Rm * (1 - tau * tau * (helmholtz.phi_0_tau2(delta, tau) + helmholtz.phi_r_tau2(delta, tau)) +
                         delta * helmholtz.phi_r_delta(delta, tau) - delta * tau * helmholtz.phi_r_tau_delta(delta, tau));
        }

        public double H_rho(double T, double rho)
        {
            double delta = rho / helmholtz.RhoC;
            double tau = helmholtz.Tc / T;
            return Rm * T / helmholtz.RhoC * (tau * helmholtz.phi_r_tau_delta(delta, tau) + helmholtz.phi_r_delta(delta, tau) +
                                              delta * helmholtz.phi_r_delta2(delta, tau));
        }

        /// <summary>
        /// Above Tc the state is supercritical. Below it a single-phase state is vapour below the critical
        /// density (saturated vapour is always less dense) and liquid above it.
        /// </summary>
        public Region GetRegion(double T, double rho)
        {
            // At exactly T = Tc, any density counts as supercritical.
            if (T >= helmholtz.Tc)
            {
                return Region.SuperCritical;
            }

            return rho < helmholtz.RhoC ? Region.Vapor : Region.Liquid;
        }

        public bool InRange(double T, double rho, out string message)
        {
            // Pressure comes from P at this state rather than from the caller. No lower limit on
            // pressure or density is checked.
            if (T >= helmholtz.Tmin && T <= helmholtz.Tmax && P(T, rho) <= helmholtz.Pmax)
            {
                message = string.Empty;
                return true;
            }

            // Invariant culture makes the numbers print the same in any locale.
            message = string.Format(
                CultureInfo.InvariantCulture,
                "T = {0} K, rho = {1} kg/m3 is outside the range of the {2} equation of state ({3} K to {4} K, up to {5} kPa).",
                T, rho, helmholtz.Name, helmholtz.Tmin, helmholtz.Tmax, helmholtz.Pmax);
            return false;
        }
    }
}
