/*
 * Adds model-level views on top of the generic error list. It offers a list of every
 * ModelErrorType except NoError, a shared "No Error" placeholder, and lookups that pick one entry
 * by a fixed severity order. It also has a call that replaces every missing-fluid message at once.
 * The lookups only read the inherited list, so they return an existing entry or NoErrorInfo, never
 * null. SetMissingFluidTypes first removes earlier fluid messages by their tooltip prefix. It then
 * adds new ones through the base Add, which skips any error type already present.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
// ReSharper disable StringLiteralTypo

namespace Ixvoto.Utilities.Errors
{
    /// <summary>
    /// This class manages the collection of errors that can be associated with a model it extends the ErroCollection class
    /// </summary>
    public class ModelErrorCollection : ErrorCollection<ModelErrorType>
    {
        /// <summary>
        /// Gets all model error types except NoError
        /// </summary>
        public static IEnumerable<ModelErrorType> ModelErrorTypes
        {
            get
            {
                // A new list is built on every read, so callers may change it freely; the order is
                // Enum.GetValues order, which is sorted by underlying value.
                var list = new List<ModelErrorType>();
                foreach (var modelErrorType in ((ModelErrorType[])Enum.GetValues(typeof(ModelErrorType))))
                {
                    //we do not want "NoError" 
                    if (modelErrorType != ModelErrorType.NoError)
                    {
                        list.Add(modelErrorType);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Placeholder returned in place of null when no matching error is stored.
        /// </summary>
        public static readonly IErrorInfo<ModelErrorType> NoErrorInfo = new ErrorInfo<ModelErrorType>(ModelErrorType.NoError, "No Error");

        /// <summary>
        /// Gets the stale or notsolved error info
        /// </summary>
        public IErrorInfo<ModelErrorType> NotSolvedOrStale
        {
            get
            {
                // NotSolved wins over Stale when both are present.
                if (Contains(ModelErrorType.NotSolved))
                {
                    return GetErrorInfo(ModelErrorType.NotSolved);
                }

                return Contains(ModelErrorType.Stale) ? GetErrorInfo(ModelErrorType.Stale) : NoErrorInfo;
            }
        }

        /// <summary>
        /// Returns the error info of the most severe errors that occured
        /// </summary>
        public IErrorInfo<ModelErrorType> MostSevereError
        {
            get
            {
                // Checks run from most to least severe: InputError, NotSolved, Stale,
                // InputWarning, Disconnected, CustomWarning. For example, a collection holding
                // Stale and Disconnected returns the Stale entry.
                if (Contains(ModelErrorType.InputError))
                {
                    return GetErrorInfo(ModelErrorType.InputError);
                }

                if (Contains(ModelErrorType.NotSolved))
                {
                    return GetErrorInfo(ModelErrorType.NotSolved);
                }

                if (Contains(ModelErrorType.Stale))
                {
                    return GetErrorInfo(ModelErrorType.Stale);
                }

                if (Contains(ModelErrorType.InputWarning))
                {
                    return GetErrorInfo(ModelErrorType.InputWarning);
                }

                if (Contains(ModelErrorType.Disconnected))
                {
                    return GetErrorInfo(ModelErrorType.Disconnected);
                }

                if (Contains(ModelErrorType.CustomWarning))
                {
                    return GetErrorInfo(ModelErrorType.CustomWarning);
                }

                // Any other stored type is picked in enum order; NoError can never match here
                // because ModelErrorTypes leaves it out.
                foreach (var modelErrorType in ModelErrorTypes)
                {
                    if (Contains(modelErrorType))
                    {
                        return GetErrorInfo(modelErrorType);
                    }
                }

                return NoErrorInfo;
            }
        }

        private void ClearMissingFluidTypes()
        {
            // Matches by tooltip text, not by error type, so any entry whose tooltip starts with
            // "Fluid Type" is dropped. Null tooltips are kept because the ?. result is null, not
            // true.
            errors.RemoveAll(errorInfo => errorInfo.Tooltip?.StartsWith("Fluid Type", StringComparison.Ordinal) == true);
        }

        /// <summary>
        /// Creates error in error collection for missing fliuds 
        /// </summary>
        /// <param name="missingFluidTypes">List of missing fluid types</param>
        public void SetMissingFluidTypes(Dictionary<string, string> missingFluidTypes)
        {
            // Clearing first makes each call replace earlier fluid messages rather than add to
            // them; an empty dictionary just removes them.
            ClearMissingFluidTypes();
            foreach (var missingFluidType in missingFluidTypes)
            {
                // Each value must split into at least two non-empty parts on ':' or '.', or
                // parts[1] throws IndexOutOfRangeException. Key "Steam" with "Lib:Water" gives
                // "Fluid Type Steam not found in the Repository Library Water."; "Sim.Alpha" gives
                // "...in the Alpha Simulation Library."
                var parts = missingFluidType.Value.Split(new char[] { ':', '.' }, StringSplitOptions.RemoveEmptyEntries);
                var psb = PooledStringBuilder.GetInstance();
                var sb = psb.Builder;

                sb.AppendFormat(
                    CultureInfo.InvariantCulture,
                    "Fluid Type {0} not found in the ",
                    missingFluidType.Key);
                if (parts[0] == "Lib")
                {
                    sb.AppendFormat(CultureInfo.InvariantCulture, "Repository Library {0}.", parts[1]);
                }
                else
                {
                    sb.AppendFormat(
                        CultureInfo.InvariantCulture,
                        "{0} Simulation Library.",
                        parts[1]);
                }

                // The base Add(IErrorInfo) stores this only when no Disconnected entry is already
                // present, and it raises no status notification.
                this.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.Disconnected, psb.ToStringAndFree()));
            }
        }
    }
}
