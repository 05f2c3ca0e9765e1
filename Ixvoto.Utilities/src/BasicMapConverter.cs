/*
 * Maps values both ways through two dictionaries that a derived class fills by calling Map. A
 * default value such as null or 0 is kept in its own field, because a null key cannot be stored in
 * a Dictionary. Converting a non-default value that was never mapped throws KeyNotFoundException.
 * Converting a default value that was never mapped returns default(TOut).
 */
using System.Collections.Generic;

namespace Ixvoto.Utilities
{
    public class BasicMapConverter<TIn, TOut> : IConverter<TIn, TOut>
    {
        private readonly Dictionary<TIn, TOut> convert = new Dictionary<TIn, TOut>();
        private readonly Dictionary<TOut, TIn> convertBack = new Dictionary<TOut, TIn>();

        private TOut convertDefault;
        private TIn convertBackDefault;

        public TOut Convert(TIn inValue)
        {
            // The default input is never looked up in the dictionary. For example, with int
            // inputs, Convert(0) returns whatever Map(0, x) last stored as x.
            if (!EqualityComparer<TIn>.Default.Equals(inValue, default(TIn)))
            {
                return convert[inValue];
            }

            return convertDefault;
        }

        public TIn ConvertBack(TOut outValue)
        {
            if (!EqualityComparer<TOut>.Default.Equals(outValue, default(TOut)))
            {
                return convertBack[outValue];
            }

            return convertBackDefault;
        }

        /// <summary>
        /// Each call writes both directions. Mapping a key again overwrites the earlier entry in
        /// each direction, so several inputs mapped to one output convert back to the last input
        /// mapped.
        /// </summary>
        protected void Map(TIn inValue, TOut outValue)
        {
            if (EqualityComparer<TIn>.Default.Equals(inValue, default(TIn)))
            {
                convertDefault = outValue;
            }
            else
            {
                convert[inValue] = outValue;
            }

            if (EqualityComparer<TOut>.Default.Equals(outValue, default(TOut)))
            {
                convertBackDefault = inValue;
            }
            else
            {
                convertBack[outValue] = inValue;
            }
        }
    }
}
