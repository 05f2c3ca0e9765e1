using System;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Array Support expansion type. 
    /// </summary>
    public enum ArraySupportExpansionType: int
    {
        /// <summary>
        /// Used when no expansion. ie a scalar.
        /// </summary>
        Scalar = 0,
        /// <summary>
        /// Used when vertical expansion on or after variable-set with dimension of composition.
        /// </summary>
        VectorBasedOnComponent,
        /// <summary>
        /// Used horizontal expansion on or after variable-set with a dimension of streams.
        /// </summary>
        VectorBasedOnStreams,
        /// <summary>
        /// Used when vertical and horizontal expansion on an integer.
        /// </summary>
        VectorBasedOnInteger,
        Auto,

        NotArray = Scalar,
        ComponentSet = VectorBasedOnComponent,
        StreamArrayList = VectorBasedOnStreams,
        IntegerExpression = VectorBasedOnInteger,
    }
}
