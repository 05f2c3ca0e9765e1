/*
 * Holds shared constants for the MODE parameter and creates LmParameter instances, either
 * standalone or built from a source parameter. It also exposes the storage types accepted in
 * configuration as one string.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Resources;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Resources;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
    public static class LmParameterShared
    {
        public const string ModeName = "MODE";
        /// <summary>
        /// Three comma-separated names kept in one string rather than in a collection.
        /// </summary>
        public const string ModeValues = "Process,FluidFlow,Dynamics";

        public static IParameter CreateLmParameter(ISimObject owner, string name, IParameter source)
        {
            return new LmParameter(owner, name, source);
        }

        public static IParameter CreateLmParameter(ISimObject owner, string name)
        {
            return new LmParameter(owner, name);
        }

        // These are the storage types that are acceptable in configuration for a parameter.
        public static string ParameterDataTypes
        {
            get
            {
                // CommonUtilities computes this from the ParameterDataSource enum each time the
                // property is read.
                return CommonUtilities.GetEnumSourceStrings<ParameterDataSource>();
            }
        }
    }
}
