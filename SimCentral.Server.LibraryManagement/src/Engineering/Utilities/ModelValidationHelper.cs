namespace SimCentral.Server.LibraryManagement.Engineering.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using SimCentral.Server.LibraryManagement.Engineering.Conditions;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// Gets the validation helper for the models.
    /// </summary>
    public static class ModelValidationHelper
    {
        /// <summary>
        /// Validates whether the integer expression is something we can use to make max array dimension of a variable
        /// </summary>
        /// <param name="dimensionExpression">The dimension expression.</param>
        /// <param name="model">The model.</param>
        /// <param name="dimension">The dimension.</param>
        /// <returns>Whether it is an valid expression or not</returns>
        public static bool ValidateDimensionAsIntegerExpression(Expression<Func<IDictionary<string, ISimObjectInConditionExpressions>, int>> dimensionExpression, LmModelBase model, string dimension)
        {
            // The visitor collects the parameter names the expression uses as array sizes.
            ParameterNamesVisitor visitor = new ParameterNamesVisitor();
            visitor.Visit(dimensionExpression);

            if (model != null)
            {
                // Check for valid expression          
                if (!model.ParameterDictionary.Any() && visitor.VectorParameters.Count > 0)
                {
                    return false;
                }

                if (visitor.VectorParameters.Count == 0)
                {
                    int numberdim;
                    // With no parameters, a literal negative size is rejected; text that is not a
                    // number is left to pass.
                    if (int.TryParse(dimension, out numberdim))
                    {
                        if (numberdim < 0)
                        {
                            return false;
                        }
                    }
                }

                // Make sure we're referencing scalars all scalars
                foreach (string arraySize in visitor.VectorParameters)
                {
                    IParameter p;
                    // Each referenced size has to be a scalar integer parameter of the model.
                    if (!model.ParameterDictionary.TryGetSimObject(arraySize, out p) || p.ParameterDataType != LmParameterDataType.Integer || !string.IsNullOrEmpty(p.Dimension))
                    {
                        return false;
                    }
                }

			 	// Model types also pass their own parameter names when the recompile list is
			 	// updated; other models pass null.
			 	ModelType modelTypeMod = model as ModelType;	                	                
	            if(modelTypeMod != null)
	            {
	                // Update the recompile list with the special parameters. 
	                model.UpdateCollectionOfParametersRequiringRecompile(visitor.VectorParameters, modelTypeMod.ParameterNames);
	            }
	            else
	            {
		            model.UpdateCollectionOfParametersRequiringRecompile(visitor.VectorParameters, null);
	            }
            }

            // A null model skips every check and is treated as valid.
            return true;
        }
    }
}
