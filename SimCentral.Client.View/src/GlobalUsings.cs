// The client names 020's container namespace as "DependencyContainer.ServiceProvider" and its
// browse namespace as "IBrowse.X".
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
global using IBrowse = Ixvoto.Utilities.IBrowse;
