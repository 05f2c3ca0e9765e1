namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// The outcome of reading a simulation's data, schema or SVG.
    /// </summary>
    public enum ReturnCode
    {
        E_Success,
        E_No_Data,
        E_File_Not_Found,
        E_UnExpected_Fail,
    }
}
