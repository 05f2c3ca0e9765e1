/*
 * Converts numeric values between units of a variable type, plus one fixed specific-gravity to
 * API-gravity conversion.
 */
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using System.Collections.Generic;
using System.Linq;
using System;
namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IUomConverter
    {

        /// <summary>
        /// The target unit comes first and the source unit second.
        /// </summary>
        double Convert(string toUnit, string fromUnit, string variableType, double value);

        double ConvertFromSpecificGravityToApiGravity(double value);
    }
}
