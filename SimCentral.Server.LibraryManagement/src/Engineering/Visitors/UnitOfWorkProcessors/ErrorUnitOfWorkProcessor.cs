namespace SimCentral.Server.LibraryManagement.Engineering.Visitors.UnitOfWorkProcessors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.Shared;

    /// <summary>
    /// Class that contains methods to generate error strings for a UOW message
    /// </summary>
    public static class ErrorUnitOfWorkProcessor
    {
        /// <summary>
        /// Assembles the item MSG for errors.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorList">The error list.</param>
        /// <param name="compName">Name of the comp.</param>
        public static void AssembleItemMsgForErrors(ItemMsg item, IEnumerable<Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType>> errorList, string compName)
        {
            // A null list leaves the item untouched, while an empty list still marks errors as
            // updated so the client can clear them.
            if (errorList == null)
            {
                return;
            }

            // A component name selects per-component keys, for example "InputError[Water]";
            // without one, plain scalar keys are used.
            if (compName != null)
            {
                ProcessVectorComp(item, errorList, compName);
            }
            else
            {
                ProcessScalars(item, errorList);
            }
        }

        /// <summary>
        /// Processes the vector comp.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorList">The error list.</param>
        /// <param name="compName">Name of the comp.</param>
        private static void ProcessVectorComp(ItemMsg item, IEnumerable<Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType>> errorList, string compName)
        {
            var key = StringUtilities.FormatWith("ErrorsUpdated[{0}]", compName);
            // Add throws if this component was already marked in the same item.
            item.Strings.Add(key, "Errors");

            foreach (var errorInfo in errorList)
            {
                ProcessErrorTypes(item, errorInfo, compName);
            }
        }

        /// <summary>
        /// Processes the scalars.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorList">The error list.</param>
        private static void ProcessScalars(ItemMsg item, IEnumerable<Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType>> errorList)
        {
            // The indexer overwrites, so calling this twice on one item does not throw.
            item.Strings["ErrorsUpdated"] = "Errors";

            if (!errorList.Any())
            {
                // so it has been cleared - and we need a way to indicate this
                return;
            }

            // build an internal list to iterate over as some errors will remove other ones as we go
            var list = new List<Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType>>();
            // The source is copied first so that later errors can be processed while entries are
            // removed from the source.
            foreach (var errorInfo in errorList)
            {
                list.Add(errorInfo);
            }

            foreach (var errorInfo in list)
            {
                ProcessErrorTypes(item, errorInfo, null);
            }
        }

        /// <summary>
        /// Processes the error types.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <param name="compName">Name of the comp.</param>
        private static void ProcessErrorTypes(ItemMsg item, Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType> errorInfo, string compName)
        {
            if (compName != null)
            {
                ProcessVectorCompErrorType(item, errorInfo, compName);
            }
            else
            {
                ProcessScalarErrorType(item, errorInfo);
            }
        }

        /// <summary>
        /// Processes the scalar error type.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorInfo">The error info.</param>
        private static void ProcessScalarErrorType(ItemMsg item, Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType> errorInfo)
        {
            // Error types not listed here add nothing to the message.
            switch (errorInfo.ErrorType)
            {
                case Ixvoto.Utilities.Errors.ModelErrorType.Input:
                    ProcessErrorType(item, errorInfo, "InputError", "InputErrorTooltip");
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.NotSolved:
                    ProcessErrorType(item, errorInfo, "NotSolved", "NotSolvedTooltip");
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Stale:
                    ProcessErrorType(item, errorInfo, "Stale", "StaleTooltip");
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Warning:
                    ProcessErrorType(item, errorInfo, "InputWarning", "InputWarningTooltip");
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Connection:
                    ProcessErrorType(item, errorInfo, "Disconnected", "DisconnectedTooltip");
                    break;
            }
        }

        /// <summary>
        /// Processes the error type.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <param name="compName">Name of the comp.</param>
        private static void ProcessVectorCompErrorType(ItemMsg item, Ixvoto.Utilities.Errors.IErrorInfo<Ixvoto.Utilities.Errors.ModelErrorType> errorInfo, string compName)
        {
            switch (errorInfo.ErrorType)
            {
                case Ixvoto.Utilities.Errors.ModelErrorType.Input:
                    ProcessErrorType(item, errorInfo, StringUtilities.FormatWith("InputError[{0}]", compName), StringUtilities.FormatWith("InputErrorTooltip[{0}]", compName));
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.NotSolved:
                    ProcessErrorType(item, errorInfo, StringUtilities.FormatWith("NotSolved[{0}]", compName), StringUtilities.FormatWith("NotSolvedTooltip[{0}]", compName));
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Stale:
                    ProcessErrorType(item, errorInfo, StringUtilities.FormatWith("Stale[{0}]", compName), StringUtilities.FormatWith("StaleTooltip[{0}]", compName));
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Warning:
                    ProcessErrorType(item, errorInfo, StringUtilities.FormatWith("InputWarning[{0}]", compName), StringUtilities.FormatWith("InputWarningTooltip[{0}]", compName));
                    break;
                case Ixvoto.Utilities.Errors.ModelErrorType.Connection:
                    ProcessErrorType(item, errorInfo, StringUtilities.FormatWith("Disconnected[{0}]", compName), StringUtilities.FormatWith("DisconnectedTooltip[{0}]", compName));
                    break;
            }
        }

        /// <summary>
        /// Processes the error type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="item">The item.</param>
        /// <param name="errorInfo">The error info.</param>
        /// <param name="errorType">Type of the error.</param>
        /// <param name="tooltipType">Type of the tooltip.</param>
        private static void ProcessErrorType<T>(ItemMsg item, Ixvoto.Utilities.Errors.IErrorInfo<T> errorInfo, string errorType, string tooltipType)
        {
            // Only the first error of each type is kept; later ones of the same type, with their
            // tooltips, are dropped.
            if (!item.Strings.ContainsKey(errorType))
            {
                item.Strings.Add(errorType, errorInfo.ErrorType.ToString());
                item.Strings.Add(tooltipType, errorInfo.Tooltip);
            }
        }
    }
}
