// The server's message types are the contract's (023); the code names them as the service
// reference did (SimSessionService.X), which here names the contract's messages, and as Messages.X,
// as the client data services do.
global using SimSessionService = NextGenServices.Contract.ISimSessionService.Messages;
global using Messages = NextGenServices.Contract.ISimSessionService.Messages;
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
