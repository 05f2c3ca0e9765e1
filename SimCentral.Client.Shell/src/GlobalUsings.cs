// The shell names 020's container namespace as "DependencyContainer.ServiceProvider", as 046 does.
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
