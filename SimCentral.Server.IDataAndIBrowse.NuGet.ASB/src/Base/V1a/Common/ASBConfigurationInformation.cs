/*
 * Holds configuration values as plain settable properties with no validation or logic, so any
 * consistency between the values rests with the code that fills and reads them.
 */
namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V1a.Common
{
	/// <summary>
	/// The class specifies all of the data used to configure a Sim Central service.
	/// </summary>
	public class ASBConfigurationInformation
	{
		#region Members

		public string SolutionName { get; set;}
		public string Generator { get; set;}
		public string Prime { get; set;}
		public string HashAlgorithm { get; set;}
		public string InitializationVector { get; set;}
		public string SaltValue { get; set;}
		/// <summary>
		/// Both integer settings default to zero, and nothing here checks their range.
		/// </summary>
		public int PasswordDerivationIterations { get; set;}
		public int KeySize { get; set;}
		public string EncryptedSharedSecret { get; set;}
		public string EncryptedCertificate { get; set;}
		/// <summary>
		/// Typed as string rather than bool, so its text is not checked here.
		/// </summary>
		public string IsDefault { get; set;}
		public string SRNodeName { get; set;}
		public string PrimaryGlobalDiscovery { get; set;}
		public string SecondaryGlobalDiscovery { get; set;}
		public string PrimaryUniversalDiscovery { get; set;}
		public string SecondaryUniversalDiscovery { get; set;}
		#endregion
	}
}
