namespace Ixvoto.RuleEngine.Rules {
	using System.Globalization;

	/// <summary>
	/// Represents a validation that failed because the name contains a character it may not hold.
	/// </summary>
	public class DisallowCharacterValidationError : IValidationError
	{
		private readonly char character;

		public DisallowCharacterValidationError(char character) {
			this.character = character;
		}

		public string ErrorMessage {
			get {
				return string.Format(CultureInfo.InvariantCulture, "The name cannot contain the character \"{0}\"", this.character);
			}
		}
	}
}
