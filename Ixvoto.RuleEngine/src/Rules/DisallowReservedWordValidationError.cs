namespace Ixvoto.RuleEngine.Rules {
	using System.Globalization;

	/// <summary>
	/// Represents a validation that failed because it contains a reserved word.
	/// </summary>
	public class DisallowReservedWordValidationError : IValidationError
	{
		private readonly string word;

		/// <summary>
		/// Creates an instance of the <see cref="DisallowReservedWordValidationError"/> class.
		/// </summary>
		/// <param name="word">The reserved word that was encountered.</param>
		public DisallowReservedWordValidationError(string word) {
			this.word = word;
		}

		public string ErrorMessage {
			get {
				// InvariantCulture keeps this message the same whatever the thread culture; a null
				// word is formatted as an empty string.
				return string.Format(CultureInfo.InvariantCulture, "The name cannot contain the reserved word \"{0}\"", this.word);
			}
		}
	}
}
