namespace SimCentral.Thermo.Fluids.Hydrogen
{
    /// <summary>
    /// Reduced Helmholtz energy of one hydrogen modification, alpha = phi_0 + phi_r, as a function of the
    /// reduced density delta = rho / RhoC and inverse reduced temperature tau = Tc / T, with the constants,
    /// range and vapour-pressure curve of its equation of state.
    /// </summary>
    public interface IHelmholtz
    {
        /// <summary>Name of the fluid, as error messages give it.</summary>
        string Name { get; }

        /// <summary>Molar mass, kg/kmol.</summary>
        double MW { get; }

        /// <summary>Critical (reducing) temperature, K.</summary>
        double Tc { get; }

        /// <summary>Critical (reducing) density, kg/m3.</summary>
        double RhoC { get; }

        /// <summary>Lowest temperature of the equation's range (triple point), K.</summary>
        double Tmin { get; }

        /// <summary>Highest temperature of the equation's range, K.</summary>
        double Tmax { get; }

        /// <summary>Highest pressure of the equation's range, kPa.</summary>
        double Pmax { get; }

        /// <summary>Vapour pressure, kPa, from Tmin up to Tc.</summary>
        double PSat(double T);

        /// <summary>dPSat/dT, kPa/K.</summary>
        double PSat_T(double T);

        double phi_0(double delta, double tau);

        double phi_0_delta(double delta, double tau);

        double phi_0_tau(double delta, double tau);

        double phi_0_tau2(double delta, double tau);

        double phi_r(double delta, double tau);

        double phi_r_delta(double delta, double tau);

        double phi_r_delta2(double delta, double tau);

        double phi_r_tau(double delta, double tau);

        double phi_r_tau2(double delta, double tau);

        double phi_r_tau_delta(double delta, double tau);
    }
}
