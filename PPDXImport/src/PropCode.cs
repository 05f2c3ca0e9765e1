namespace PPDXImport
{
    //This is done so you don't have to check Uom file contents if file of random file type is specified
    internal struct PropCode
    {
        internal string uomClass;  //This matches UomClass name (use constants to avoid typos)
        /// <summary>
        /// For example, a temperature in °F with factor 5/9 and offset 255.372 gives 32 °F →
        /// 273.15.
        /// </summary>
        internal double factor;     //Conversion factor SSIunits = inputValue*factor + offset(if any)
        internal double offset;     //needed for converting temperatures to base temperature
        internal int propCode;      //This is the PROPERTIES.LINE_NO of the base PROPERTY (for error message)

        internal PropCode(string uomClassIn, double factorIn, double offsetIn, int propCodeIn)
        {
            uomClass = uomClassIn;
            factor = factorIn;
            offset = offsetIn;
            propCode = propCodeIn;
        }
    }
}
