namespace Melnovo.Connect.Sdk.Authentication.Legacy
{
	public class MelnovoConnectServiceOptions
	{
		/// <summary>
		/// The daemon's pipe; null takes the pipe of the daemon connections.
		/// </summary>
		public string PipeName { get; set; }
	}
}
