namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>Gravity options used as parameters </summary>
    public enum DistillationGravityOptions
    {
        /// <summary>TBP gravity type.</summary>
        Gravity,
        /// <summary>Watson K gravity type.</summary>
        WatsonK,
        findGravity,
        userEntered,

        SpecificGravity = Gravity,
        WatsonKFactor = WatsonK,
        American = Gravity,
    };
}
