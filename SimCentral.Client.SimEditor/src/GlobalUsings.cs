// The editor names the client model's graphical container info and the server's messages as the client data
// services (039) do.
global using GraphicalContainerInfo = SimCentral.Client.DataServices.DataModel.GraphicalContainerInfo;
global using SimSessionService = NextGenServices.Proxy.ISimSessionService.SimSessionService;
global using Messages = NextGenServices.Contract.ISimSessionService.Messages;
global using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
global using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;
