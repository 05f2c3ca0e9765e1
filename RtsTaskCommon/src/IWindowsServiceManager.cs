/*
 * Configures a Windows service's actions for its first three failures.
 */
using System;

namespace RtsTaskCommon
{
	public interface IWindowsServiceManager
	{
		void SetRecoveryOptions(String serviceName, FailureAction firstFailureAction, FailureAction secondFailureAction, FailureAction thirdFailureAction);
	}
}
