/*
 * Declares the hydrogen-mixture properties that the mixture equation sets read: pressure,
 * energies, entropy, saturation values and viscosity, each with its partial derivatives in T, rho
 * and x. The plain members (P, U, H, S) are the single-phase forms, and the Mix members (UMix,
 * HMix, SMix, VfMix) are the two-phase forms. Members with an index argument differentiate in
 * x[index].
 */
namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Properties of an ortho/para hydrogen mixture in temperature T (K), density rho (kg/m3) and mole
    /// fractions x, with their derivatives; the single-phase and two-phase (Mix) forms that the mixture
    /// equation sets evaluate. Pressures are in kPa, energies in kJ/kmol.
    /// </summary>
    public interface IMixtureHydrogenProperties
    {
        double MW_mix(double[] x);

        /// <summary>
        /// Takes (x, T), whereas PSat_T and PSat_x below take T before x.
        /// </summary>
        double PSat(double[] x, double T);

        double P(double T, double rho, double[] x);

        double P_T(double T, double rho, double[] x);

        double P_rho(double T, double rho, double[] x);

        double P_x(double T, double rho, double[] x, int index);

        double PSat_T(double T, double[] x);

        double PSat_x(double T, double[] x, int index);

        double U(double T, double rho, double[] x);

        double U_T(double T, double rho, double[] x);

        double U_rho(double T, double rho, double[] x);

        double U_x(double T, double rho, double[] x, int index);

        double UMix(double T, double rho, double[] x);

        double UMix_T(double T, double rho, double[] x);

        double UMix_rho(double T, double rho, double[] x);

        double UMix_x(double T, double rho, double[] x, int index);

        double H(double T, double rho, double[] x);

        double H_T(double T, double rho, double[] x);

        /// <summary>
        /// H and HMix, unlike U and S, also expose derivatives of their T derivative (H_T_2,
        /// H_T_rho, H_T_x).
        /// </summary>
        double H_T_2(double T, double rho, double[] x);

        double H_T_rho(double T, double rho, double[] x);

        double H_T_x(double T, double rho, double[] x, int index);

        double H_rho(double T, double rho, double[] x);

        double H_x(double T, double rho, double[] x, int index);

        double HMix(double T, double rho, double[] x);

        double HMix_T(double T, double rho, double[] x);

        double HMix_T_2(double T, double rho, double[] x);

        double HMix_T_rho(double T, double rho, double[] x);

        double HMix_T_x(double T, double rho, double[] x, int index);

        double HMix_rho(double T, double rho, double[] x);

        double HMix_x(double T, double rho, double[] x, int index);

        double S(double T, double rho, double[] x);

        double S_T(double T, double rho, double[] x);

        double S_rho(double T, double rho, double[] x);

        double S_x(double T, double rho, double[] x, int index);

        double SMix(double T, double rho, double[] x);

        double SMix_T(double T, double rho, double[] x);

        double SMix_rho(double T, double rho, double[] x);

        double SMix_x(double T, double rho, double[] x, int index);

        /// <summary>
        /// VfMix has no single-phase counterpart in this contract.
        /// </summary>
        double VfMix(double T, double rho, double[] x);

        double VfMix_T(double T, double rho, double[] x);

        double VfMix_rho(double T, double rho, double[] x);

        double VfMix_x(double T, double rho, double[] x, int index);

        double MW_mix_x(double[] x, int index);

        /// <summary>
        /// Viscosity and its derivatives take no mole fractions, so through this contract they
        /// cannot vary with x. The derivative names are lower-case: visc_T and visc_rho.
        /// </summary>
        double Visc(double T, double rho);

        double visc_T(double T, double rho);

        double visc_rho(double T, double rho);

        /// <summary>
        /// Both take the saturation pressure as an input besides T and x, so the caller supplies
        /// it, for example from PSat(x, T).
        /// </summary>
        double PSatLiquidDensity(double pSat, double T, double[] x);

        double PSatVaporDensity(double pSat, double T, double[] x);

        /// <summary>
        /// The saturated densities have T and x derivatives but no rho derivative, since they take
        /// no rho.
        /// </summary>
        double rhoLiqSat_T(double T, double[] x);

        double rhoVapSat_T(double T, double[] x);

        double rhoLiqSat_x(double T, double[] x, int index);

        double rhoVapSat_x(double T, double[] x, int index);
    }
}
