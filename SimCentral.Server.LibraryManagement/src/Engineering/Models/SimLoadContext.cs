/*
 * Implements ISimLoadContext with one per-instance set of evolution log strings.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
	public class SimLoadContext : ISimLoadContext
	{
		/// <summary>
		/// Getter-only, so the set can't be replaced, and adding a duplicate string has no effect.
		/// </summary>
		public ISet<string> EvolutionLogs { get; } = new HashSet<string>();
	}
}
