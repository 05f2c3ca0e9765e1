/*
 * Immutable wrapper that holds one input string, exposed read-only as Input.
 */
namespace Ixvoto.RuleEngine.RulesFramework {
	public class InputText
	{
		private readonly string input;

		public InputText(string input) {
			this.input = input;
		}

		public string Input { get { return this.input; } }
	}
}
