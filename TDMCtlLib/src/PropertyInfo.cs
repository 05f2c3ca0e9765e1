/*
 * Groups a data type with valid, warning and error ranges, which the constructor stores unchanged
 * in public, writable fields.
 */
using System;

namespace TDMCtlLib
{
    public class PropertyInfo
    {
        public Type dataType;
        /// <summary>
        /// Ranges are typed as Object, so a reader must cast each back to the type that was stored.
        /// </summary>
        public Object validRange;
        public Object warningRange;
        public Object errorRange;

        public PropertyInfo(Type dataType, Object validRange, 
            Object warningRange, Object errorRange)
        {
            this.dataType = dataType;
            this.validRange = validRange;
            this.warningRange = warningRange;
            this.errorRange = errorRange;
        }
    }    
}
