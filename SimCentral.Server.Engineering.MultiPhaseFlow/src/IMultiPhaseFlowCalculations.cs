namespace SimCentral.Server.Engineering.MultiPhaseFlow
{
    /// <summary>
    /// The explicit equations of one revision of the multiphase flow toolkit, evaluated on the state of an
    /// equation set (Hlns, Fr, Vsl, rhol, sigmal, theta, Hls, FRatio, FP).
    /// </summary>
    public interface IMultiPhaseFlowCalculations
    {
        int CalcFlowPatternIndex(MultiPhaseFlowEquationSetType fluid, double[] state);

        double CalcHls(MultiPhaseFlowEquationSetType fluid, double[] state);

        double CalcFRatio(MultiPhaseFlowEquationSetType fluid, double[] state);
    }

    /// <summary>
    /// Gives the calculations of a revision ("0", "1" or "2").
    /// </summary>
    public interface IMultiPhaseFlowCalculationsFactory
    {
        IMultiPhaseFlowCalculations GetCalculation(string version);
    }
}
