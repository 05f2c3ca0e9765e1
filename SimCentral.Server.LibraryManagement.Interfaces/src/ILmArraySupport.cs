using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Interface for variable/parameters that have arrays.
    /// </summary>
    public interface ILmArraySupport
    {
        /// <summary>
        /// Validate and gets the dimension value - throws an exception if value is out of range
        /// </summary>
        /// <returns></returns>
        [NotNull] 
        string ValidateAndGetDimensionChoices();

        /// <summary>
        /// Gets or sets the dimension, throws an exception if value is out of range
        /// </summary>
        /// <value>The dimension.</value>
        [NotNull]
        string Dimension { get; set; }

        /// <summary>
        /// Initializes the old referenced by. (used for rename operation in IUG)
        /// </summary>
        /// <param name="paramOrVarOwner">The parameter or variable owner.</param>
        void InitOldReferencedBy(ISimObject paramOrVarOwner);

        /// <summary>
        /// Sets the dimension and validates it against the owner of the parameter or variable;
        /// value must not be null.
        /// </summary>
        void SetAndValidateDimension(ISimObject paramOrVarOwner, [NotNull] string value);

        /// <summary>
        /// Names of the parameters the dimension depends on.
        /// </summary>
        List<string> ParameterNames { get; set; }
        /// <summary>
        /// Error messages from dimension and fluid type validation.
        /// </summary>
        string DimensionError { get; set; }
        string FluidTypeError { get; set; }
        /// <summary>
        /// How the array expands; Scalar marks a value that does not expand.
        /// </summary>
        ArraySupportExpansionType ArrayExpansionType { get; set; }
        bool Scalar { get; set; }

        /// <summary>
        /// Compiled dimension expression; given objects keyed by name, it returns the array size.
        /// </summary>
        Func<IDictionary<string, ISimObjectInConditionExpressions>, int> DimensionExpressionCompiledCode { get; }
    }
}
