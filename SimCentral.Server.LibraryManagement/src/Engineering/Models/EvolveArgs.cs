/*
 * Bundles a model version, a library version and a load context into one immutable value type.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using System.Collections.Concurrent;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
	public readonly record struct EvolveArgs(string modelVersion, string libraryVersion, ISimLoadContext simLoadContext);
}
