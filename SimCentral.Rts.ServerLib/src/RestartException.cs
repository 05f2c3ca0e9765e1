/*
 * Declares an exception type with only a parameterless constructor.
 */
using System;

namespace SimCentral.Rts.ServerLib
{
    public class RestartException : Exception
    {
        public RestartException() { }
    }
}
