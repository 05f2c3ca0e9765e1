namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Switches the cached full names of all sim objects on or off (<see cref="SimObject.SimNameCacheControl"/>);
    /// a cached name is good while its revision equals <see cref="Revision"/>.
    /// </summary>
    public struct NameCacheControl
    {
        public bool Enabled;
        public int Revision;
    }
}
