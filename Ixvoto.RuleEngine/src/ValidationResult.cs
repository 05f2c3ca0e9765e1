namespace Ixvoto.RuleEngine {
	using System.Collections.Generic;
	using System.Linq;

	/// <summary>
	/// What a rule found in a text: valid when there are no errors; its text is the errors'
	/// messages, one a line (empty when valid).
	/// </summary>
	public class ValidationResult
	{
		public ValidationResult(IEnumerable<IValidationError> errors) {
			this.Errors = errors.ToList();
		}

		public IReadOnlyList<IValidationError> Errors { get; }

		public bool IsValid => this.Errors.Count == 0;

		public bool IsInvalid => !this.IsValid;

		public override string ToString() {
			return string.Join("\n", this.Errors.Select(e => e.ErrorMessage));
		}
	}
}
