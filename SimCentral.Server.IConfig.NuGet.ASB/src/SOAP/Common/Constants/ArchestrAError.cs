namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants
{
    /// <summary>
    /// Result codes are ushort; Unknown uses the maximum value 65535 so new codes can take the gap
    /// above 34.
    /// </summary>
    public enum ArchestrAError
        : ushort
    {
        Success = 0,                                      // The ArchestrA operation was successfully completed
        InvalidConnectionId = 1,                          // The ArchestrA operation failed because the client does not have a valid connection to the repository
        ApplicationAuthenticationError = 2,               // The ArchestrA operation failed because the application credentials were invalid
        UserAuthenticationError = 3,                      // The ArchestrA could not authenticate the requesting user due to an invalid or unrecognized security token
        UserAuthorizationError = 4,                       // The ArchestrA operation failed because the requesting user is not authorized to perform the operation
        NotSupportedOperation = 5,                        // The operation is not supported in the ArchestrA platform
        MonitoredItemsNotFound = 6,                       // Monitored Items not found
        InvalidSubscriptionID = 7,                        // The subscription ID was invalid
        ItemAlreadyRegistered = 8,                        // The item has been already registered
        ItemAlreadyDeletedOrDoesNotExist = 9,             // The item has been already deleted or does not exist
        InvalidMonitoredItems = 10,                       // One of the monitored items was not valid
        OperationFailed = 11,                             // The operation failed.
        /// <summary>
        /// When this code is returned, the individual per-item statuses are in an accompanying
        /// collection; check those instead of treating the whole call as failed.
        /// </summary>
        SpecificError = 12,                               // An operation-specific error.  Errors are returned in a collection with this code, to represent the individual error status for monitored items
        BadNoCommunication = 13,                          // ArchestrA.OperationalState.UpState.NoCommunication - A consumer of the service experienced an unknown error while making a call to the service.
        /// <summary>
        /// No description is given for codes 14 to 16.
        /// </summary>
        Bad_NothingToDo = 14,
        Bad_TooManyOperations = 15,
        Bad_NodeIdInvalid = 16,
        BrowseFailed = 17,                                // Browse failed.
        WriteFailed_BadOutOfRange = 18,                   // The value supplied for a write operation was outside a valid range for a data type.
        WriteFailed_BadTypeMismatch = 19,                 // The data type specified for data supplied in a write operation does not match that expected by the attribute being written.
        WriteFailed_BadDimensionMismatch = 20,            // The array dimensions specified for data supplied in a write operation do not match that expected by the attribute being written.
        WriteFailed_AccessDenied = 21,                    // The consumer is not authorized to write to the target attribute.
        WriteFailed_SecuredWrite = 22,                    // A write operation to an attribute with a SecurityClassification of SecuredWrite where a produer possesses the AuthKey required to perform the write operation.
        WriteFailed_VerifiedWrite = 23,                   // A write operation to an attribute with a SecurityClassification of VerifiedWrite where a second producer possesses the VerifyAuthKey required to verify that the write operation should take place.
        IndexOutOfRange = 24,                             // The value of an index subscript in an attribute reference was outside a valid range.
        RequestTimedOut = 25,                             // The request timed out while waiting for a response.
        DataTypeConversionNotSupported = 26,              // A type conversion between source and target data types in a write operation is unsupported.
        ItemCannotBeRegistered_NoName = 27,               // The item cannot be registered as the reference does not contain a configuration attribute.
        ItemCannotBeRegistered_NoId = 28,                 // The item cannot be registered as the reference does not contain a configuration or gobal id.
        ItemAlreadyBeingMonitored = 29,                   // The monitored item is already being monitored.
        SubscriptionIDAlreadyExist = 30,                  // The subscription ID already exist.
        /// <summary>
        /// Service pending asynchronous results before issuing more calls.
        /// </summary>
        OperationWouldBlock = 31,                         // OperationWouldBlock because there are client pending asynchronous operations that have not been serviced
        /// <summary>
        /// Not a failure; it signals that the client should publish again.
        /// </summary>
        PublishComplete = 32,                             // PublishComplete - client should perform another/first PublishQueue to
        WriteFailed_UserNotHavingAccessRights = 33,       // The user does not have the newly required privilege “AccessRights required to access” 
        WriteFailed_VerifierNotHavingVerifyRights = 34,   // The possible verifier does not have the newly required privilege “AccessRights required to verify”.
        /// <summary>
        /// Catch-all for any error without its own code.
        /// </summary>
        Unknown = 65535,                                  // Anything else
    }
}
