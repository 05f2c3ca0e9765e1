namespace Ixvoto.Utilities.IData
{
    /// <summary>
    /// Keywords a subscription may request. Keep new members appended at the end so the values of
    /// existing members stay the same.
    /// </summary>
    public enum SupportedKeywords
    {
        VALUE,
        HISTORYVALUE,
        SOLNSTATUS,
        SOLNUPDATED,
        ERROR,
        BADGE,
        ERRORLIST,
        DISPLAYUNITS,
        SIMULATIONERRORS,
        DEFAULTVALUE,
        CANVASBACKGROUNDCOLOR,
        VALUETS,
        VALUETSREAD,
        ISSIMULATIONLOADING,
        SOLVEDSTATUS,
        FIXABLEORFREEABLE,
        SPECIFICATION,
        DYNAMICSMODECHANGE,
        REVISION,
        LISTOFUNITS,
        UOM,
        RUNSTATE,
        SIMULATIONMODE,
        RESETTIMESERIES,
        LICENSEERROR,
        ISSPECIFIEDOVERRIDDENDIRECTLY,
        VALUEPROFILE,
        SIMULATIONACTIVITIES,
        SNAPSHOTDESC,
        MODELDESC,
        ISTRACKINGGLOBALOFF,
        ISTYPESUPPRESSED,
        SIMULATIONREADYISCOMPLETED,

        // The names the front end's V2 variant strategies (069) register their keywords under.
        Errors = ERRORLIST,
        Error = ERROR,
        KEYWORD_RUNSTATE = RUNSTATE,
        ProfileProperty = VALUEPROFILE,
        TrendDataPointsProperty = VALUETS,
        TrendDataProfileProperty = HISTORYVALUE
    }
}
