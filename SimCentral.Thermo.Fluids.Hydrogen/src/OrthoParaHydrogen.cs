namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System;

    /// <summary>
    /// Ortho/para hydrogen mixture from the two pure equations of state, without a departure function:
    /// the reducing temperature and density are mole-fraction averages of the critical values, the
    /// residual part is the mole-fraction average of the pure residual parts at the mixture's delta and
    /// tau, and the ideal part is that of an ideal mixture of the two ideal gases. The vapour pressure is
    /// the mole-fraction average of the pure vapour pressures. x[0] is orthohydrogen, x[1] parahydrogen.
    /// </summary>
    public class OrthoParaHydrogen : IHelmholtzMixture
    {
        private readonly IHelmholtz[] components = { new OrthoHydrogen(), new ParaHydrogen() };

        public double MW_mix(double[] x) => Sum(x, c => c.MW);

        public double MW_Comp(int index) => components[index].MW;

        public double Tc_r(double[] x) => Sum(x, c => c.Tc);

        public double Tc_r_Comp(double[] x, int index) => components[index].Tc;

        public double rho_r(double[] x) => Sum(x, c => c.RhoC);

        public double rho_r_Comp(double[] x, int index) => components[index].RhoC;

        public double PSat(double[] x, double T) => Sum(x, c => c.PSat(T));

        public double PSat_T(double[] x, double T) => Sum(x, c => c.PSat_T(T));

        public double PSat_Comp(double T, int index) => components[index].PSat(T);

        // Ideal part: each ideal gas at its own reduced density and temperature, plus the ideal entropy
        // of mixing. delta and tau derivatives are converted to the mixture's reduced variables.

        public double phi_0(double rho, double T, double[] x)
        {
            double sum = 0;
            for (int i = 0; i < components.Length; i++)
            {
                if (x[i] > 0)
                {
                    sum += x[i] * (components[i].phi_0(rho / components[i].RhoC, components[i].Tc / T) + Math.Log(x[i]));
                }
            }

            return sum;
        }

        public double phi_0_delta(double rho, double T, double[] x)
        {
            double rhoRed = rho_r(x);
            return Sum(x, c => c.phi_0_delta(rho / c.RhoC, c.Tc / T) * rhoRed / c.RhoC);
        }

        public double phi_0_tau(double rho, double T, double[] x)
        {
            return Sum(x, c => c.phi_0_tau(rho / c.RhoC, c.Tc / T) * c.Tc) / Tc_r(x);
        }

        public double phi_0_tau2(double rho, double T, double[] x)
        {
            double tcRed = Tc_r(x);
            return Sum(x, c => c.phi_0_tau2(rho / c.RhoC, c.Tc / T) * c.Tc * c.Tc) / (tcRed * tcRed);
        }

        public double phi_0_tau_delta(double rho, double T, double[] x)
        {
            return 0;
        }

        public double phi_0_Comp(double rho, double T, double[] x, int index)
        {
            IHelmholtz c = components[index];
            return c.phi_0(rho / c.RhoC, c.Tc / T) + Math.Log(x[index]) + 1;
        }

        public double phi_0_tau_Comp(double rho, double T, double[] x, int index)
        {
            IHelmholtz c = components[index];
            return (c.phi_0_tau(rho / c.RhoC, c.Tc / T) - phi_0_tau(rho, T, x)) * c.Tc / Tc_r(x);
        }

        // Residual part, at the mixture's delta = rho / rho_r(x) and tau = Tc_r(x) / T.

        public double phi_r(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r(d, t));

        public double phi_r_delta(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r_delta(d, t));

        public double phi_r_delta2(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r_delta2(d, t));

        public double phi_r_tau(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r_tau(d, t));

        public double phi_r_tau2(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r_tau2(d, t));

        public double phi_r_tau_delta(double rho, double T, double[] x) => Residual(rho, T, x, (c, d, t) => c.phi_r_tau_delta(d, t));

        // A change of x[index] at fixed rho and T changes the component's weight and also moves delta and
        // tau: d(delta)/dx = -delta rho_c / rho_r, d(tau)/dx = Tc / T.

        public double phi_r_Comp(double rho, double T, double[] x, int index)
        {
            IHelmholtz c = components[index];
            return c.phi_r(rho / rho_r(x), Tc_r(x) / T) +
                   phi_r_delta(rho, T, x) * DeltaComp(rho, x, index) + phi_r_tau(rho, T, x) * c.Tc / T;
        }

        public double phi_r_delta_Comp(double rho, double T, double[] x, int index)
        {
            IHelmholtz c = components[index];
            return c.phi_r_delta(rho / rho_r(x), Tc_r(x) / T) +
                   phi_r_delta2(rho, T, x) * DeltaComp(rho, x, index) + phi_r_tau_delta(rho, T, x) * c.Tc / T;
        }

        public double phi_r_tau_Comp(double rho, double T, double[] x, int index)
        {
            IHelmholtz c = components[index];
            return c.phi_r_tau(rho / rho_r(x), Tc_r(x) / T) +
                   phi_r_tau_delta(rho, T, x) * DeltaComp(rho, x, index) + phi_r_tau2(rho, T, x) * c.Tc / T;
        }

        private double DeltaComp(double rho, double[] x, int index)
        {
            double rhoRed = rho_r(x);
            return -rho * components[index].RhoC / (rhoRed * rhoRed);
        }

        private double Residual(double rho, double T, double[] x, Func<IHelmholtz, double, double, double> term)
        {
            double delta = rho / rho_r(x);
            double tau = Tc_r(x) / T;
            return Sum(x, c => term(c, delta, tau));
        }

        private double Sum(double[] x, Func<IHelmholtz, double> term)
        {
            double sum = 0;
            for (int i = 0; i < components.Length; i++)
            {
                sum += x[i] * term(components[i]);
            }

            return sum;
        }
    }
}
