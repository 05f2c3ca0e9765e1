/*
 * Returns the shared native service pointer and reduces a token response to its success flag,
 * treating a null response or null authentication data as failure.
 */
using System.Runtime.InteropServices;
using Melnovo.Connect.Sdk.Authentication.Cli.Legacy;
using Melnovo.Connect.Sdk.Authentication.Legacy.Message;

internal class ConnectServiceHelpers
{
	internal static unsafe MelnovoConnectService* GetServiceInstance()
	{
		return MelnovoConnectServiceInstance.Instance();
	}

	/// <summary>
	/// The result is marshalled as a one-byte value.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsSuccessfulResponse(GetTokenResponse response)
	{
		bool result;
		if (response != null && response.AuthenticationData != null)
		{
			result = response.AuthenticationData.Success;
		}
		else
		{
			result = false;
		}
		return result;
	}
}
