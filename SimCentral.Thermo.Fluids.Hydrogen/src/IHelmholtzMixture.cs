namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Reduced Helmholtz energy of a hydrogen mixture, phi_0 + phi_r, in density rho (kg/m3), temperature
    /// T (K) and mole fractions x, with its reducing functions Tc_r(x) and rho_r(x) (tau = Tc_r / T,
    /// delta = rho / rho_r) and its vapour pressure (kPa). Derivatives in delta and tau hold the other
    /// one fixed; the _Comp derivatives are in x[index] at fixed rho and T.
    /// </summary>
    public interface IHelmholtzMixture
    {
        double MW_mix(double[] x);

        double MW_Comp(int index);

        double Tc_r(double[] x);

        double Tc_r_Comp(double[] x, int index);

        double rho_r(double[] x);

        double rho_r_Comp(double[] x, int index);

        double PSat(double[] x, double T);

        double PSat_T(double[] x, double T);

        double PSat_Comp(double T, int index);

        double phi_0(double rho, double T, double[] x);

        double phi_0_delta(double rho, double T, double[] x);

        double phi_0_tau(double rho, double T, double[] x);

        double phi_0_tau2(double rho, double T, double[] x);

        double phi_0_tau_delta(double rho, double T, double[] x);

        double phi_0_Comp(double rho, double T, double[] x, int index);

        double phi_0_tau_Comp(double rho, double T, double[] x, int index);

        double phi_r(double rho, double T, double[] x);

        double phi_r_delta(double rho, double T, double[] x);

        double phi_r_delta2(double rho, double T, double[] x);

        double phi_r_tau(double rho, double T, double[] x);

        double phi_r_tau2(double rho, double T, double[] x);

        double phi_r_tau_delta(double rho, double T, double[] x);

        double phi_r_Comp(double rho, double T, double[] x, int index);

        double phi_r_delta_Comp(double rho, double T, double[] x, int index);

        double phi_r_tau_Comp(double rho, double T, double[] x, int index);
    }
}
