/*
 * Lists recovery actions with fixed numeric values, zero meaning none.
 */
namespace RtsTaskCommon
{
	public enum RecoverAction
	{
		None = 0,
		Restart = 1,
		Reboot = 2,
		RunCommand = 3
	};
}
