using System.Linq;
using System.Xml;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Helper class for simObject
    /// </summary>
    public static class SimObjectHelper
    {
        /// <summary>
        /// This method is for the common code to call the BaseBlendAssay- and BaseBlendSpec- specific implementation in derived classes.
        /// </summary>
        /// <param name="simObject">The sim object.</param>
        /// <param name="ns">The ns.</param>
        /// <param name="simObjectTypeStr">The sim object type STR.</param>
        /// <returns></returns>
        public static string AssembleSimObjectTypeXml(IBaseBlendAssay simObject, System.Xml.Linq.XNamespace ns, string simObjectTypeStr)
        {
            string defToApply = string.Empty;
            // Check for *Advanced*info defined at both full and original submodel levelnames.
            if (!string.IsNullOrEmpty(simObjectTypeStr))
            {
                var hFullName = simObject.OriginalSubmodelFullName.Split('.');
                var dFullName = simObjectTypeStr.Split('.');


                if (dFullName.Length > 2)
                {
                    // This prevents the case in which the TankProduct exists, but the exuse has an empty parent.
                    // This is constructions when an original definition has been copy and pasted from another defintion
                    // with a slightly different master.
                    //
                    // NOTE: This is understood and could have worked better, but would have required LOTS of manual
                    // repair for the data that we were fixing when it came up.
                    if (!hFullName[0].Equals(dFullName[0], System.StringComparison.OrdinalIgnoreCase))
                    {
                        simObjectTypeStr = $"{hFullName[0]}.{dFullName[1]}.{dFullName[2]}";
                        simObject.SetSimObjectTypeString(simObjectTypeStr);
                    }

                    defToApply = dFullName[2];
                }
                else
                {
                    defToApply = simObjectTypeStr;
                }
            }

            return defToApply;
        }
    }
}
