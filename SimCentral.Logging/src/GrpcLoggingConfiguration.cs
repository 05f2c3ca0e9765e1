/*
 * Holds settings for sending logs to a gRPC endpoint as an immutable record. The endpoint must be
 * given at construction, and every other setting has a default that an object initializer or a
 * with expression can override.
 */
using System;

namespace SimCentral.Logging;

public record GrpcLoggingConfiguration(Uri EndPoint)
{
    public string InstanceQualifier { get; init; } = "default";
    
    public int BufferCount { get; init; } = 100;

    public TimeSpan BufferDuration { get; init; } = TimeSpan.FromSeconds(1);

    public TimeSpan InitialReconnectionInterval { get; init; } = TimeSpan.FromSeconds(1);

    public TimeSpan MaxReconnectionInterval { get; init; } = TimeSpan.FromMinutes(1);

    public int NumberOfMessagesToBufferWhileDisconnected { get; init; } = 1000;
    
    public bool ShouldSendQueuedLogsOnReconnection { get; init; } = true;
    
    public bool ShouldSendApplicationUnhandledException { get; init; } = true;
    
    public bool ShouldSendUnobservedTaskExceptions { get; init; } = true;
    
    public bool ShouldWaitForBatchWhenApplicationIsShuttingDown { get; init; } = true;
}
