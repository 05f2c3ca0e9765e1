/*
 * Lists the supported keywords. With no explicit values they are numbered by position, from VALUE
 * = 0 to RtConnectionError = 36, so inserting a member renumbers every later one.
 */
namespace Ixvoto.Utilities.IData
{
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
        /// <summary>
        /// IsSolved and the three members after it are mixed-case. Enum names are case-sensitive,
        /// so Enum.Parse without ignoreCase needs their exact spelling.
        /// </summary>
        IsSolved,
        DynamicRevert,
        DetailedNameV2,
        RtConnectionError
    }
}
