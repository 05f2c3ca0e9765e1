// MixtureHydrogenProperties.cs imports these two namespaces but uses no type from them; they belong
// to the server's external-equation assembly, which no part holds. Declaring them here lets the
// imports resolve without inventing any of that assembly's types.
namespace SimCentral.Server.ExternalEquation.Interfaces
{
}
