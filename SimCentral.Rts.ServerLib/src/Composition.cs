namespace SimCentral.Rts.ServerLib
{
    /// <summary>
    /// Names this assembly in a composition host's assembly list.
    /// </summary>
    public static class Composition
    {
    }
}
