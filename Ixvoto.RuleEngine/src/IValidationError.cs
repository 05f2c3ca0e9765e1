namespace Ixvoto.RuleEngine {
	/// <summary>
	/// A rule's failed validation, told to the user through its message.
	/// </summary>
	public interface IValidationError
	{
		string ErrorMessage { get; }
	}
}
