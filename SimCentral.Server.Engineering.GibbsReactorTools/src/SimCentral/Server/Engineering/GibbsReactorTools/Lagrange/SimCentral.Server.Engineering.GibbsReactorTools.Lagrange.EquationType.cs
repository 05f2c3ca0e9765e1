namespace SimCentral.Server.Engineering.GibbsReactorTools.Lagrange
{
    /// <summary>
    /// Role of an equation in the Lagrangian formulation.
    /// </summary>
    internal enum EquationType
    {
        /// <summary>
        /// The active
        /// </summary>
        Active = 0,              //normal and active
        /// <summary>
        /// The lagr
        /// </summary>
        Lagrangian = 1,          //this is a lagr constraint eqn
        /// <summary>
        /// The inert
        /// </summary>
        Inert = 2                //normal eqn but inactive
    }
}
