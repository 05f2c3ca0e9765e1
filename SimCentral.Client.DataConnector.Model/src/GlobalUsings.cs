// The client names the proxy's types through the namespaces of its service reference
// ("SimSessionService.X", "ISimSessionService.SimSessionService.X"), and the server's message
// types, which are the contract's (023), as "Messages.X".
global using SimSessionService = NextGenServices.Proxy.ISimSessionService.SimSessionService;
global using ISimSessionService = NextGenServices.Proxy.ISimSessionService;
global using Messages = NextGenServices.Contract.ISimSessionService.Messages;
global using IBrowse = Ixvoto.Utilities.IBrowse;
