namespace TDMBelbeno
{
    /// <summary>
    /// Explicit values start at 1, so default(RunMode) (0) matches no member.
    /// </summary>
    enum RunMode {
        FULL =  1,
        LIB = 2,
        METHOD = 3,
        LOCALLIB= 4,
        REGRESS = 5,
        NONE = 6,
        // The names the entry points use: component, method and local-library contexts.
        CMPONLY = LIB,
        METHONLY = METHOD,
        LOCLIB = LOCALLIB
    }
}
