namespace SimCentral.Thermo.Fluids.Hydrogen
{
    using System;

    /// <summary>
    /// The reference Helmholtz equation of state that parahydrogen, normal hydrogen and orthohydrogen share
    /// (Leachman, Jacobsen, Penoncello and Lemmon, J. Phys. Chem. Ref. Data 38, 721 (2009)); each fluid
    /// supplies its coefficients. Valid from the triple point to 1000 K at pressures up to 2000 MPa.
    /// </summary>
    public abstract class HydrogenHelmholtz : IHelmholtz
    {
        private const double Tupper = 1000.0;
        private const double Pupper = 2.0e6;

        // Ideal-gas part: phi_0 = ln(delta) + 1.5 ln(tau) + a[0] + a[1] tau + sum a[k] ln(1 - exp(b[k] tau)), k >= 2.
        private readonly double[] a;
        private readonly double[] b;

        // Residual part: sum n delta^d tau^t, where terms 7 and 8 carry exp(-delta) and terms 9 to 13
        // exp(eta (delta - epsilon)^2 + beta (tau - gamma)^2).
        private readonly double[] n;
        private readonly double[] t;
        private readonly double[] d;
        private readonly double[] eta;
        private readonly double[] beta;
        private readonly double[] gamma;
        private readonly double[] epsilon;

        // Vapour-pressure ancillary: ln(p / pc) = Tc / T sum ns theta^ks, theta = 1 - T / Tc.
        private readonly double pc;
        private readonly double[] ns;
        private readonly double[] ks;

        protected HydrogenHelmholtz(
            string name, double mw, double tc, double rhocMolar, double pc, double tTriple,
            double[] a, double[] b,
            double[] n, double[] t, double[] d,
            double[] eta, double[] beta, double[] gamma, double[] epsilon,
            double[] ns, double[] ks)
        {
            Name = name;
            MW = mw;
            Tc = tc;
            RhoC = rhocMolar * mw;
            Tmin = tTriple;
            this.pc = pc;
            this.a = a;
            this.b = b;
            this.n = n;
            this.t = t;
            this.d = d;
            this.eta = eta;
            this.beta = beta;
            this.gamma = gamma;
            this.epsilon = epsilon;
            this.ns = ns;
            this.ks = ks;
        }

        public string Name { get; }

        public double MW { get; }

        public double Tc { get; }

        public double RhoC { get; }

        public double Tmin { get; }

        public double Tmax => Tupper;

        public double Pmax => Pupper;

        public double PSat(double T)
        {
            double theta = 1 - T / Tc;
            double sum = 0;
            for (int i = 0; i < ns.Length; i++)
            {
                sum += ns[i] * Math.Pow(theta, ks[i]);
            }

            return pc * Math.Exp(Tc / T * sum);
        }

        public double PSat_T(double T)
        {
            double theta = 1 - T / Tc;
            double sum = 0;
            double sum_theta = 0;
            for (int i = 0; i < ns.Length; i++)
            {
                sum += ns[i] * Math.Pow(theta, ks[i]);
                sum_theta += ns[i] * ks[i] * Math.Pow(theta, ks[i] - 1);
            }

            // d(theta)/dT = -1/Tc
            return PSat(T) * (-Tc / (T * T) * sum - sum_theta / T);
        }

        public double phi_0(double delta, double tau)
        {
            double sum = Math.Log(delta) + 1.5 * Math.Log(tau) + a[0] + a[1] * tau;
            for (int k = 2; k < a.Length; k++)
            {
                sum += a[k] * Math.Log(1 - Math.Exp(b[k] * tau));
            }

            return sum;
        }

        public double phi_0_delta(double delta, double tau)
        {
            return 1 / delta;
        }

        public double phi_0_tau(double delta, double tau)
        {
            double sum = a[1] + 1.5 / tau;
            for (int k = 2; k < a.Length; k++)
            {
                double e = Math.Exp(b[k] * tau);
                sum -= a[k] * b[k] * e / (1 - e);
            }

            return sum;
        }

        public double phi_0_tau2(double delta, double tau)
        {
            double sum = -1.5 / (tau * tau);
            for (int k = 2; k < a.Length; k++)
            {
                double e = Math.Exp(b[k] * tau);
                sum -= a[k] * b[k] * b[k] * e / ((1 - e) * (1 - e));
            }

            return sum;
        }

        public double phi_r(double delta, double tau) => Residual(delta, tau, 0, 0);

        public double phi_r_delta(double delta, double tau) => Residual(delta, tau, 1, 0);

        public double phi_r_delta2(double delta, double tau) => Residual(delta, tau, 2, 0);

        public double phi_r_tau(double delta, double tau) => Residual(delta, tau, 0, 1);

        public double phi_r_tau2(double delta, double tau) => Residual(delta, tau, 0, 2);

        public double phi_r_tau_delta(double delta, double tau) => Residual(delta, tau, 1, 1);

        /// <summary>
        /// Derivative of phi_r of order nd in delta and nt in tau. Every term is n f(delta) g(tau), so its
        /// derivative is n times the derivatives of the two factors.
        /// </summary>
        private double Residual(double delta, double tau, int nd, int nt)
        {
            double sum = 0;
            for (int i = 0; i < n.Length; i++)
            {
                double fd, fd1 = 0, fd2 = 0;
                double gt = 0, gt1 = 0, gt2 = 0;
                if (i < 7)
                {
                    fd = 0;
                }
                else if (i < 9)
                {
                    fd = -delta;
                    fd1 = -1;
                }
                else
                {
                    int j = i - 9;
                    fd = eta[j] * (delta - epsilon[j]) * (delta - epsilon[j]);
                    fd1 = 2 * eta[j] * (delta - epsilon[j]);
                    fd2 = 2 * eta[j];
                    gt = beta[j] * (tau - gamma[j]) * (tau - gamma[j]);
                    gt1 = 2 * beta[j] * (tau - gamma[j]);
                    gt2 = 2 * beta[j];
                }

                sum += n[i] * Factor(delta, d[i], fd, fd1, fd2, nd) * Factor(tau, t[i], gt, gt1, gt2, nt);
            }

            return sum;
        }

        /// <summary>
        /// y^p exp(f) or its first or second derivative in y, given f and its derivatives f1 and f2.
        /// </summary>
        private static double Factor(double y, double p, double f, double f1, double f2, int order)
        {
            double value = Math.Pow(y, p) * Math.Exp(f);
            if (order == 0)
            {
                return value;
            }

            double u = p / y + f1;
            return order == 1 ? value * u : value * (u * u - p / (y * y) + f2);
        }
    }
}
