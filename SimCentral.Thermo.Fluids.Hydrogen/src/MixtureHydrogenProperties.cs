namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System;
    using SimCentral.Server.ExternalEquation;
    using SimCentral.Server.ExternalEquation.Interfaces;

    public class MixtureHydrogenProperties : IMixtureHydrogenProperties
    {
        private readonly IHelmholtzMixture helmholtzMixture;

        #region Const Fields

        private const double Rm = 8.314472;

        // Hydrogen Enthalpy Conversion
        private const double Hconv = 1413.6;

        // Newton-Raphson constants used to calculate liquid and vapor saturation densities
        private const double Tolerance = 1e-6;
        private const int MaxIteration = 20;

        // Used in Numerical Derivative as Delta Temperature or Delta Density
        private const double eps = 1e-6;

        #endregion

        #region Viscosity Parameters

        // Common Viscosity Parameters
        private static readonly double[] a_visc = new double[] { 0.209630000e0, -0.4552740000e0, 0.1436020000e0, -0.3353250000e-1, 0.2769810000e-2 };
        private static readonly double[] b_visc = new double[] { -0.1870000e0, 2.48710e0, 3.71510e0, -11.09720e0, 9.09650e0, -3.82920e0, 0.516600e0 };
        private static readonly double[] c_visc = new double[] { 6.43449673e0, 0.0456334068e0, 0.232797868e0, 0.95832612e0, 0.127941189e0, 0.363576595e0 };
        #endregion

        public MixtureHydrogenProperties(IHelmholtzMixture helmholtzMixture)
        {
            this.helmholtzMixture = helmholtzMixture;
        }

        /// <summary>
        /// Used to calculate Mixture Molecular Weight
        /// </summary>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Molecular Weight, kg/kmol</returns>
        public double MW_mix(double[] x)
        {
            return helmholtzMixture.MW_mix(x);
        }

        /// <summary>
        /// Calculate critical temperature, K
        /// </summary>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Critical Temperature, K</returns>
        public double Tc_mix(double[] x)
        {
            return helmholtzMixture.Tc_r(x);
        }

        /// <summary>
        /// Calculates pressure at the vapor liquid mixture, equal to partial pressure
        /// </summary>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="T">Temperature, K</param>
        /// <returns>Pressure, kPa</returns>
        public double PSat(double[] x, double T)
        {
            return helmholtzMixture.PSat(x, T);
        }

        /// <summary>
        /// Calculates Helmholtz Free Energy at different Temperaturs and Densities
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Helmholtz Free Energy, kJ/Kg</returns>
        public double A(double T, double rho, double[] x)
        {
            return Rm * T * (helmholtzMixture.phi_0(rho, T, x) + helmholtzMixture.phi_r(rho, T, x));
        }

        /// <summary>
        /// Calculates pressure at different Temperaturs and Densities
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Pressure, kPa</returns>
        public double P(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);

            double delta_current = rho / rhoRed;

            // P = rho R T / MW (1 + delta phi_r_delta), with delta = rho / rho_r(x). For an ideal
            // gas phi_r_delta = 0, which leaves rho R T / MW.
            return rho * Rm / this.MW_mix(x) * T * (1 + delta_current * helmholtzMixture.phi_r_delta(rho, T, x));
        }

        /// <summary>
        /// Calculates derivative of the Pressure with respect to Temperature at different Temperaturs and Densities
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dP/dT, kPa/K</returns>
        public double P_T(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);

            double delta_current = rho / rhoRed;

            double tau_current = helmholtzMixture.Tc_r(x) / T;

            // At fixed rho, delta is constant, and d(tau)/dT = -tau/T gives the -delta tau
            // phi_r_tau_delta term.
            return rho * Rm / this.MW_mix(x) * (1 + delta_current * helmholtzMixture.phi_r_delta(rho, T, x) -
                                        delta_current * tau_current * helmholtzMixture.phi_r_tau_delta(rho, T, x));
        }

        /// <summary>
        /// Calculates derivative of the Pressure with respect to Density at different Temperaturs and Densities
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dP/dRho, kPa/(Kg/m3)</returns>
        public double P_rho(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);

            double delta_current = rho / rhoRed;

            // Differentiating rho(1 + delta phi_r_delta) with respect to rho, using
            // d(delta)/d(rho) = 1/rho_r, gives 1 + 2 delta phi_r_delta + delta^2 phi_r_delta2.
            return T * Rm / this.MW_mix(x) * (1 + 2 * delta_current * helmholtzMixture.phi_r_delta(rho, T, x) + delta_current * delta_current * helmholtzMixture.phi_r_delta2(rho, T, x));
        }

        /// <summary>
        /// Calculates derivative of the pressure with respect to mass fractions
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dP/dx, kPa</returns>
        public double P_x(double T, double rho, double[] x, int index)
        {
            double rhoRed = helmholtzMixture.rho_r(x);

            double delta_current = rho / rhoRed;

            // Contribution from the 1/MW factor: d(1/MW)/dx = -MW_x / MW^2, times the bracket of
            // the pressure expression.
            double DMW_x = -1 / (this.MW_mix(x) * this.MW_mix(x)) * this.MW_mix_x(x, index) * (1 + delta_current * helmholtzMixture.phi_r_delta(rho, T, x));

            // The first term is the explicit composition derivative of phi_r_delta. The second
            // accounts for delta = rho / rho_r(x) shifting as rho_r changes with x.
            double pressure = rho * Rm * T * (1 / this.MW_mix(x) * (delta_current * helmholtzMixture.phi_r_delta_Comp(rho, T, x, index) -
                                              helmholtzMixture.phi_r_delta(rho, T, x) * rho / (rhoRed * rhoRed) *
                                              helmholtzMixture.rho_r_Comp(x, index)) + DMW_x);

            return pressure;
        }

        /// <summary>
        /// Calculates derivative of the saturation pressure with respect to temperature
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dP/dT, kPa/K</returns>
        public double PSat_T(double T, double[] x)
        {
            return helmholtzMixture.PSat_T(x, T);
        }

        /// <summary>
        /// Calculates derivative of the saturation pressure with respect to mass fractions
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dPsat/dx, kPa</returns>
        public double PSat_x(double T, double[] x, int index)
        {
            // Only T and index are passed here, and x is not forwarded.
            return helmholtzMixture.PSat_Comp(T, index);
        }

        /// <summary>
        /// Calculates the internal energy at the single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Internal Energy, kJ/kg</returns>
        public double U(double T, double rho, double[] x)
        {
            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;

            // Hconv is added in proportion to x[0] only. The same offset shows up as the constant
            // Hconv in U_x and H_x when index == 0, so these have to change together.
            return Rm * T * (tau_current * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x))) + x[0] * Hconv;
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to temperature at the single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dU/dT, kJ/kg/K</returns>
        public double U_T(double T, double rho, double[] x)
        {
            double tau_current = helmholtzMixture.Tc_r(x) / T;

            return -1 * tau_current * tau_current * Rm * (helmholtzMixture.phi_0_tau2(rho, T, x) + helmholtzMixture.phi_r_tau2(rho, T, x));
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to density at the single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dU/dRho, kJ/kg/(Kg/m3)</returns>
        public double U_rho(double T, double rho, double[] x)
        {
            // reduced value
            double rhoRed = helmholtzMixture.rho_r(x);
            double temp = helmholtzMixture.Tc_r(x);

            return (Rm * temp / rhoRed * (helmholtzMixture.phi_r_tau_delta(rho, T, x)));
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to mass fractions at the single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dU/dx, kJ/kg</returns>
        public double U_x(double T, double rho, double[] x, int index)
        {
            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;

            // Term from tau = Tc_r(x)/T changing with composition: d(tau)/dx = Tc_r_Comp / T.
            double DU_MW = 1 / T * helmholtzMixture.Tc_r_Comp(x, index) * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x));

            double DUx = tau_current * (helmholtzMixture.phi_0_tau_Comp(rho, T, x, index) + helmholtzMixture.phi_r_tau_Comp(rho, T, x, index));

            double dUdx;

            // Only component 0 carries the Hconv offset, so only its derivative gains the
            // constant.
            if (index == 0)
            {
                dUdx = Rm * T * (DU_MW + DUx) + Hconv;
            }
            else
            {
                dUdx = Rm * T * (DU_MW + DUx);
            }

            return dUdx;
        }

        /// <summary>
        /// Calculates the internal energy at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Internal Energy, kJ/kg</returns>
        public double UMix(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            // Every two-phase property evaluates U, H or S at the two saturation densities at the
            // same T and x, then weights them with vf. This makes the result linear in vf.
            double rhoSat_vap = SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double uliq = this.U(T, rhoSat_liq, x);
            double uvap = this.U(T, rhoSat_vap, x);

            return vf * uvap + (1 - vf) * uliq;
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to temperature at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dU/dT, kJ/kg/K</returns>
        public double UMix_T(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double uliq = this.U(T, rhoSat_liq, x);
            double uvap = this.U(T, rhoSat_vap, x);
            double vfmix_t = this.VfMix_T(T, rho, x);

            // Chain rule. Each phase value changes with T both directly and through the saturation
            // density it is evaluated at, d(rhoSat)/dT * dU/drho. The vf term carries the shift of
            // the split between phases.
            double dUmix_T = (uvap - uliq) * vfmix_t + vf * (this.U_T(T, rhoSat_vap, x) +
                              this.rhoVapSat_T(T, x) * this.U_rho(T, rhoSat_vap, x)) + (1 - vf) *
                              (this.U_T(T, rhoSat_liq, x) + this.rhoLiqSat_T(T, x) * this.U_rho(T, rhoSat_liq, x));

            return dUmix_T;
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to density at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dU/dRho, kJ/kg/(Kg/m3)</returns>
        public double UMix_rho(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;

            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);

            double uliq = this.U(T, rhoSat_liq, x);
            double uvap = this.U(T, rhoSat_vap, x);
            double vfmix_rho = this.VfMix_rho(T, rho, x);

            // At fixed T and x the saturation densities do not depend on rho. Only vf varies, so
            // the phase terms drop out.
            return (uvap - uliq) * vfmix_rho;
        }

        /// <summary>
        /// Calculates the derivative of the internal energy with respect to mass fraction at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dU/dx, kJ/kg</returns>
        public double UMix_x(double T, double rho, double[] x, int index)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double uliq = this.U(T, rhoSat_liq, x);
            double uvap = this.U(T, rhoSat_vap, x);
            double vfmix_x = this.VfMix_x(T, rho, x, index);

            double dUmix_x = (uvap - uliq) * vfmix_x + vf * (this.U_x(T, rhoSat_vap, x, index) +
                              this.rhoVapSat_x(T, x, index) * this.U_rho(T, rhoSat_vap, x)) + (1 - vf) *
                              (this.U_x(T, rhoSat_liq, x, index) + this.rhoLiqSat_x(T, x, index) * this.U_rho(T, rhoSat_liq, x));

            return dUmix_x;
        }

        /// <summary>
        /// Calculates the enthalpy at the any phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Enthalpy, kJ/kg</returns>
        public double H(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);
            double temp = helmholtzMixture.Tc_r(x);

            double delta_current = rho / rhoRed;
            double tau_current = temp / T;

            // h = RT(1 + tau(phi0_tau + phir_tau) + delta phir_delta) + x[0] Hconv. It equals U
            // plus P/rho.
            return Rm * T * (1 + tau_current * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x)) +
                             delta_current * helmholtzMixture.phi_r_delta(rho, T, x)) + x[0] * Hconv;
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to temperature at any single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dh/dT, kJ/kg/K</returns>
        public double H_T(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);
            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;
            double delta_current = rho / rhoRed;

            return -Rm * (-1 + tau_current * tau_current * (helmholtzMixture.phi_0_tau2(rho, T, x) + helmholtzMixture.phi_r_tau2(rho, T, x)) +
            delta_current * tau_current * helmholtzMixture.phi_r_tau_delta(rho, T, x) - delta_current * helmholtzMixture.phi_r_delta(rho, T, x));
        }

        public double H_T_2(double T, double rho, double[] x)
        {
            // Central difference with a relative step T*eps. The step is 1e-6 of T, so T = 300
            // gives a step of 3e-4 K. T = 0 gives a zero step and a division by zero.
            double delta = T * eps;

            double Tmin = T - delta;
            double Tplu = T + delta;

            return (H_T(Tplu, rho, x) - H_T(Tmin, rho, x)) / (2.0 * delta);
        }

        public double H_T_rho(double T, double rho, double[] x)
        {
            // The relative step collapses at rho = 0, which divides by zero.
            double delta = rho * eps;

            double Pmin = rho - delta;
            double Pplu = rho + delta;

            return (H_T(T, Pplu, x) - H_T(T, Pmin, x)) / (2.0 * delta);
        }

        public double H_T_x(double T, double rho, double[] x, int index)
        {
            // Copies only x[0] and x[1], so the mixture is assumed to have exactly two components.
            // index must be 0 or 1. The caller's x is left untouched.
            double[] xMin = new double[] { x[0], x[1] };
            double[] xMax = new double[] { x[0], x[1] };

            // Absolute step of 1e-6 in one fraction, without renormalising, so the perturbed
            // fractions no longer sum exactly to 1.
            double delta = eps;

            double x_min = x[index] - delta;
            double x_plu = x[index] + delta;

            xMin[index] = x_min;
            xMax[index] = x_plu;

            return (H_T(T, rho, xMax) - H_T(T, rho, xMin)) / (2.0 * delta);
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to density at any single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dh/dRho, kJ/kg/(Kg/m3)</returns>
        public double H_rho(double T, double rho, double[] x)
        {
            double rhoRed = helmholtzMixture.rho_r(x);
            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;
            double delta_current = rho / rhoRed;

            return Rm * T / rhoRed * (tau_current * (helmholtzMixture.phi_0_tau_delta(rho, T, x) + helmholtzMixture.phi_r_tau_delta(rho, T, x)) +
                   helmholtzMixture.phi_r_delta(rho, T, x) + helmholtzMixture.phi_r_delta2(rho, T, x) * delta_current);
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to mass fractions at any single phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dh/dx, kJ/kg</returns>
        public double H_x(double T, double rho, double[] x, int index)
        {
            double rhoRed = helmholtzMixture.rho_r(x);

            double delta_current = rho / rhoRed;

            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;

            double DH_MW = 1 / T * helmholtzMixture.Tc_r_Comp(x, index) * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x));

            double DHx = tau_current * (helmholtzMixture.phi_0_tau_Comp(rho, T, x, index) + helmholtzMixture.phi_r_tau_Comp(rho, T, x, index)) +
                         delta_current * helmholtzMixture.phi_r_delta_Comp(rho, T, x, index) - rho / (rhoRed * rhoRed) * helmholtzMixture.phi_r_delta(rho, T, x) *
                         helmholtzMixture.rho_r_Comp(x, index);

            double dHdx;

            if (index == 0)
            {
                dHdx = Rm * T * (DH_MW + DHx) + Hconv;
            }
            else
            {
                dHdx = Rm * T * (DH_MW + DHx);
            }

            return dHdx;
        }

        /// <summary>
        /// Calculates the enthalpy at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Enthalpy, kJ/kg</returns>
        public double HMix(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double hliq = this.H(T, rhoSat_liq, x);
            double hvap = this.H(T, rhoSat_vap, x);

            return vf * hvap + (1 - vf) * hliq;
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to temperature at any 2 phases
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dh/dT, kJ/kg/K</returns>
        public double HMix_T(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double hliq = this.H(T, rhoSat_liq, x);
            double hvap = this.H(T, rhoSat_vap, x);
            double vfmix_t = this.VfMix_T(T, rho, x);

            double dHmix_T = (hvap - hliq) * vfmix_t + vf * (this.H_T(T, rhoSat_vap, x) +
                     this.rhoVapSat_T(T, x) * this.H_rho(T, rhoSat_vap, x)) + (1 - vf) *
                     (this.H_T(T, rhoSat_liq, x) + this.rhoLiqSat_T(T, x) * this.H_rho(T, rhoSat_liq, x));

            return dHmix_T;
        }

        public double HMix_T_2(double T, double rho, double[] x)
        {
            double delta = T * eps;

            double Tmin = T - delta;
            double Tplu = T + delta;

            // Each evaluation repeats the saturation solves for the shifted T, so it costs two
            // full HMix_T calls.
            return (this.HMix_T(Tplu, rho, x) - this.HMix_T(Tmin, rho, x)) / (2.0 * delta);
        }

        public double HMix_T_rho(double T, double rho, double[] x)
        {
            double delta = rho * eps;

            double Pmin = rho - delta;
            double Pplu = rho + delta;

            return (HMix_T(T, Pplu, x) - HMix_T(T, Pmin, x)) / (2.0 * delta);
        }

        public double HMix_T_x(double T, double rho, double[] x, int index)
        {
            double[] xMin = new double[] { x[0], x[1] };
            double[] xMax = new double[] { x[0], x[1] };

            double delta = eps;

            double x_min = x[index] - delta;
            double x_plu = x[index] + delta;

            xMin[index] = x_min;
            xMax[index] = x_plu;

            return (HMix_T(T, rho, xMax) - HMix_T(T, rho, xMin)) / (2.0 * delta);
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to density at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dh/dRho, kJ/kg/(Kg/m3)</returns>
        public double HMix_rho(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double hliq = this.H(T, rhoSat_liq, x);
            double hvap = this.H(T, rhoSat_vap, x);
            double vfmix_rho = this.VfMix_rho(T, rho, x);

            return (hvap - hliq) * vfmix_rho;
        }

        /// <summary>
        /// Calculates the derivative of the enthalpy with respect to mass fraction at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dh/dx, kJ/kg</returns>
        public double HMix_x(double T, double rho, double[] x, int index)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double hliq = this.H(T, rhoSat_liq, x);
            double hvap = this.H(T, rhoSat_vap, x);
            double vfmix_x = this.VfMix_x(T, rho, x, index);

            double dHmix_x = (hvap - hliq) * vfmix_x + vf * (this.H_x(T, rhoSat_vap, x, index) +
                    this.rhoVapSat_x(T, x, index) * this.H_rho(T, rhoSat_vap, x)) + (1 - vf) *
                    (this.H_x(T, rhoSat_liq, x, index) + this.rhoLiqSat_x(T, x, index) * this.H_rho(T, rhoSat_liq, x));
            return dHmix_x;
        }

        public double S(double T, double rho, double[] x)
        {
            double temp = helmholtzMixture.Tc_r(x);
            double tau_current = temp / T;

            // s = R(tau(phi0_tau + phir_tau) - phi0 - phir). It carries no Hconv-style offset,
            // unlike U and H.
            return (Rm * (tau_current * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x)) - helmholtzMixture.phi_0(rho, T, x) - helmholtzMixture.phi_r(rho, T, x)));
        }

        public double S_T(double T, double rho, double[] x)
        {
            double temp = helmholtzMixture.Tc_r(x);
            double tau_current = temp / T;

            // The factor temp*tau/T^2 equals tau^2/T, so this is -R tau^2 (phi0_tt + phir_tt) / T.
            return (-Rm * temp * tau_current / (T * T) * (helmholtzMixture.phi_0_tau2(rho, T, x) + helmholtzMixture.phi_r_tau2(rho, T, x)));
        }

        public double S_rho(double T, double rho, double[] x)
        {
            // reduced value
            double rhoRed = helmholtzMixture.rho_r(x);
            double temp = helmholtzMixture.Tc_r(x);

            return (Rm / rhoRed * (temp / T * (helmholtzMixture.phi_0_tau_delta(rho, T, x) + helmholtzMixture.phi_r_tau_delta(rho, T, x)) -
                    (helmholtzMixture.phi_0_delta(rho, T, x) + helmholtzMixture.phi_r_delta(rho, T, x))));
        }

        public double S_x(double T, double rho, double[] x, int index)
        {
            double temp = helmholtzMixture.Tc_r(x);

            double tau_current = temp / T;

            double DS_MW = 1 / T * helmholtzMixture.Tc_r_Comp(x, index) * (helmholtzMixture.phi_0_tau(rho, T, x) + helmholtzMixture.phi_r_tau(rho, T, x));

            double DSx = tau_current * (helmholtzMixture.phi_0_tau_Comp(rho, T, x, index) + helmholtzMixture.phi_r_tau_Comp(rho, T, x, index));

            // Explicit composition derivative of -(phi0 + phir).
            double dSdx = -(helmholtzMixture.phi_0_Comp(rho, T, x, index) + helmholtzMixture.phi_r_Comp(rho, T, x, index));

            double dSTotaldx = Rm * (DS_MW + DSx + dSdx);

            return dSTotaldx;
        }

        /// <summary>
        /// Calculates the entropy at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Entropy, kJ/kg.K</returns>
        public double SMix(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);

            double sliq = this.S(T, rhoSat_liq, x);
            double svap = this.S(T, rhoSat_vap, x);

            return (vf * svap + (1 - vf) * sliq);
        }

        /// <summary>
        /// Calculates the derivative of the entropy with respect to temperature at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dS/dT, kJ/kg/K/K</returns>
        public double SMix_T(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);

            double sliq = this.S(T, rhoSat_liq, x);
            double svap = this.S(T, rhoSat_vap, x);
            double vfmix_t = this.VfMix_T(T, rho, x);

            double dSmix_T = (svap - sliq) * vfmix_t + (vf * (this.S_T(T, rhoSat_vap, x) + this.rhoVapSat_T(T, x) *
                             this.S_rho(T, rhoSat_vap, x)) + (1 - vf) * (this.S_T(T, rhoSat_liq, x) + this.rhoLiqSat_T(T, x) *
                             this.S_rho(T, rhoSat_liq, x)));

            return dSmix_T;
        }

        /// <summary>
        /// Calculates the derivative of the entropy with respect to density at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>dS/dRho, kJ/kg/K/(Kg/m3)</returns>
        public double SMix_rho(double T, double rho, double[] x)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double sliq = this.S(T, rhoSat_liq, x);
            double svap = this.S(T, rhoSat_vap, x);

            return (svap - sliq) * this.VfMix_rho(T, rho, x);
        }

        /// <summary>
        /// Calculates the derivative of the entropy with respect to mass fraction at the 2 phase
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dS/dx, kJ/kg/K</returns>
        public double SMix_x(double T, double rho, double[] x, int index)
        {
            double rhoSat_liq;
            double vf;
            double rhoSat_vap = this.SaturationDensityAndVf(T, rho, x, out rhoSat_liq, out vf);
            double sliq = this.S(T, rhoSat_liq, x);
            double svap = this.S(T, rhoSat_vap, x);

            double vfmix_x = this.VfMix_x(T, rho, x, index);
            double dsMix_x = (svap - sliq) * vfmix_x + vf * (this.S_x(T, rhoSat_vap, x, index) +
                             this.rhoVapSat_x(T, x, index) * this.S_rho(T, rhoSat_vap, x)) + (1 - vf) *
                             (this.S_x(T, rhoSat_liq, x, index) + this.rhoLiqSat_x(T, x, index) * this.S_rho(T, rhoSat_liq, x));

            return dsMix_x;
        }

        /// <summary>
        /// Returns the saturated vapour density, and gives the liquid density and vapour fraction
        /// through the out parameters. vf is the lever rule on specific volume: vf = rhoV(rhoL -
        /// rho) / (rho(rhoL - rhoV)). Example: rhoV = 2, rhoL = 70, rho = 35 gives 2*35/(35*68) ≈
        /// 0.0294. rho = rhoL gives 0 and rho = rhoV gives 1. rho = 0, or rhoL equal to rhoV,
        /// divides by zero.
        /// </summary>
        private double SaturationDensityAndVf(double T, double rho, double[] x, out double rhoSatLiquid, out double vf)
        {
            double P, rhoSat_liq, rhoSat_vap, vfmix;

            P = this.PSat(x, T);
            rhoSat_vap = this.PSatVaporDensity(P, T, x);
            rhoSat_liq = this.PSatLiquidDensity(P, T, x);
            // This line must stay the same as the formula in VfMix, because the two-phase
            // derivatives mix vf from here with VfMix_rho, VfMix_T and VfMix_x.
            vfmix = rhoSat_vap * (rhoSat_liq - rho) / (rho * (rhoSat_liq - rhoSat_vap));

            rhoSatLiquid = rhoSat_liq;
            vf = vfmix;

            return rhoSat_vap;
        }

        public double VfMix(double T, double rho, double[] x)
        {
            double P, rhoSat_liq, rhoSat_vap;

            P = this.PSat(x, T);
            rhoSat_vap = this.PSatVaporDensity(P, T, x);
            rhoSat_liq = this.PSatLiquidDensity(P, T, x);

            return rhoSat_vap * (rhoSat_liq - rho) / (rho * (rhoSat_liq - rhoSat_vap));
        }

        /// <summary>
        /// dvf/dT comes only through the two saturation densities, because rho is held fixed.
        /// </summary>
        public double VfMix_T(double T, double rho, double[] x)
        {
            return VfMix_rhovSat(T, rho, x) * this.rhoVapSat_T(T, x) + this.VfMix_rholSat(T, rho, x) * this.rhoLiqSat_T(T, x);
        }

        public double VfMix_rho(double T, double rho, double[] x)
        {
            double P, rhoSat_liq, rhoSat_vap;

            P = this.PSat(x, T);
            rhoSat_vap = this.PSatVaporDensity(P, T, x);
            rhoSat_liq = this.PSatLiquidDensity(P, T, x);

            // d(vf)/d(rho) = -rhoV rhoL / (rho^2 (rhoL - rhoV)). This is negative in the two-phase
            // region, so denser states hold less vapour.
            return -(rhoSat_vap * rhoSat_liq) / (rho * rho * (rhoSat_liq - rhoSat_vap));
        }

        // vfmix with respect to rho_vsat
        private double VfMix_rhovSat(double T, double rho, double[] x)
        {
            double P, rhoSat_liq, rhoSat_vap;

            P = this.PSat(x, T);
            rhoSat_vap = this.PSatVaporDensity(P, T, x);
            rhoSat_liq = this.PSatLiquidDensity(P, T, x);

            // Partial derivative of the vf expression with respect to rhoV, holding rho and rhoL
            // fixed. It equals (rhoL - rho) rhoL / (rho (rhoL - rhoV)^2).
            return (((rhoSat_liq - rho) / (rho * (rhoSat_liq - rhoSat_vap))) * (rhoSat_liq / (rhoSat_liq - rhoSat_vap)));
        }

        // vfmix with respect to rho_lsat
        private double VfMix_rholSat(double T, double rho, double[] x)
        {
            double P, rhoSat_liq, rhoSat_vap;

            P = this.PSat(x, T);
            rhoSat_vap = this.PSatVaporDensity(P, T, x);
            rhoSat_liq = this.PSatLiquidDensity(P, T, x);

            // Partial derivative of vf with respect to rhoL: rhoV(rho - rhoV) / (rho (rhoL -
            // rhoV)^2).
            return (rhoSat_vap * (rho - rhoSat_vap) / (rho * (rhoSat_liq - rhoSat_vap) * (rhoSat_liq - rhoSat_vap)));
        }

        public double VfMix_x(double T, double rho, double[] x, int index)
        {
            return this.VfMix_rhovSat(T, rho, x) * this.rhoVapSat_x(T, x, index) + this.VfMix_rholSat(T, rho, x) * this.rhoLiqSat_x(T, x, index);
        }

        /// <summary>
        /// Calculates derivative of Molecular Weight with respect to mass fractions
        /// </summary>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="index">Index of the mass fraction - 1</param>
        /// <returns>dMWMix/dx, kg/(mol.mol)</returns>
        public double MW_mix_x(double[] x, int index)
        {
            // Returns the component term alone, so MW_mix is treated as linear in x.
            return helmholtzMixture.MW_Comp(index);
        }

        #region Viscosity Functions

        /// <summary>
        /// Calculates the viscosity of the pure hydrogen
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <returns>Viscosity, Pa.s</returns>
        public double Visc(double T, double rho)
        {
            double Tr = T / 33.145;
            double Ti = T / 30.41;
            double Hi = 0;
            double Htd = 0;
            double y = rho / 90.5;

            double M = 2.01588;

            // Dilute-gas term, proportional to sqrt(M T).
            double eta = 0.021357 * Math.Pow(M * T, 0.5) / 0.088209;

            for (int i = 0; i < 5; i++)
            {
                // Math.Log(Ti) needs T > 0. Below T = 30.41 the log is negative, which is fine for
                // the polynomial.
                Hi += a_visc[i] * Math.Pow(Math.Log(Ti), i);
            }

            Hi = Math.Exp(Hi);

            double eta1 = eta / Hi;

            for (int i = 0; i < 7; i++)
            {
                // The sum uses Ti^-i for term i. visc_T and visc_rho repeat this, and all three
                // must stay consistent.
                Htd += b_visc[i] * Math.Pow(Ti, (double)-i);
            }

            double eta2 = eta1 * Htd * Math.Pow(0.297, 3);

            // Density-dependent excess term: y = rho/90.5 and Tr = T/33.145.
            double eta3 = c_visc[1] * Tr + (c_visc[2] / Tr) + (c_visc[3] * y * y) / (c_visc[4] + Tr) + c_visc[5] * Math.Pow(y, 6);

            double eta4 = eta1 + eta2 * rho + c_visc[0] * y * y * Math.Exp(eta3);

            return eta4;
        }

        /// <summary>
        /// Calculates the derivative of the viscosity with respect to temperature
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <returns>dEta/dT, Pa.s/K</returns>
        public double visc_T(double T, double rho)
        {

            // In this method Tr is the constant 33.145 and Tr_a is the reduced temperature, the
            // reverse of Visc. The divisions by Tr in eta6 are the chain-rule factor d(Tr_a)/dT.
            double Tr = 33.145;
            double Tr_a = T / Tr;

            double Ti = T / 30.41;

            double pl_f = 0;
            double Htd = 0;
            double Htd_T = 0;

            double del = 0;
            double y = rho / 90.5;

            double M = 2.01588;

            double eta = 0.021357 * Math.Pow(M * T, 0.5) / 0.088209;

            for (int i = 0; i < 5; i++)
            {
                pl_f += a_visc[i] * Math.Pow(Math.Log(Ti), i);
            }

            pl_f = Math.Exp(pl_f);

            double eta1 = eta / pl_f;

            for (int i = 0; i < 5; i++)
            {
                // At i = 0 the term is multiplied by zero, so a negative log raised to the power
                // -1 contributes nothing.
                del += a_visc[i] * i * Math.Pow(Math.Log(Ti), (double)(i - 1)) * (1 / Ti);
            }

            // eta2 here is d(eta1)/dT: the sqrt(T) derivative over Hi, minus eta1 times d(ln
            // Hi)/dT.
            double eta2 = 0.0106785 * Math.Pow(M, 0.5) * Math.Pow(T, -0.5) / (0.088209 * pl_f) - (eta / pl_f) * del / 30.41;

            for (int i = 0; i < 7; i++)
            {
                Htd += b_visc[i] * Math.Pow(Ti, (double)-i);
            }

            for (int i = 0; i < 7; i++)
            {
                // Derivative of Ti^-i with respect to T, -i Ti^(-i-1)/30.41, applied per term to
                // match the sum in Visc.
                Htd_T -= b_visc[i] * i * Math.Pow(Ti, (double)(-i - 1)) / 30.41;
            }

            double eta3 = Htd * Math.Pow(0.297, 3) * eta2 + (eta1 * Htd_T * Math.Pow(0.297, 3));

            double eta4 = eta3 * rho;

            double eta5 = c_visc[1] * Tr_a + (c_visc[2] / Tr_a) + (c_visc[3] * y * y) / (c_visc[4] + Tr_a) + c_visc[5] * Math.Pow(y, 6);

            double eta6 = c_visc[0] * y * y * Math.Exp(eta5) * (c_visc[1] / Tr - c_visc[2] / (Tr_a * Tr_a * Tr) - c_visc[3] * y * y /
                          ((c_visc[4] + Tr_a) * (c_visc[4] + Tr_a) * Tr));

            double Tota = eta2 + eta4 + eta6;

            return Tota;
        }

        /// <summary>
        /// Calculates the derivative of the viscosity with respect to density
        /// </summary>
        /// <param name="T">Temperature, K</param>
        /// <param name="rho">Density, Kg/m3</param>
        /// <returns>dEta/dRho, Pa.s/(Kg/m3)</returns>
        public double visc_rho(double T, double rho)
        {
            double Tr = T / 33.145;
            double Ti = T / 30.41;
            double Hi = 0;
            double Htd = 0;
            double y = rho / 90.5;

            double M = 2.01588;

            double eta = 0.021357 * Math.Pow(M * T, 0.5) / 0.088209;

            for (int i = 0; i < 5; i++)
            {
                Hi += a_visc[i] * Math.Pow(Math.Log(Ti), i);
            }

            Hi = Math.Exp(Hi);

            double eta1 = eta / Hi;

            for (int i = 0; i < 7; i++)
            {
                Htd += b_visc[i] * Math.Pow(Ti, (double)-i);
            }

            double eta2 = eta1 * Htd * Math.Pow(0.297, 3);

            double eta4 = c_visc[1] * Tr + (c_visc[2] / Tr) + (c_visc[3] * y * y) / (c_visc[4] + Tr) + c_visc[5] * Math.Pow(y, 6);

            // 0.0110497... equals 1/90.5, which is d(y)/d(rho).
            double eta6 = eta2 + 2 * c_visc[0] * y / 90.5 * Math.Exp(eta4) + c_visc[0] * y * y * Math.Exp(eta4) * (6 * c_visc[5] * Math.Pow(y, 5) / 90.5 + 0.0110497237569060768e0 * (2 * c_visc[3] * y / (c_visc[4] + Tr)));

            return eta6;
        }

        #endregion

        /// <summary>
        /// Calculates saturated liquid density
        /// </summary>
        /// <param name="pSat">Saturation pressure, kPa</param>
        /// <param name="T">Temperature, K</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Liq density, kg/m3</returns>
        public double PSatLiquidDensity(double pSat, double T, double[] x)
        {
            // Initial guess value of the liquid density
            double initGuessValue = (-0.0364 * T * T + 0.2242 * T + 81.299);

            double rho_n = initGuessValue;

            double rho_new = NewtonRaphsonMethod(pSat, T, x, MaxIteration, Tolerance, ref rho_n);

            return rho_new;
        }

        /// <summary>
        /// Calculates density by Newton-Raphson Method
        /// </summary>
        /// <param name="pSat">Saturation Pressure, kPa</param>
        /// <param name="T">Temperature, K</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <param name="maxIteration">Max number of iteration that converge to the solution</param>
        /// <param name="tolerance">Tolerance at the Newton-Raphson Method</param>
        /// <param name="rho_n">Initial guess value of the density at the original iteration</param>
        /// <returns>Density, Kg/m3</returns>
        private double NewtonRaphsonMethod(double pSat, double T, double[] x, int maxIteration, double tolerance, ref double rho_n)
        {
            // The loop starts at 1, so at most maxIteration - 1 updates run (19 with MaxIteration
            // = 20). When the step never drops below tolerance, the last iterate is returned with
            // no signal that it failed to converge. A zero P_rho (dfx = 0) gives an infinite or
            // NaN step, and that value propagates.
            for (int i = 1; i < maxIteration; i++)
            {
                // Difference between the saturation pressure and the pressure at the current density
                double fx = pSat - P(T, rho_n, x);

                // Derivative of the pSat Equation
                double dfx = -P_rho(T, rho_n, x);

                // New guess value of the density
                double value_N = rho_n - (fx / dfx);

                // Check convergence if root found (if we got it).
                if (Math.Abs(rho_n - value_N) < tolerance)
                {
                    return value_N;
                }

                // If value of current_estimate is not within precision to root
                else
                {
                    rho_n = value_N;
                }
            }

            // Value of rho_n if Newton Raphson is not converged
            return rho_n;
        }

        /// <summary>
        /// Calculates saturated vapor density
        /// </summary>
        /// <param name="pSat">Saturation pressure, kPa</param>
        /// <param name="T">Temperature, K</param>
        /// <param name="x">Vector of mole/molar/mass fraction</param>
        /// <returns>Vap density, kg/m3</returns>
        public double PSatVaporDensity(double pSat, double T, double[] x)
        {
            // Initial guess value of the vapor density
            double initGuessValue = Math.Exp(1.067664523 - 49.74043954 / T - 192.4189301 / (T * T) + 0.104709608 * T);

            // Density guess value in order to solve a nonlinear equation
            double rho_n = initGuessValue;

            // Towards obtaining vapor density at the certain saturation pressure
            // Newton-Raphson Method is used

            double rho_new = NewtonRaphsonMethod(pSat, T, x, MaxIteration, Tolerance, ref rho_n);

            return rho_new;
        }

        /// <summary>
        /// Implicit derivative along the saturation curve. Differentiating P(T, rhoSat(T)) =
        /// Psat(T) gives drhoSat/dT = (dPsat/dT - dP/dT) / (dP/drho). It blows up where dP/drho
        /// goes to zero, such as near the critical point.
        /// </summary>
        public double rhoLiqSat_T(double T, double[] x)
        {
            double dPsat_dT = this.PSat_T(T, x);
            double Psat = this.PSat(x, T);
            double rholSat = this.PSatLiquidDensity(Psat, T, x);
            double dP_dT = this.P_T(T, rholSat, x);
            double dP_drho = this.P_rho(T, rholSat, x);

            double value = (dPsat_dT - dP_dT) / dP_drho;

            return value;
        }

        public double rhoVapSat_T(double T, double[] x)
        {
            double dPsat_dT = this.PSat_T(T, x);
            double Psat = this.PSat(x, T);
            double rhovSat = this.PSatVaporDensity(Psat, T, x);
            double dP_dT = this.P_T(T, rhovSat, x);
            double dP_drho = this.P_rho(T, rhovSat, x);

            double value = (dPsat_dT - dP_dT) / dP_drho;

            return value;
        }

        /// <summary>
        /// Same implicit rule for composition: (dPsat/dx - dP/dx) / (dP/drho), at fixed T.
        /// </summary>
        public double rhoLiqSat_x(double T, double[] x, int index)
        {
            double Psat = this.PSat(x, T);
            double rholSat = this.PSatLiquidDensity(Psat, T, x);
            double dPsat_dx = this.PSat_x(T, x, index);
            double dP_drho = this.P_rho(T, rholSat, x);
            double dP_dx = this.P_x(T, rholSat, x, index);

            return (dPsat_dx - dP_dx) / dP_drho;
        }

        public double rhoVapSat_x(double T, double[] x, int index)
        {
            double Psat = this.PSat(x, T);
            double rhovSat = this.PSatVaporDensity(Psat, T, x);
            double dPsat_dx = this.PSat_x(T, x, index);
            double dP_drho = this.P_rho(T, rhovSat, x);
            double dP_dx = this.P_x(T, rhovSat, x, index);

            return (dPsat_dx - dP_dx) / dP_drho;
        }
    }
}
