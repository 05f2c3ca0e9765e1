namespace Ixvoto.RuleEngine.RulesFramework {
	using Ixvoto.RuleEngine.Rules;

	/// <summary>
	/// The rules that the names of simulations, libraries, roles, slates and a simulation's child
	/// collections must keep.
	/// </summary>
	public interface INamingRuleFactory
	{
		TextRule GetSimulationNameRule();

		TextRule GetLibraryNameRule();

		TextRule GetRoleNameRule();

		TextRule GetSlateNameRule();

		TextRule SimulationChildCollectionNamingRule();
	}
}
