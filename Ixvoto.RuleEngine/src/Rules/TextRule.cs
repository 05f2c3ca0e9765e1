namespace Ixvoto.RuleEngine.Rules {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Ixvoto.RuleEngine.RulesFramework;

	/// <summary>
	/// A rule for a text (a name): its checks run in order on the input, and each gives an error or
	/// null.
	/// </summary>
	public class TextRule
	{
		private readonly IReadOnlyList<Func<InputText, IValidationError>> checks;

		public TextRule(params Func<InputText, IValidationError>[] checks) {
			this.checks = checks;
		}

		public ValidationResult Validate(string input) {
			var text = new InputText(input);
			return new ValidationResult(this.checks.Select(check => check(text)).Where(error => error != null));
		}
	}
}
