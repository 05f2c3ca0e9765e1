// The client names 020's container namespace as "DependencyContainer.ServiceProvider".
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
