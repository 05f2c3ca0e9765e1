/*
 * Pairs a unit class string with a unit string. The constructor sets both to empty, so neither
 * reads null unless a caller assigns null.
 */
namespace RegressCtlLib
{
    public class UOM
    {
        private string uomClass;
        private string uomUnit;

        public UOM()
        {
            // Initialize unit of measure
            uomClass = "";
            uomUnit = "";
        }

        // Public properties for the class strings.

        public string CLASS
        {
            get { return uomClass; }
            set { uomClass = value; }
        }
        
        public string UNIT
        {
            get { return uomUnit; }
            set { uomUnit = value; }
        }
    }
}
