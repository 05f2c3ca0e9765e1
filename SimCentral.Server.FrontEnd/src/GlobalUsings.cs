// The front end names 020's container namespace as "DependencyContainer.ServiceProvider".
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
// The front end names 079's simulation-locking namespace as "SimulationBuilder".
global using SimulationBuilder = SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
