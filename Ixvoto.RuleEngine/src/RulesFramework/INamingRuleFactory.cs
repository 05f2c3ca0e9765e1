namespace Ixvoto.RuleEngine.RulesFramework {
	using Ixvoto.RuleEngine.Rules;

	/// <summary>
	/// The rules that the names of simulations, libraries, roles, slates, a simulation's child
	/// collections, model types, equations, a model's variables and parameters and fluid
	/// components must keep.
	/// </summary>
	public interface INamingRuleFactory
	{
		TextRule GetSimulationNameRule();

		TextRule GetLibraryNameRule();

		TextRule GetRoleNameRule();

		TextRule GetSlateNameRule();

		TextRule SimulationChildCollectionNamingRule();

		TextRule GetModelNameRule();

		TextRule GetEquationNameRule();

		TextRule GetModelComponentDeclarationNamingRule();

		TextRule GetComponentNameRule();

		TextRule GetModelInstanceNameRule();

		TextRule GetSimReferenceObjectNameRule();

		TextRule GetFilterNameRule();
	}
}
