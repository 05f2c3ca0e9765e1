namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// What a thermo diagram reports beside its curves (the server's flags). The editors send them by
    /// name, which the server parses: Phase is the server's name of DetailedPhase (declared after it, so
    /// that Mono's ToString gives it).
    /// </summary>
    [System.Flags]
    public enum ReportOptions
    {
        None = 0,
        DetailedPhase = 1,
        Transport = 2,
        Phase = DetailedPhase
    }
}
