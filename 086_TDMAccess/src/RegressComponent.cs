namespace TDMAccess
{
    /// <summary>
    /// The component chosen for a regression case: the new-component dialog sets it in regression
    /// mode and the case control reads it.
    /// </summary>
    public class RegressComponent
    {
        private static RegressComponent instance;

        public static RegressComponent getInstance()
        {
            return instance ?? (instance = new RegressComponent());
        }

        public string Alias { get; set; }
        public long CompTid { get; set; }
    }
}
