namespace TDMAccess
{
    /// <summary>
    /// A component of a regression case (name, alias, formula). One instance also holds the
    /// component chosen for a regression case: the new-component dialog sets it in regression
    /// mode and the case control reads it.
    /// </summary>
    public class RegressComponent
    {
        private static RegressComponent instance;

        public static RegressComponent getInstance()
        {
            return instance ?? (instance = new RegressComponent());
        }

        public RegressComponent() { }

        public RegressComponent(string name, string alias, string formula)
        {
            Name = name;
            Alias = alias;
            Formula = formula;
        }

        public string Name { get; set; }
        public string Alias { get; set; }
        public string Formula { get; set; }
        public long CompTid { get; set; }

        /// <summary>The component as a line of the components scratch file: name|alias|formula.</summary>
        public string format()
        {
            return Name + "|" + Alias + "|" + Formula;
        }
    }
}
