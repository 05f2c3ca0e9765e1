namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary> Define enthalpy correlation route for components, 
    /// where default means use same route as component </summary>
    public enum FluidComponentEnthalpyRoute
    {
        /// <summary> Same as component.</summary>
        Default,
        /// <summary> Vapor enthalpy route.</summary>
        Vapor,
        /// <summary> Liquid enthalpy route.</summary>
        Liquid,

        None = Default,
        VaporEnthalpyRoute = Vapor,
    }
}
