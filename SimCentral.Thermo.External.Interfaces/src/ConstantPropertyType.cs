namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// A group of a component's constant (fixed) properties; Summary to Other carry the numbers the
    /// thermo data editor shows for them (1 to 6).
    /// </summary>
    public enum ConstantPropertyType
    {
        /// <summary>No group: the summary properties (acentric factor, ...) of all groups.</summary>
        None = 0,
        AcentircFactor = None,
        Summary = 1,
        SummaryProperty = Summary,
        Basic = 2,
        BasicProps = Basic,
        Critical = 3,
        Heat = 4,
        Molecular = 5,
        Other = 6,
        Others = Other,
        Boil,
        TemperatureDepedent,
        ZaldeLinID,
    }
}
